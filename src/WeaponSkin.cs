using UnityEngine;

/// <summary>
/// A look for a weapon, bought in SkinPanel. It adds fire rate or damage to the weapon; it is
/// unlocked with currency or by collecting PartsRequired of its part item.
/// </summary>
public class WeaponSkin : ScriptableObject
{
	public string uniqueKey;
	public string displayName;
	public string shopItemPrefabName;
	public string shopItemSpriteName;

	public int price;
	public bool currencyTypeIsSoft = true;

	public GearItem partPrefab;
	public int partsRequired;

	public int rateOfFire;
	public int damage;

	public bool comingSoon;

	public int Price
	{
		get { return price; }
	}

	public bool CurrencyTypeIsSoft
	{
		get { return currencyTypeIsSoft; }
	}

	public int PartsRequired
	{
		get { return partsRequired; }
	}

	public int RateOfFire
	{
		get { return rateOfFire; }
	}

	public int Damage
	{
		get { return damage; }
	}

	/// <summary>
	/// The key the skin is saved under when it is equipped.
	/// </summary>
	public string miscKey
	{
		get { return uniqueKey; }
	}
}
