using UnityEngine;

/// <summary>
/// Base of every shop and inventory item. All data comes from the item asset; how many the player
/// owns and the upgrade levels are kept in the prefs under itemKey (see PersistentDataAccessors).
/// </summary>
public class GearItem : ScriptableObject
{
	public string itemKey;
	public string gearName;
	public string description;
	// Names of the shop graphic and name tag prefabs under Resources/Prefabs/GUI/items.
	public string gameObjectName;
	public string titleObjectName;
	// Name of the reward prefab under Resources/Prefabs/itemsForMysteryBox.
	public string mysteryBoxItemName;

	public int price;
	public bool currencyTypeIsSoft = true;

	// A consumable is bought again and again; the others are bought once.
	public bool consumable;
	// How many of a consumable the player gets for free the first time it is checked.
	public int freeConsumable;
	public bool dontShowConsumableLabel;
	// Shows only the description panel in the shop, without stats.
	public bool single;

	// Drop chance bonus per drop chance upgrade level; slot 0 is the level without upgrades.
	public GearItemUpgrade[] dropIncreaseUpgrades;

	public int Price
	{
		get { return price; }
	}

	public bool CurrencyTypeIsSoft
	{
		get { return currencyTypeIsSoft; }
	}

	/// <summary>
	/// The value of the upgrade table entry at the level bought for the stat; level 0 is the first
	/// entry. Without a table the base value is returned.
	/// </summary>
	protected float UpgradedValue(GearItemUpgrade[] upgrades, string statName, float baseValue)
	{
		if (upgrades == null || upgrades.Length == 0)
		{
			return baseValue;
		}

		int level = Mathf.Clamp(PersistentDataAccessors.IsItemUpgraded(this, statName), 0, upgrades.Length - 1);
		return upgrades[level].Value;
	}

	/// <summary>
	/// The name is the localization key shown for the item (e.g. the mystery box reward text).
	/// </summary>
	public override string ToString()
	{
		return gearName;
	}
}
