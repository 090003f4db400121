using UnityEngine;

/// <summary>
/// Power-up: time runs at Multiplier of its speed for Duration seconds (PlayerManager.ApplyBulletTime).
/// </summary>
public class BulletTimeItem : GearItem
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
