/*
 * Holds the reward configuration: a ConfigID and the list of gun-stage rank reward tiers. It is
 * serialized with a version of 1 and read back only when that version is at least 1.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class RewardAttrib : ISerializable
{
    /// <summary>
    /// Stays -1 when nothing was loaded, including after a swallowed read failure.
    /// </summary>
    public ObscuredInt       ConfigID = -1;
    public List<RankRewardData> GGunStageScoreRankRewardList = new List<RankRewardData>();

    public RewardAttrib()
    {
    }

    public RewardAttrib(SerializationInfo info, StreamingContext context)
    {
        // Failures are logged and swallowed, so a broken list read leaves the default empty list
        // in place.
        try
        {
            int version = info.GetInt32("version");
            if (version >= 1)
            {
                ConfigID = (ObscuredInt)info.GetInt32("ConfigID");
                GGunStageScoreRankRewardList = (List<RankRewardData>)info.GetValue("GGunStageScoreRankRewardList", GGunStageScoreRankRewardList.GetType());
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Load RankRewardData exception:" + e);
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("version", 1);
        info.AddValue("ConfigID", ConfigID);
        info.AddValue("GGunStageScoreRankRewardList", GGunStageScoreRankRewardList);
    }
}
