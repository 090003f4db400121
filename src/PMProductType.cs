/// <summary>
/// What a store product gives: soft currency (coins) or hard currency (eagles).
/// </summary>
public enum PMProductType
{
	SoftCurrency,
	HardCurrency
}
