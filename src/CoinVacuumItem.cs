using UnityEngine;

/// <summary>
/// Power-up: coins fly to the player for Duration seconds (CoinVacuumSettings).
/// </summary>
public class CoinVacuumItem : GearItem
{
	public float duration;
	// Duration per upgrade level; level 0 is the first entry.
	public GearItemUpgrade[] upgradesDuration;

	public float Duration
	{
		get { return UpgradedValue(upgradesDuration, GameConsts.UPGRADE_NAME_DURATION, duration); }
	}
}
