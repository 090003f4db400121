/*
 * Stores one checkpoint's tuning values as an asset and reads or writes its saved progress through
 * PersistentDataAccessors, passing itself as the key. The static pair keys completion by location
 * index instead.
 */
using UnityEngine;
using System;

[System.Serializable]
public sealed class CheckpointData : ScriptableObject
{
	[SerializeField]
	public float reward = 0.0f;
	[SerializeField]
	public float comboReward = 0.0f;
	[SerializeField]
	public int unlockCost = 0;
	[SerializeField]
	public int useCost = 0;

    [SerializeField]
    public bool unlockExcludingQueue = false;

	[SerializeField]
	public int[] starsRewards = new int[3];
    
    #region PersistenceData
    /// <summary>
    /// The platform's directory separator, so the asset path below uses native separators.
    /// </summary>
    public static readonly char sep = System.IO.Path.DirectorySeparatorChar;
    private static readonly string AssetDatabasePath = "Assets" + sep + "Resources" + sep + "Info" + sep;

    public void SetHightStartsCount(int numStars)
    {
        PersistentDataAccessors.SetCheckpointHighStars(this, numStars);
    }

    public int GetStarsCount()
    {
        return PersistentDataAccessors.GetCheckpointHighStars(this);
    }

    public int GetRewardForStarsCount(int numStars)
    {
        // Rewards are indexed by star count minus one and clamp to the last entry. With {10, 20,
        // 30}: 0 stars give 0, 2 give 20, and 5 give 30.
        return numStars > 0 ?
            (numStars > starsRewards.Length ? starsRewards[starsRewards.Length - 1] : starsRewards[numStars - 1]) :
            0;
    }

    public void SetCompleted()
    {
        PersistentDataAccessors.SetCheckpointCompleted(this);
    }

    public bool IsCompleted()
    {
        return PersistentDataAccessors.IsCheckpointCompleted(this);
    }

    public void SetRecentlyCompleted(bool completed = true)
    {
        PersistentDataAccessors.SetCheckpointRecentlyCompleted(this, completed);
    }

    public bool IsRecentlyCompleted()
    {
        return PersistentDataAccessors.IsCheckpointRecentlyCompleted(this);
    }

    public static void SetFirstCompleted(int locationIndex)
    {
        PersistentDataAccessors.SetCheckpointCompleted(locationIndex);
    }

    public static bool IsFirstCompleted(int locationIndex)
    {
        return PersistentDataAccessors.IsCheckpointCompleted(locationIndex);
    }

    public void SetUnlocked()
    {
        PersistentDataAccessors.SetCheckpointUnlocked(this);
    }

    public bool IsUnlocked()
    {
        return PersistentDataAccessors.IsCheckpointUnlocked(this);
    }

    #endregion
}
