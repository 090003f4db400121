/*
 * Holds gameplay and store settings in anti-cheat obscured fields and persists them as
 * BinaryFormatter bytes, Base64-encoded into ObscuredPrefs. Save writes the bytes through
 * GetObjectData. Load reads them back through the deserialization constructor, using a binder that
 * resolves only a fixed list of types. LoadData copies settings from a MessagePack message and
 * then saves at once, so the stored copy follows the latest received data. The version number
 * written by GetObjectData gates which fields the constructor reads, so old saves still load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class GunMisc : ISerializable
{    
	/// <summary>
	/// Obscured fields keep their value encoded in memory, and they are cast to plain types
	/// wherever they are serialized.
	/// </summary>
	public ObscuredInt ConfigID = -1;
	
	public ObscuredFloat AmmoClipDropProb = 0.05f;

	public ObscuredBool ReplenishClip = false;
	
	public ObscuredInt ShareCoins = 500;

    public ObscuredInt MysteryBoxPrice = 3;
    public ObscuredBool MysteryBoxIsSoftCurrency = false;

    public ObscuredBool ShareEnabled = false;

	public ObscuredBool DestructionAuto = false;

    public DateTime LastUpdateMiscTime = DateTime.MinValue;

    public ObscuredString ShareText = "我在枪火前线的虐杀对抗中刷新了最高纪录，全球排名{0}！你想挑战我？";
	
	/// <summary>
	/// These three maps are serialized only from version 2 on, and the binder lists their exact
	/// generic types.
	/// </summary>
	public Dictionary<string, bool> BoolMap = new Dictionary<string, bool>();
	public Dictionary<string, int> IntMap = new Dictionary<string, int>();
	public Dictionary<string, float> FloatMap = new Dictionary<string, float>();

    public ObscuredBool PurchaseInGame = false;

    /// <summary>
    /// The three currency multipliers are not written by GetObjectData, so after Load they hold
    /// their initializer values.
    /// </summary>
    public ObscuredFloat BuyCurrencyMulti = 0;
    public ObscuredFloat FirstBuyCurrencyMulti = 1;
    public ObscuredFloat CurBuyCurrencyMulti = 0;

    public GunMisc()
	{
		Init();
    }

    /// <summary>
    /// Reads fields in version blocks. A saved version 1 leaves ShareText, the maps and
    /// PurchaseInGame at their initializers.
    /// </summary>
    public GunMisc(SerializationInfo info, StreamingContext context)
    {
        Init();

        try
        {
            int version = info.GetInt32("version");
            if (version >= 1)
            {
                this.ConfigID = info.GetInt32("ConfigID");
                // The value is stored as a double, so it is narrowed back to float here.
                this.AmmoClipDropProb = (float)info.GetDouble("AmmoClipDropProb");
                this.ReplenishClip = info.GetBoolean("ReplenishClip");
                this.ShareCoins = info.GetInt32("ShareCoins");
                this.MysteryBoxPrice = info.GetInt32("MysteryBoxPrice");
                this.MysteryBoxIsSoftCurrency = info.GetBoolean("MysteryBoxIsSoftCurrency");
                this.ShareEnabled = info.GetBoolean("ShareEnabled");
                this.DestructionAuto = info.GetBoolean("DestructionAuto");
                this.LastUpdateMiscTime=info.GetDateTime("LastUpdateMiscTime");
            }
            if (version >= 2)
            {
                this.ShareText = info.GetString("ShareText");
                this.BoolMap = (Dictionary<string, bool>)info.GetValue("BoolMap", this.BoolMap.GetType());
                this.IntMap = (Dictionary<string, int>)info.GetValue("IntMap", this.IntMap.GetType());
                this.FloatMap = (Dictionary<string, float>)info.GetValue("FloatMap", this.FloatMap.GetType());
                this.PurchaseInGame = info.GetBoolean("PurchaseInGame");
            }
        }
        catch (Exception except)
        {
            // A missing key or a type mismatch stops reading at that point, so fields already read
            // keep their loaded values and the rest keep their defaults.
            Debug.LogError("Load GunMisc failed: " + except);
        }
    }
	
	private void Init()
	{
	}

	/// <summary>
	/// Each key written here must match a key read in the constructor. A new field needs a higher
	/// version number and a matching version block there.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("version", 2);
		info.AddValue("ConfigID", (int)this.ConfigID);
		info.AddValue("AmmoClipDropProb", (double)(float)this.AmmoClipDropProb);
		info.AddValue("ReplenishClip", (bool)this.ReplenishClip);
		info.AddValue("ShareCoins", (int)this.ShareCoins);
        info.AddValue("MysteryBoxPrice", (int)this.MysteryBoxPrice);
        info.AddValue("MysteryBoxIsSoftCurrency", (bool)this.MysteryBoxIsSoftCurrency);
        info.AddValue("ShareEnabled", (bool)this.ShareEnabled);
		info.AddValue("DestructionAuto", (bool)this.DestructionAuto);
        info.AddValue("LastUpdateMiscTime", this.LastUpdateMiscTime);
		// ShareText is written as a plain string, and it is read back with GetString in the
		// version 2 block.
		info.AddValue("ShareText", this.ShareText.ToString());
		info.AddValue("BoolMap", this.BoolMap);
		info.AddValue("IntMap", this.IntMap);
		info.AddValue("FloatMap", this.FloatMap);
        info.AddValue("PurchaseInGame", (bool)this.PurchaseInGame);
	}

	/// <summary>
	/// Any serialization error is logged and nothing is stored, so the previous saved value
	/// remains.
	/// </summary>
	public void Save()
	{
		try
		{
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, this);
			byte[] binaryData = stream.ToArray();
			
			// This is the same key that Load checks and reads.
			ObscuredPrefs.SetString("GunMiscData", System.Convert.ToBase64String(binaryData));
		}
		catch (Exception except)
		{
			Debug.LogError("Save GunMisc failed: " + except);
		}
	}

	/// <summary>
	/// Returns null when nothing is saved, when the Base64 or binary data fails to decode, or when
	/// the binder rejects a type, so callers must handle null.
	/// </summary>
	public static GunMisc Load()
	{
		GunMisc misc = null;
		if (ObscuredPrefs.HasKey("GunMiscData"))
		{
			try
			{
				byte[] binaryData = System.Convert.FromBase64String(ObscuredPrefs.GetString("GunMiscData"));
				MemoryStream stream = new MemoryStream(binaryData);
				BinaryFormatter formatter = new BinaryFormatter();
				// The binder is set before Deserialize, so each type named in the stream is
				// resolved through the fixed list instead of by name alone.
				formatter.Binder = new GunMiscBinder();
				misc = (GunMisc)formatter.Deserialize(stream);
			}
			catch (Exception except)
			{
				Debug.LogError("Load GunMisc failed: " + except);
			}
		}
		return misc;
	}

	private sealed class GunMiscBinder : SerializationBinder
	{
		private static readonly Type[] AllowedTypes = new Type[]
		{
			typeof(GunMisc),
			typeof(Dictionary<string, bool>),
			typeof(Dictionary<string, int>),
			typeof(Dictionary<string, float>),
			typeof(KeyValuePair<string, bool>),
			typeof(KeyValuePair<string, int>),
			typeof(KeyValuePair<string, float>),
			typeof(KeyValuePair<string, bool>[]),
			typeof(KeyValuePair<string, int>[]),
			typeof(KeyValuePair<string, float>[]),
			EqualityComparer<string>.Default.GetType(),
			// The comparer type that a Dictionary<string, ...> writes where the default one is not it (as on .NET).
			Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]"),
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			foreach (Type allowed in AllowedTypes)
			{
				// A type matches by its full name or by whatever Type.GetType returns for the
				// given name. The assembly name is ignored.
				if (allowed.FullName == typeName || allowed == Type.GetType(typeName, false))
				{
					return allowed;
				}
			}
			// The exception aborts Deserialize, and Load catches it and returns null.
			throw new SerializationException("Unexpected type in GunMisc data: " + typeName);
		}
	}

    /// <summary>
    /// ConfigID and LastUpdateMiscTime are not taken from the message and keep their current
    /// values. A null or empty ShareText becomes an empty string, and a null map becomes a new
    /// empty map.
    /// </summary>
    public void LoadData(Gun.MessagePack.GunMiscData miscData)
    {
		this.AmmoClipDropProb = miscData.AmmoClipDropProb;
		this.ReplenishClip = miscData.ReplenishClip;
		this.ShareCoins = miscData.ShareCoins;
        this.MysteryBoxPrice = miscData.MysteryBoxPrice;
        this.MysteryBoxIsSoftCurrency = miscData.MysteryBoxIsSoftCurrency;
        this.ShareEnabled = miscData.ShareEnabled;
		this.DestructionAuto = miscData.DestructionAuto;
		this.ShareText = string.IsNullOrEmpty(miscData.ShareText) ? string.Empty : miscData.ShareText;
		this.BoolMap = (miscData.BoolMap == null ? new Dictionary<string, bool>() : miscData.BoolMap);
		this.IntMap = (miscData.IntMap == null ? new Dictionary<string, int>() : miscData.IntMap);
		this.FloatMap = (miscData.FloatMap == null ? new Dictionary<string, float>() : miscData.FloatMap);
		this.PurchaseInGame = miscData.PurchaseInGame;
		
		// Saving right after copying keeps the stored data in step with the latest message.
		this.Save();
	}
}
