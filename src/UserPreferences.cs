using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's balances and settings. Currencies, controls and sensitivity are kept in
/// ObscuredPrefs; the selections handed from one scene to the next live only for the session.
/// </summary>
public class UserPreferences {

	public static readonly float defaultSoftCurrency = 0f;
	public static readonly float defaultHardCurrency = 0f;

	private static readonly float defaultSwipeSensitivity = 0.2f;

	/// <summary>
	/// Location and checkpoint picked for the next run; -1 when none is picked.
	/// </summary>
	public static int SelectedLocation = -1;
	public static int SelectedCheckpoint = -1;

	/// <summary>
	/// The player left the run for the menu without giving it up.
	/// </summary>
	public static bool backToMenu = false;

	public static bool TestMode = false;

	/// <summary>
	/// Kept as whole numbers under the keys that the shop and the red points read.
	/// </summary>
	public static float SoftCurrency {
		get {
			return ObscuredPrefs.GetInt("softCurrencyKey", (int)defaultSoftCurrency);
		}
		set {
			ObscuredPrefs.SetInt("softCurrencyKey", Mathf.RoundToInt(value));
			ObscuredPrefs.Save();
		}
	}

	public static float HardCurrency {
		get {
			return ObscuredPrefs.GetInt("hardCurrencyKey", (int)defaultHardCurrency);
		}
		set {
			ObscuredPrefs.SetInt("hardCurrencyKey", Mathf.RoundToInt(value));
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// Money paid through the store so far, and the currencies it bought.
	/// </summary>
	public static float AccumRechargeNum {
		get {
			return ObscuredPrefs.GetFloat("accumRechargeNum", 0f);
		}
		set {
			ObscuredPrefs.SetFloat("accumRechargeNum", value);
			ObscuredPrefs.Save();
		}
	}

	public static int AccumRechargeSoftCurrency {
		get {
			return ObscuredPrefs.GetInt("accumRechargeSoftCurrency", 0);
		}
		set {
			ObscuredPrefs.SetInt("accumRechargeSoftCurrency", value);
			ObscuredPrefs.Save();
		}
	}

	public static int AccumRechargeHardCurrency {
		get {
			return ObscuredPrefs.GetInt("accumRechargeHardCurrency", 0);
		}
		set {
			ObscuredPrefs.SetInt("accumRechargeHardCurrency", value);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// Setting it tells the listeners of "controlsTypeChanged".
	/// </summary>
	public static ControlsType currentControlsType {
		get {
			return (ControlsType)ObscuredPrefs.GetInt("controlsType", (int)ControlsType.SWIPE);
		}
		set {
			ObscuredPrefs.SetInt("controlsType", (int)value);
			ObscuredPrefs.Save();
			Evt.Dispatch("controlsTypeChanged");
		}
	}

	/// <summary>
	/// Setting it tells the listeners of "swipeSensitivityChanged" the new value.
	/// </summary>
	public static float SwipeSensitivity {
		get {
			return ObscuredPrefs.GetFloat("swipeSensitivity", defaultSwipeSensitivity);
		}
		set {
			ObscuredPrefs.SetFloat("swipeSensitivity", value);
			ObscuredPrefs.Save();
			Evt<float>.Dispatch("swipeSensitivityChanged", value);
		}
	}

	/// <summary>
	/// Takes both amounts from the balances, or nothing when either balance is short.
	/// </summary>
	public static bool PurchaseItem(int softCurrency, int hardCurrency) {
		float soft = SoftCurrency;
		float hard = HardCurrency;
		if (softCurrency > soft || hardCurrency > hard)
		{
			return false;
		}
		if (softCurrency != 0)
		{
			SoftCurrency = soft - softCurrency;
		}
		if (hardCurrency != 0)
		{
			HardCurrency = hard - hardCurrency;
		}
		return true;
	}

	/// <summary>
	/// Pays the item's price in its currency and tells the listeners of "itemHasBeenPurchased".
	/// </summary>
	public static bool PurchaseItem(GearItem item) {
		if (!Pay(item.Price, item.CurrencyTypeIsSoft))
		{
			return false;
		}
		Evt<GearItem>.Dispatch("itemHasBeenPurchased", item);
		return true;
	}

	public static bool PurchaseUpgrade(GearItemUpgrade upgrade) {
		return Pay(upgrade.Price, upgrade.CurrencyTypeIsSoft);
	}

	public static bool PurchaseCheckpoint(CheckpointData checkpoint) {
		return Pay(checkpoint.unlockCost, true);
	}

	public static bool PurchaseCheckpointUsage(CheckpointData checkpoint) {
		return Pay(checkpoint.useCost, true);
	}

	private static bool Pay(int price, bool currencyIsSoft) {
		return currencyIsSoft ? PurchaseItem(price, 0) : PurchaseItem(0, price);
	}
}
