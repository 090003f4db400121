/*
 * Global tuning table expanded per module by Balance. It also holds the head-shot score multiplier
 * list and exposes the module boundaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BalanceGlobal : Balance
{
	[SerializeField]
	public List<BalanceProperty> prop_spawnTimeModifier;

	[SerializeField]
	public List<BalanceProperty> prop_majorSpeedMultiplier;

	[SerializeField]
	public List<BalanceProperty> prop_maxUnitsLimit;

	[SerializeField]
	public List<BalanceProperty> prop_moduleRanges;

	public float def_majorSpeedMultiplier = 1f;

	public float def_maxUnitsLimit = 4f;

	[SerializeField]
	public List<int> scoreMultiplierIncreaseForHeadshots = new List<int>();

	/// <summary>
	/// Returns only the _from of each step and ignores _value. Returns null when the list is
	/// missing or empty.
	/// </summary>
	public int[] GetModuleRanges()
	{
		if (prop_moduleRanges == null || prop_moduleRanges.Count == 0)
		{
			return null;
		}
		int[] array = new int[prop_moduleRanges.Count];
		for (int i = 0; i < prop_moduleRanges.Count; i++)
		{
			array[i] = prop_moduleRanges[i]._from;
		}
		return array;
	}
}
