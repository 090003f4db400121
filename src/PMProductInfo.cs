using System;
using System.Collections.Generic;

/// <summary>
/// A store product, as listed in PMPurchaseController.Products.
/// </summary>
[Serializable]
public class PMProductInfo
{
	public string productID;
	// Localization key of the product name.
	public string name;
	public PMProductType productType;
	public CostCurrencyType costCurrencyType;
	// Price shown and charged.
	public float displayPrice;
	// Currency the product gives.
	public float value;

	// What a pack gives.
	public float goodbags_addSoft;
	public float goodbags_addHard;
	public List<GearItem> goodbags_addItem = new List<GearItem>();
}
