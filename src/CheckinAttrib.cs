/*
 * Holds a player's daily check-in state (reward items, an ID, a day count and the last check-in
 * time) and saves it through ISerializable. GetObjectData writes a version of 1 plus every field,
 * and the deserializing constructor reads them back only when the stored version is at least 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class CheckinAttrib : ISerializable
{
    public List<CheckinItem>    CheckinItems = new List<CheckinItem>();
    /// <summary>
    /// -1 marks a record with no check-in set; IsValid tests for exactly this value.
    /// </summary>
    public ObscuredInt          CheckinID    = -1;
    public ObscuredInt          CheckinDays;
    public DateTime             LastCheckinTime = DateTime.MinValue;

    public CheckinAttrib()
    {
    }

    public CheckinAttrib(SerializationInfo info, StreamingContext context)
    {
        // A read failure is logged and swallowed, so fields read before the failure keep their
        // stored values and the rest keep their defaults.
        try
        {
            int version = info.GetInt32("version");

            if (version >= 1)
            {
                CheckinID = (ObscuredInt)info.GetInt32("CheckinID");
                CheckinDays = (ObscuredInt)info.GetInt32("CheckinDays");
                LastCheckinTime = info.GetDateTime("LastCheckinTime");
                CheckinItems = (List<CheckinItem>)info.GetValue("CheckinItems", CheckinItems.GetType());
            }

        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Load CheckinAttrib exception:" + e);
        }
    }

    public bool CanCheckin
    {
        // Compares local calendar dates only, so a check-in at 23:59 allows another at 00:01; the
        // MinValue default lets a fresh record check in.
        get { return DateTime.Now.Date != LastCheckinTime.Date; }
    }

    public bool IsValid
    {
        get { return (int)CheckinID != -1; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("version", 1);
        info.AddValue("CheckinID", CheckinID);
        info.AddValue("CheckinDays", CheckinDays);
        info.AddValue("LastCheckinTime", LastCheckinTime);
        info.AddValue("CheckinItems", CheckinItems);
    }
}
