using UnityEngine;

/// <summary>
/// Power-up: the weapon's damage is multiplied by Multiplier for Duration seconds.
/// </summary>
public class AwesomeAmmoItem : GearItem
{
	public float duration;
	// Duration per upgrade level; level 0 is the first entry.
	public GearItemUpgrade[] upgradesDuration;

	public float Duration
	{
		get { return UpgradedValue(upgradesDuration, GameConsts.UPGRADE_NAME_DURATION, duration); }
	}

	public float multiplier = 1f;

	public float Multiplier
	{
		get { return multiplier; }
	}
}
