/// <summary>
/// What a product is paid with: real money through the store, or the player's coins or eagles.
/// </summary>
public enum CostCurrencyType
{
	RealMoney,
	SoftCurrency,
	HardCurrency
}
