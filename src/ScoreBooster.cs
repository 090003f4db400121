using UnityEngine;

/// <summary>
/// Power-up: raises the score multiplier for DurationR seconds; IsMultiplier tells whether Multiplier multiplies the score multiplier or is added to it (ScoreManager.ApplyScoreBooster).
/// </summary>
public class ScoreBooster : GearItem
{
	public float multiplier = 1f;
	public bool isMultiplier;
	public float duration;

	public float Multiplier
	{
		get { return multiplier; }
	}

	public bool IsMultiplier
	{
		get { return isMultiplier; }
	}

	public float DurationR
	{
		get { return duration; }
	}
}
