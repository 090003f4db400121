using UnityEngine;

/// <summary>
/// Power-up: the player cannot die for Duration seconds (PlayerHealth.ApplyDieHard).
/// </summary>
public class DieHardItem : GearItem
{
	public float duration;
	// Duration per upgrade level; level 0 is the first entry.
	public GearItemUpgrade[] upgradesDuration;

	public float Duration
	{
		get { return UpgradedValue(upgradesDuration, GameConsts.UPGRADE_NAME_DURATION, duration); }
	}
}
