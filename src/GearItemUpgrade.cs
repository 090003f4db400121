using System;

/// <summary>
/// One level of an item's upgrade table: what the level costs and the stat value it gives.
/// </summary>
[Serializable]
public class GearItemUpgrade
{
	public int price;
	public bool currencyTypeIsSoft = true;
	public float theValue;

	public int Price
	{
		get { return price; }
	}

	public bool CurrencyTypeIsSoft
	{
		get { return currencyTypeIsSoft; }
	}

	public float Value
	{
		get { return theValue; }
	}
}
