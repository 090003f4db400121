/// <summary>
/// What a store product gives: soft currency (coins), hard currency (eagles), or a pack of items.
/// </summary>
public enum PMProductType
{
	SoftCurrency,
	HardCurrency,
	Pack
}
