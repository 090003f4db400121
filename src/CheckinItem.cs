/*
 * One check-in reward entry: a day number, an item key and a count. It is serialized under a
 * version of 1 and read back only when that version is at least 1.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;


[Serializable]
public class CheckinItem : ISerializable
{
    public ObscuredInt      Day;
    public ObscuredString   ItemKey;
    public ObscuredInt      Count;

    public CheckinItem()
    {
    }

    public CheckinItem(SerializationInfo info, StreamingContext context)
    {
        try
        {
            int version = info.GetInt32("version");
            if (version >= 1)
            {
                Day = (ObscuredInt)info.GetInt32("Day");
                ItemKey = (ObscuredString)info.GetString("ItemKey");
                Count = (ObscuredInt)info.GetInt32("Count");
            }

        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Load CheckinItem exception:" + e);
            // Rethrown after logging, so one bad item fails the whole enclosing list being
            // deserialized.
            throw;
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("version", 1);
        info.AddValue("Day", Day);
        // Written as a plain string so the constructor can read it back with GetString.
        info.AddValue("ItemKey", ItemKey.ToString());
        info.AddValue("Count", Count);
    }
}
