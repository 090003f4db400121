using UnityEngine;

/// <summary>
/// Power-up: an endless clip for Duration seconds (PlayerWeapon.ApplyMegaClip).
/// </summary>
public class MegaClipItem : GearItem
{
	public float duration;
	// Duration per upgrade level; level 0 is the first entry.
	public GearItemUpgrade[] upgradesDuration;

	public float Duration
	{
		get { return UpgradedValue(upgradesDuration, GameConsts.UPGRADE_NAME_DURATION, duration); }
	}
}
