using UnityEngine;

/// <summary>
/// A spare clip: refills the secondary weapon by Capaclity of its clip capacity (PlayerWeapon.ApplySecondaryClip).
/// </summary>
public class ClipItem : GearItem
{
	// Part of the clip capacity added, e.g. 0.5 for half a clip.
	public float capacity = 1f;
	// Capacity per upgrade level; level 0 is the first entry.
	public GearItemUpgrade[] upgradeDuration;

	public float Capaclity
	{
		get { return UpgradedValue(upgradeDuration, GameConsts.UPGRADE_NAME_DURATION, capacity); }
	}
}
