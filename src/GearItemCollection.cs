using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ordered list of items set in the inspector (the shop pages, the power-ups, the weapons...).
/// </summary>
public class GearItemCollection : ScriptableObject
{
	public List<GearItem> items = new List<GearItem>();

	public List<GearItem> Items
	{
		get { return items; }
	}
}
