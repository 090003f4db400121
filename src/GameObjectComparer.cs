using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectComparer : IComparer<GameObject>
{
	public int Compare(GameObject x, GameObject y)
	{
		// Orders objects by name, ignoring case.
		return new System.Collections.CaseInsensitiveComparer().Compare(x.name, y.name);
	}
}
