using UnityEngine;

/// <summary>
/// Soft currency as a reward item: adding it adds coins to the balance.
/// </summary>
public class CoinItem : GearItem
{
}
