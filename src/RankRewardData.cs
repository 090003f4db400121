/*
 * Describes one ranking reward tier: the rank range RankMin to RankMax, a reward title, an amount
 * and a soft-currency flag. It is serialized with a version of 1 and read back only when that
 * version is at least 1. Read failures are logged and not rethrown.
 */
using System;
using System.Runtime.Serialization;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class RankRewardData : ISerializable
{
    public ObscuredInt      RankMin;
    public ObscuredInt      RankMax;
    public ObscuredString   RewardTitle;
    public ObscuredInt      RewardNum;
    public ObscuredBool     SoftCurrency;

    public RankRewardData()
    {
    }

    public RankRewardData(SerializationInfo info, StreamingContext context)
    {
        try
        {
            int version = info.GetInt32("version");
            if (version >= 1)
            {
                RankMin = (ObscuredInt)info.GetInt32("RankMin");
                RankMax = (ObscuredInt)info.GetInt32("RankMax");
                RewardTitle = (ObscuredString)info.GetString("RewardTitle");
                RewardNum = (ObscuredInt)info.GetInt32("RewardNum");
                // Read with GetBoolean to match the bool that AddValue wrote.
                SoftCurrency = (ObscuredBool)info.GetBoolean("SoftCurrency");
            }

        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Load RankRewardItemData exception:" + e);
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("version", 1);
        info.AddValue("RankMin", RankMin);
        info.AddValue("RankMax", RankMax);
        // A null title is saved as an empty string, so it comes back empty rather than null.
        info.AddValue("RewardTitle", RewardTitle != null ? RewardTitle.ToString() : String.Empty);
        info.AddValue("RewardNum", RewardNum);
        info.AddValue("SoftCurrency", SoftCurrency);
    }
}
