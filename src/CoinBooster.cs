using UnityEngine;

/// <summary>
/// Bought once: coins collected and coin rewards are multiplied by multiplier (ScoreManager).
/// </summary>
public class CoinBooster : GearItem
{
	public float multiplier = 1f;
}
