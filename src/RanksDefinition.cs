/*
 * Asset that maps a progress value to a rank through ascending valueRequired thresholds, with
 * per-rank icons, name and bonuses. Index lookups clamp high indexes to the last rank and give
 * null or empty for negative indexes or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class RanksDefinition : ScriptableObject{
	[System.Serializable]
	public class Rank{
		public int valueRequired;
		public GameObject spritePrefab;
        public GameObject smallSpritePrefab;
		public string rankName = "rank 0";
		public float addHP = 0;
		public float addScore = 0;
		public float addGold = 0;
	}
	public List<Rank> ranks;

	/// <summary>
	/// Scans thresholds in order and stops at the first one above value, so the list must be sorted
	/// ascending. With thresholds 0, 100 and 250, a value of 120 gives 1. A value below the first
	/// threshold still gives 0; only a null or empty list gives -1.
	/// </summary>
	public int GetRank(int value)
	{
		if(ranks == null || ranks.Count < 1)
		{
			return -1;
		}
		int ret = 0;
		for(int i=0;i<ranks.Count;i++)
		{
			if(value >= ranks[i].valueRequired)
			{
				ret = i;
			}else
			{
				return ret;
			}
		}
		return ret;
	}

    /// <summary>
    /// Same walk as GetRank, but returns the Rank entry instead of its index.
    /// </summary>
    public Rank GetRankInfo(int value)
    {
        if (ranks == null || ranks.Count < 1)
        {
            return null;
        }
        int ret = 0;
        for (int i = 0; i < ranks.Count; i++)
        {
            if (value >= ranks[i].valueRequired)
            {
                ret = i;
            }
            else
            {
                return ranks[ret];
            }
        }
        return ranks[ret];
    }

    public Rank GetRankInfoByID(int ID)
    {
        if (ranks == null || ranks.Count < 1)
        {
            return null;
        }
        // Unlike the icon and name getters, an ID past the end gives null instead of the last
        // rank.
        if (ID >= ranks.Count)
        {            
            return null;
        }
        else 
        {
            return ranks[ID];
        }
    }

	/// <summary>
	/// Gives the distance to the next threshold above value: 250 - 120 = 130 with thresholds 0, 100
	/// and 250. Gives 0 once value reaches the last threshold.
	/// </summary>
	public int GetRemainingValue(int value)
	{
		if(ranks == null || ranks.Count < 1)
		{
			return -1;
		}
		for(int i=0;i<ranks.Count;i++)
		{
			if(value < ranks[i].valueRequired)
			{
				return (ranks[i].valueRequired-value);
			}
		}
		return 0;
	}

	public GameObject GetRankIconPrefab(int index)
	{
		if(ranks == null || ranks.Count < 1 || index < 0)
		{
			return null;
		}
		if(index >= ranks.Count)
		{
			return ranks[ranks.Count-1].spritePrefab;
		}
		return ranks[index].spritePrefab;
	}

    public GameObject GetRankIconSmallPrefab(int index)
    {
        if (ranks == null || ranks.Count < 1 || index < 0)
        {
            return null;
        }
        if (index >= ranks.Count)
        {
            return ranks[ranks.Count - 1].smallSpritePrefab;
        }
        return ranks[index].smallSpritePrefab;
    }

    public string GetRankName(int index)
    {
        if (ranks == null || ranks.Count < 1 || index < 0)
        {
            return string.Empty ;
        }
        if (index >= ranks.Count)
        {
            return ranks[ranks.Count - 1].rankName;
        }
        return ranks[index].rankName;
    }


}
