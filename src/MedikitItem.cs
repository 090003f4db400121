using UnityEngine;

/// <summary>
/// Power-up: gives back health to the player (EquipmentManager.UseInventoryItem).
/// </summary>
public class MedikitItem : GearItem
{
	public float health;

	public float Health
	{
		get { return health; }
	}
}
