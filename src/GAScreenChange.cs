/*
 * Stores a screen name and a list of other GAScreenChange components; clicking it runs no code.
 */
using System.Collections.Generic;
using UnityEngine;

public class GAScreenChange : MonoBehaviour
{
	public string screenName = "newScreenName";

	public List<GAScreenChange> overrideThisName;

	private void OnClick()
	{
	}
}
