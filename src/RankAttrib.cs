/*
 * Holds the player's gun-stage ranking data: a score, accumulated online time, a rank number and
 * the list of ranked users. All of it is serialized with a version of 1 and read back only when
 * the stored version is at least 1.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class RankAttrib : ISerializable
{
    public List<RankUser>    GGunStageScoreRankData = new List<RankUser>();
    public ObscuredInt       GunStageScore;
    public ObscuredLong      AccumOnlineTime;
    public ObscuredInt       GGunStageScoreRankNum;

    public RankAttrib()
    {
    }

    /// <summary>
    /// Protected, since the serializer reaches the ISerializable constructor by reflection.
    /// </summary>
    protected RankAttrib(SerializationInfo info, StreamingContext context)
    {
        try
        {
            int version = info.GetInt32("version");

            if (version >= 1)
            { 
                GunStageScore = (ObscuredInt)info.GetInt32("GunStageScore"); 
                // Stored as 64-bit, so it must be read with GetInt64 to match what AddValue wrote.
                AccumOnlineTime = (ObscuredLong)info.GetInt64("AccumOnlineTime"); 
                GGunStageScoreRankNum = (ObscuredInt)info.GetInt32("GGunStageScoreRankNum");
                // Uses the default list's runtime type, List<RankUser>; each element is rebuilt
                // through RankUser's own constructor.
                GGunStageScoreRankData = (List<RankUser>)info.GetValue("GGunStageScoreRankData",
                    GGunStageScoreRankData.GetType());
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Load RankAttrib exception:" + e);
            // Rethrown after logging, unlike CheckinAttrib and RewardAttrib, which only log.
            throw;
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("version", 1);
        info.AddValue("GunStageScore", GunStageScore);
        info.AddValue("AccumOnlineTime", AccumOnlineTime);
        info.AddValue("GGunStageScoreRankNum", GGunStageScoreRankNum);
        info.AddValue("GGunStageScoreRankData", GGunStageScoreRankData);
    }
}
