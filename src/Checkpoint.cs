/*
 * Ties a level object and a player point to a CheckpointData asset, forwarding every progress
 * query and update to that asset. data must therefore be assigned before any of them is called.
 */
using UnityEngine;

[System.Serializable]
public sealed class Checkpoint
{
	[SerializeField]
	public GameObject level = null;

	[SerializeField]
	public PlayerPoint point = null;

	[SerializeField]
	public CheckpointData data = null;

    public void SetHightStartsCount(int numStars)
    {
        data.SetHightStartsCount(numStars);
    }

    public void SetCompleted()
    {
        data.SetCompleted();
    }

    public bool IsCompleted()
    {
        return data.IsCompleted();
    }

    public void SetRecentlyCompleted(bool completed = true)
    {
        data.SetRecentlyCompleted(completed);
    }

    public bool IsRecentlyCompleted()
    {
        return data.IsRecentlyCompleted();
    }

    public void SetUnlocked()
    {
        data.SetUnlocked();
    }

    public bool IsUnlocked()
    {
        return data.IsUnlocked();
    }

    /// <summary>
    /// Equal only when all three fields refer to the same objects; nothing is compared by content.
    /// </summary>
    public bool CompareValue(Checkpoint other)
    {
        return data == other.data && level == other.level && point == other.point;
    }

    public int GetRewardForStarsCount(int numStars)
    {
        return data.GetRewardForStarsCount(numStars);
    }

    public int GetStarsCount()
    {
        return data.GetStarsCount();
    }
}
