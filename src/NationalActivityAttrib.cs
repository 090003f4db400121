/*
 * Stores one activity's time window, reward item, goal targets and progress counters, and
 * round-trips them through .NET ISerializable with a version key. GetObjectData always writes
 * version 2 with every field, and the constructor reads back only the keys that the stored version
 * has. ReachTarget turns the goal fields into a single progress record. The boolean properties
 * build on ReachTarget and the time fields to decide whether a reward may be claimed. Values live
 * in anti-cheat obscured wrappers and are unwrapped to int, bool or string on save.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class NationalActivityAttrib : ISerializable 
{
    /// <summary>
    /// Goals come in Need/Num pairs, with the score goal using AccumStageScore for its progress. A
    /// Need of zero or less leaves that goal unused.
    /// </summary>
    public ObscuredInt AccumStageBossNeed;

    public ObscuredInt AccumStageBossNum = 0;

    public ObscuredInt AccumStageCoinNeed;

    public ObscuredInt AccumStageCoinNum = 0;

    public ObscuredInt AccumStageGrenadeNeed;

    public ObscuredInt AccumStageGrenadeNum = 0;

    public ObscuredInt AccumStageItemNeed;

    public ObscuredInt AccumStageItemNum = 0;

    public ObscuredInt AccumStageKillNeed;

    public ObscuredInt AccumStageKillNum = 0;

    public ObscuredInt AccumStageMissileNeed;

    public ObscuredInt AccumStageMissileNum = 0;

    public ObscuredInt AccumStageScore = 0;

    public ObscuredInt AccumStageScoreNeed;

    /// <summary>
    /// A value of -1 is the "no activity" marker tested by Valid and restored by Invalid.
    /// </summary>
    public ObscuredInt ActivityID = -1;

    public DateTime BeginTime = DateTime.MinValue;

    public ObscuredString EntityDesc = string.Empty;

    public ObscuredBool EntityReward = false;

    public DateTime EndTime = DateTime.MinValue;

    public ObscuredInt ItemCount;

    public ObscuredString ItemKey;

    /// <summary>
    /// Left at MinValue, this makes IsHaveNotAchieved true for any activity that starts later.
    /// </summary>
    public DateTime LastRewardTime = DateTime.MinValue;

    public DateTime NextRoundTime = DateTime.MinValue;

    public NationalActivityAttrib() { }

    /// <summary>
    /// Version 1 supplies the schedule, targets, score and reward fields, and version 2 adds the
    /// non-score counters. Loading version-1 data leaves those counters at 0.
    /// </summary>
    public NationalActivityAttrib(SerializationInfo info, StreamingContext context)
    {
        // If a key is missing or of the wrong type, the error is logged rather than thrown. Values
        // read so far remain, and the rest keep their defaults.
        try
        {
            int version = info.GetInt32("version");
            if (version >= 1)
            {
                ActivityID = info.GetInt32("ActivityID");
                BeginTime = info.GetDateTime("BeginTime");
                EndTime = info.GetDateTime("EndTime");
                ItemKey = info.GetString("ItemKey");
                ItemCount = info.GetInt32("ItemCount");

                AccumStageScoreNeed = info.GetInt32("AccumStageScoreNeed");
                AccumStageKillNeed = info.GetInt32("AccumStageKillNeed");
                AccumStageCoinNeed = info.GetInt32("AccumStageCoinNeed");
                AccumStageBossNeed = info.GetInt32("AccumStageBossNeed");
                AccumStageItemNeed = info.GetInt32("AccumStageItemNeed");
                AccumStageGrenadeNeed = info.GetInt32("AccumStageGrenadeNeed");
                AccumStageMissileNeed = info.GetInt32("AccumStageMissileNeed");


                NextRoundTime = info.GetDateTime("NextRoundTime");

                AccumStageScore = info.GetInt32("AccumStageScore");
                LastRewardTime = info.GetDateTime("LastRewardTime");
                EntityReward = info.GetBoolean("EntityReward");
                EntityDesc = info.GetString("EntityDesc");
            }

            // Skipped for version-1 data, which leaves the counters at their initial 0.
            if (version >= 2)
            {
                AccumStageKillNum = info.GetInt32("AccumStageKillNum");
                AccumStageCoinNum = info.GetInt32("AccumStageCoinNum");
                AccumStageBossNum = info.GetInt32("AccumStageBossNum");
                AccumStageItemNum = info.GetInt32("AccumStageItemNum");
                AccumStageGrenadeNum = info.GetInt32("AccumStageGrenadeNum");
                AccumStageMissileNum = info.GetInt32("AccumStageMissileNum");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Load NationalActivityAttrib Exception: " + e);
        }
    }

    public bool Expired
    {
        get
        {
            return ((BeginTime <= DateTime.Now) && (EndTime > DateTime.Now));
        }
    }

    public bool Valid
    {
        get
        {
            // Requires an assigned ID and a local time within BeginTime inclusive to EndTime
            // exclusive.
            return (ActivityID != -1) && ((BeginTime <= DateTime.Now) && (EndTime > DateTime.Now));
        }
    }

    public bool NextRoundValid
    {
        get
        {
            // Compares only the two stored times, so the defaults, both MinValue, give true. With
            // EndTime 18:00, a NextRoundTime of 17:00 gives false.
            return NextRoundTime >= EndTime;
        }
    }

    public bool IsReachAchieve
    {
        get
        {
            // Rebuilds the progress record each time. A remainder at or below zero, including an
            // overshoot, counts as reached.
            return ReachTarget.m_NeedYet <= 0;
        }
    }

    public bool IsHaveNotAchieved
    {
        get
        {
            // Negative when the last reward predates the activity start. A reward stamped at or
            // after BeginTime turns this false until a later activity begins.
            return (LastRewardTime - BeginTime < TimeSpan.Zero);
        }
    }

    public bool CanAchieveAward
    {
        get
        {
            // All three conditions must hold: goal reached, no reward stamped since the start, and
            // the activity currently running with an ID.
            return IsReachAchieve && IsHaveNotAchieved && Valid;
        }
    }


    public ActivityReachTarget ReachTarget
    {
        get
        {
            // Only the first goal with a positive need is used, in the order score, kill, coin,
            // boss, item, grenade, missile. Example: ScoreNeed 0, KillNeed 0 and CoinNeed 30 with
            // CoinNum 35 give NeedYet -5, which IsReachAchieve treats as reached.
            ActivityReachTarget obj = new ActivityReachTarget();
            if (AccumStageScoreNeed > 0)
            {
                obj.m_ActivityText = "积分";
                obj.m_CurHave = AccumStageScore;
                obj.m_NeedTarget = AccumStageScoreNeed;
                obj.m_NeedYet = AccumStageScoreNeed - AccumStageScore;
                return obj;
            }
            else if ( AccumStageKillNeed > 0 )
            {
                obj.m_ActivityText = "杀敌";
                obj.m_CurHave = AccumStageKillNum;
                obj.m_NeedTarget = AccumStageKillNeed;
                obj.m_NeedYet = AccumStageKillNeed - AccumStageKillNum;
                return obj;
            }
            else if ( AccumStageCoinNeed > 0 )
            {
                obj.m_ActivityText = "击中金币";
                obj.m_CurHave = AccumStageCoinNum;
                obj.m_NeedTarget = AccumStageCoinNeed;
                obj.m_NeedYet = AccumStageCoinNeed - AccumStageCoinNum;
                return obj;
            }
            else if ( AccumStageBossNeed > 0 )
            {
                obj.m_ActivityText = "击杀Boss";
                obj.m_CurHave = AccumStageBossNum;
                obj.m_NeedTarget = AccumStageBossNeed;
                obj.m_NeedYet = AccumStageBossNeed - AccumStageBossNum;
                return obj;
            }
            else if ( AccumStageItemNeed > 0 )
            {
                obj.m_ActivityText = "击中道具";
                obj.m_CurHave = AccumStageItemNum;
                obj.m_NeedTarget = AccumStageItemNeed;
                obj.m_NeedYet = AccumStageItemNeed - AccumStageItemNum;
                return obj;
            }
            else if ( AccumStageGrenadeNeed > 0 )
            {
                obj.m_ActivityText = "击中手榴弹";
                obj.m_CurHave = AccumStageGrenadeNum;
                obj.m_NeedTarget = AccumStageGrenadeNeed;
                obj.m_NeedYet = AccumStageGrenadeNeed - AccumStageGrenadeNum;
                return obj;
            }
            else if ( AccumStageMissileNeed > 0 )
            {
                obj.m_ActivityText = "击中导弹";
                obj.m_CurHave = AccumStageMissileNum;
                obj.m_NeedTarget = AccumStageMissileNeed;
                obj.m_NeedYet = AccumStageMissileNeed - AccumStageMissileNum;
                return obj;
            }

            
            // Fallback when no need is positive: empty text, zero counts and a remainder of 1, so
            // IsReachAchieve is false and no reward can be claimed.
            obj.m_ActivityText = string.Empty;
            obj.m_CurHave = 0;
            obj.m_NeedTarget = 0;
            obj.m_NeedYet = 1;
            
            return obj;
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The version written here decides which branches the constructor runs on reload. Keys
        // added later need a higher number and a new branch.
        info.AddValue("version", 2);

        // Each obscured value is cast so that a plain value goes into the SerializationInfo.
        info.AddValue("ActivityID", (int) ActivityID);
        info.AddValue("BeginTime", BeginTime);
        info.AddValue("EndTime", EndTime);
        // A null ItemKey or EntityDesc is written as an empty string.
        info.AddValue("ItemKey", ItemKey != null ? ItemKey.ToString() : string.Empty);
        info.AddValue("ItemCount", (int) ItemCount);

        info.AddValue("AccumStageScoreNeed", (int) AccumStageScoreNeed);
        info.AddValue("AccumStageKillNeed", (int) AccumStageKillNeed);
        info.AddValue("AccumStageCoinNeed", (int)AccumStageCoinNeed);
        info.AddValue("AccumStageBossNeed", (int)AccumStageBossNeed);
        info.AddValue("AccumStageItemNeed", (int)AccumStageItemNeed);
        info.AddValue("AccumStageGrenadeNeed", (int)AccumStageGrenadeNeed);
        info.AddValue("AccumStageMissileNeed", (int)AccumStageMissileNeed);

        info.AddValue("NextRoundTime", NextRoundTime);

        info.AddValue("AccumStageScore", (int) AccumStageScore);
        info.AddValue("LastRewardTime", LastRewardTime);
        info.AddValue("EntityReward", (bool) EntityReward);
        info.AddValue("EntityDesc", EntityDesc != null ? EntityDesc.ToString() : string.Empty);

        // Counters written for version 2, matching the second branch of the constructor.
        info.AddValue("AccumStageKillNum", (int) AccumStageKillNum);
        info.AddValue("AccumStageCoinNum", (int) AccumStageCoinNum);
        info.AddValue("AccumStageBossNum", (int) AccumStageBossNum);
        info.AddValue("AccumStageItemNum", (int) AccumStageItemNum);
        info.AddValue("AccumStageGrenadeNum", (int) AccumStageGrenadeNum);
        info.AddValue("AccumStageMissileNum", (int) AccumStageMissileNum);
    }

    public void Invalid()
    {
        // Only the ID is reset, which is enough to make Valid and CanAchieveAward false. The
        // schedule and counters are kept.
        ActivityID = -1;
    }
}
