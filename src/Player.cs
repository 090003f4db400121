/*
 * Holds the local player's profile and stores it as one Base64 string under the ObscuredPrefs key
 * "playerInfomation". Save runs BinaryFormatter, which calls GetObjectData, while Load decodes the
 * string and deserializes it through the protected constructor. That constructor first builds
 * default nested attribute objects, then reads every field by key when the stored version is at
 * least 1. Errors in either direction are logged and not rethrown, so Load can return null or a
 * partly filled Player.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Player : ISerializable {
    public ObscuredString UID;
    public ObscuredInt ID;
    public ObscuredString NickName;
    public ObscuredString ServerUrl;
    public ObscuredString RegionShowName;
    public ObscuredString RegionHeadChar;
    /// <summary>
    /// This field is static but is written and read with each instance, so loading any Player
    /// overwrites the shared value.
    /// </summary>
    public static string ChannelIdentify;
    public ObscuredBool Inited;
    public System.DateTime InstalledTime;
    /// <summary>
    /// Field initializers also run before the serialization constructor, so these defaults remain
    /// if reading throws partway.
    /// </summary>
    public string RegionName = "Default";
    public RankAttrib RankAttrib;
    public CheckinAttrib CheckinAttrib;
    public System.DateTime LastUpdateDataTime;
    public int ModifyUserInfGold;
    public string AfficheMsg;
    public System.DateTime LastAfficheMsgTime = System.DateTime.MinValue;
    public ObscuredInt ModifyUserInfTimes;
    public System.DateTime LastGetCheckinDataTime = System.DateTime.MinValue;
    public bool CanRankReward;
    public NationalActivityAttrib NationalActivity;
    public EliteActivityAttrib EliteActivity;
    public System.DateTime LastShareTime = System.DateTime.MinValue;
    /// <summary>
    /// GetObjectData does not write this field, so after Load it is the new object created by Init.
    /// </summary>
    public RewardAttrib RewardAttrib;
    public Player () {
        this.Init();
    }
    protected Player (SerializationInfo info, StreamingContext context) {
        try {
            // Init must come first because the GetValue calls below take their type from the
            // current attribute objects. Those objects are also the fallbacks if reading stops
            // early.
            Init();
            // A version below 1 leaves every default in place. A missing "version" entry throws
            // and lands in the catch.
            int ver = info.GetInt32("version");
            if (ver >= 1) {
                UID = (ObscuredString)info.GetString("UID");
                ID = (ObscuredInt)info.GetInt32("ID");
                // The nickname is stored under the short key "NiN", and every key here must match
                // GetObjectData exactly.
                NickName = (ObscuredString)info.GetString("NiN");
                ServerUrl = (ObscuredString)info.GetString("ServerUrl");
                RegionShowName = (ObscuredString)info.GetString("RegionShowName");
                RegionHeadChar = (ObscuredString)info.GetString("RegionHeadChar");
                Player.ChannelIdentify = info.GetString("ChannelIdentify");
                Inited = (ObscuredBool)info.GetBoolean("Inited");
                this.InstalledTime = info.GetDateTime("InstalledTime");
                this.RegionName = info.GetString("RegionName");
                this.RankAttrib = (RankAttrib)info.GetValue("RankAttrib", this.RankAttrib.GetType());
                this.CheckinAttrib = (CheckinAttrib)info.GetValue("CheckinAttrib", this.CheckinAttrib.GetType());
                this.LastUpdateDataTime = info.GetDateTime("LastUpdateDataTime");
                this.ModifyUserInfGold = info.GetInt32("ModifyUserInfGold");
                this.AfficheMsg = info.GetString("AfficheMsg");
                this.LastAfficheMsgTime = info.GetDateTime("LastAfficheMsgTime");
                this.ModifyUserInfTimes = (ObscuredInt)info.GetInt32("ModifyUserInfTimes");
                this.LastGetCheckinDataTime = info.GetDateTime("LastGetCheckinDataTime");
                this.CanRankReward = info.GetBoolean("CanRankReward");
                this.NationalActivity = (NationalActivityAttrib)info.GetValue("NationalActivityAttrib", this.NationalActivity.GetType());
                this.EliteActivity = (EliteActivityAttrib)info.GetValue("EliteActivityAttrib", this.EliteActivity.GetType());
                this.LastShareTime = info.GetDateTime("LastShareTime");
            }
        }
        catch (Exception e) {
            UnityEngine.Debug.LogError("Load Player exception: " + e);
        }
    }

    /// <summary>
    /// A nonzero ID counts as registered, and zero as not registered.
    /// </summary>
    public bool Registed {
        get {
            return (int)ID != 0;
        }
    }

    public void GetObjectData (SerializationInfo info, StreamingContext context) {
        // The deserialization constructor reads the fields only when this number is at least 1.
        info.AddValue("version", 1);
        // Null obscured strings are stored as empty strings, so after a round trip these fields
        // are empty rather than null.
        info.AddValue("UID", UID != (ObscuredString)null ? UID.ToString() : string.Empty);
        info.AddValue("ID", (int)ID);
        info.AddValue("NiN", NickName != (ObscuredString)null ? NickName.ToString() : string.Empty);
        info.AddValue("ServerUrl", (ObscuredString)null != ServerUrl ? ServerUrl.ToString() : string.Empty);
        info.AddValue("RegionShowName", (ObscuredString)null != RegionShowName ? RegionShowName.ToString() : string.Empty);
        info.AddValue("RegionHeadChar", (ObscuredString)null != RegionHeadChar ? RegionHeadChar.ToString() : string.Empty);
        info.AddValue("ChannelIdentify", Player.ChannelIdentify);
        info.AddValue("Inited", (bool)Inited);
        info.AddValue("InstalledTime", this.InstalledTime);
        info.AddValue("RegionName", this.RegionName);
        info.AddValue("RankAttrib", this.RankAttrib);
        info.AddValue("CheckinAttrib", this.CheckinAttrib);
        info.AddValue("LastUpdateDataTime", this.LastUpdateDataTime);
        info.AddValue("ModifyUserInfGold", this.ModifyUserInfGold);
        info.AddValue("AfficheMsg", this.AfficheMsg);
        info.AddValue("LastAfficheMsgTime", this.LastAfficheMsgTime);
        info.AddValue("ModifyUserInfTimes", (int)this.ModifyUserInfTimes);
        info.AddValue("LastGetCheckinDataTime", this.LastGetCheckinDataTime);
        info.AddValue("CanRankReward", this.CanRankReward);
        info.AddValue("NationalActivityAttrib", this.NationalActivity);
        info.AddValue("EliteActivityAttrib", this.EliteActivity);
        info.AddValue("LastShareTime", this.LastShareTime);
    }

    /// <summary>
    /// The result comes from Global.Instance.LocalPlayer, not from any instance. RankNumber is
    /// fixed at 1 and the value is the completed-task total.
    /// </summary>
    public static RankUser GetRankUserSelf() {
        RankUser rk = new RankUser();
        rk.ID = Global.Instance.LocalPlayer.ID;
        rk.NickName = Global.Instance.LocalPlayer.NickName;
        rk.StateName = string.Empty;
        rk.CityName = string.Empty;
        rk.RankNumber = 1;
        rk.RankValue = Global.Instance.levelManager.getTotalCmpTaskCount();
        rk.MulitaryRank = PersistentDataAccessors.UserMilitaryRank;
        return rk;
    }

    private void Init () {
        this.RankAttrib = new RankAttrib();
        this.CheckinAttrib = new CheckinAttrib();
        this.RewardAttrib = new RewardAttrib();

        this.NationalActivity = new NationalActivityAttrib();
        this.EliteActivity = new EliteActivityAttrib();
    }

    public int GetModifyUserInfGold () {
        // The stored gold cost applies only while ModifyUserInfTimes is positive. For example, 0
        // times and 50 gold returns 0.
        if ((int)this.ModifyUserInfTimes > 0) {
            return this.ModifyUserInfGold;
        }
        return 0;
    }

    public void Save() {
        try {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The bytes are Base64-encoded because ObscuredPrefs stores strings.
            formatter.Serialize(stream, this);
            byte[] playerData = stream.ToArray();
            ObscuredPrefs.SetString("playerInfomation", Convert.ToBase64String(playerData));
        } catch (Exception e) {
            UnityEngine.Debug.LogError("Save player failed: " + e);
        }
    }

    public static Player Load() {
        // Returns null when nothing is saved or when decoding or deserializing throws, so callers
        // must handle null.
        Player result = null;
        if (ObscuredPrefs.HasKey("playerInfomation")) {
            try {
                byte[] playerData = Convert.FromBase64String(ObscuredPrefs.GetString("playerInfomation"));
                System.IO.MemoryStream stream = new System.IO.MemoryStream(playerData);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The serialization constructor catches its own field errors, so exceptions here
                // come from Base64 decoding or the formatter itself.
                result = (Player)formatter.Deserialize(stream);
            } catch (Exception e) {
                UnityEngine.Debug.LogError("Load player failed: " + e);
            }
        }
        return result;
    }

}
