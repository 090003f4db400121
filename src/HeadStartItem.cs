using UnityEngine;

/// <summary>
/// Power-up: the run starts Level levels further, with their score (ModuleManager.ApplyHeadStart).
/// </summary>
public class HeadStartItem : GearItem
{
	public int level;
	public float averageScoreForOneLevel;

	public int Level
	{
		get { return level; }
	}

	public float AverageScoreForOneLevel
	{
		get { return averageScoreForOneLevel; }
	}
}
