/*
 * One leaderboard row: the user's ID, nickname, state and city names, rank number, rank value and
 * a military rank. It is serialized with a version of 1 and read back only when that version is at
 * least 1. Failures are rethrown, which aborts the enclosing RankAttrib list.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class RankUser : ISerializable
{
    public ObscuredInt    ID;
    /// <summary>
    /// The three name strings are plain String, unlike the obscured numeric fields.
    /// </summary>
    public String         NickName;
    public String         StateName;
    public String         CityName;
    public ObscuredInt    RankNumber;
    public ObscuredLong   RankValue;
    public ObscuredInt    MulitaryRank;

    public RankUser()
    {
    }

    protected RankUser(SerializationInfo info, StreamingContext context)
    {
        try
        {
            int version = info.GetInt32("version");
            if (version >= 1)
            {
                ID = (ObscuredInt)info.GetInt32("ID");
                // The nickname lives under the key "NiN", not its field name; reader and writer
                // must keep this key in step.
                NickName = info.GetString("NiN");
                StateName = info.GetString("StateName");
                CityName = info.GetString("CityName");
                RankNumber = (ObscuredInt)info.GetInt32("RankNumber");
                RankValue = (ObscuredLong)info.GetInt64("RankValue");
                MulitaryRank = (ObscuredInt)info.GetInt32("MulitaryRank");
            }

        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Load RankUser exception:" + e);
            throw;
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("version", 1);
        info.AddValue("ID", ID);
        info.AddValue("NiN", NickName);
        info.AddValue("StateName", StateName);
        info.AddValue("CityName", CityName);
        info.AddValue("RankNumber", RankNumber);
        info.AddValue("RankValue", RankValue);
        info.AddValue("MulitaryRank", MulitaryRank);
    }
}
