/*
 * Refreshes the nearest UIPanel at or above a game object. A null object or a missing panel does
 * nothing.
 */
using UnityEngine;

public class NGUIHelpers
{

	public static void RefreshPanelForGameObject(GameObject gameObject)
	{
		if(gameObject != null)
		{
		    UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
			if(panel != null)
				panel.Refresh();
		}
		
	}
}
