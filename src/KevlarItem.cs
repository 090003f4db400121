using UnityEngine;

/// <summary>
/// Armor bought in the shop: adds Health to the player's starting health.
/// </summary>
public class KevlarItem : GearItem
{
	public float health;
	// Health per upgrade level; level 0 is the first entry.
	public GearItemUpgrade[] upgradesHealth;

	public float Health
	{
		get { return UpgradedValue(upgradesHealth, GameConsts.UPGRADE_NAME_HEALTH, health); }
	}
}
