using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A list of public static methods accessors for PersitentDataService.
/// </summary>
public class PersistentDataAccessors
{
	public static readonly int maxAmountOfStars = 3;

	#region Item
	/// <summary>
	/// Returns true if the item have been bought.
	/// </summary>
	/// <returns><c>true</c>, if is bought was itemed, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	public static bool ItemIsBought(GearItem item)
	{
		// A stored count above zero means owned. The first read of a free item or of a starting
		// consumable grant writes the grant back, so this getter can change saved state.
		bool ret = ObscuredPrefs.GetInt(item.itemKey, 0) > 0;
		if (!ret) {
			// price is 0 == this item was free
			if (item.Price == 0) {
				ret = true;
				ObscuredPrefs.SetInt(item.itemKey, 1);
				ObscuredPrefs.Save();
			}
			// The "_free" flag makes the starting consumable grant happen at most once per item
			// key. Without it, a player who used up every free consumable would get them back on
			// the next check.
			bool isConsumeFreeGetted = 
				ObscuredPrefs.GetInt(item.itemKey + "_free", 0) > 0 ? true : false;
			// has free consumables on start =======
			if (item.consumable && item.freeConsumable > 0 && !isConsumeFreeGetted) {
				ObscuredPrefs.SetInt(item.itemKey + "_free", 1);
				ret = true;
				// This sets the count to the free amount rather than adding to it. It is only
				// reached when the stored count was zero.
				ObscuredPrefs.SetInt(item.itemKey, item.freeConsumable);
				ObscuredPrefs.Save();
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns the amoutn of item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="item">Item.</param>
	public static int AmountOfItem(GearItem item)
	{
		// A null item is logged and treated as zero owned instead of throwing.
		if (item == null) {
			TestFlightUnity.PassCheckpointWithLogError("item is null");
			return 0;
		}
		int ret = ObscuredPrefs.GetInt(item.itemKey, 0);
		// This mirrors ItemIsBought but returns the count. For example, a consumable with
		// freeConsumable 3 returns 3 the first time its stored count is zero, and after that it
		// returns whatever is stored.
		if (ret == 0) {
			// price is 0 == this item was free
			if (item.Price == 0) {
				ret = 1;
				ObscuredPrefs.SetInt(item.itemKey, 1);
				ObscuredPrefs.Save();
			}
			bool isConsumeFreeGetted = 
				ObscuredPrefs.GetInt(item.itemKey + "_free", 0) > 0 ? true : false;
			// has free consumables on start =======
			if (item.consumable && item.freeConsumable > 0 && !isConsumeFreeGetted) {
				ObscuredPrefs.SetInt(item.itemKey + "_free", 1);
				ret = item.freeConsumable;
				ObscuredPrefs.SetInt(item.itemKey, item.freeConsumable);
				ObscuredPrefs.Save();
			}
		}
		return ret;
	}

	/// <summary>
	/// Buys the item.
	/// </summary>
	/// <returns><c>true</c>, if item was bought, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	public static bool BuyItem(GearItem item)
	{
		// The stored count only goes up after the currency charge succeeds. On failure nothing is
		// written and no event is sent.
		if (UserPreferences.PurchaseItem(item)) {
			int amount = ObscuredPrefs.GetInt(item.itemKey, 0);
			ObscuredPrefs.SetInt (item.itemKey, amount + 1);
			ObscuredPrefs.Save ();
			if (item is WeaponItem) {
                ScoreManager scoreMgr = ScoreManager.Instance;
                if (scoreMgr != null)
				    scoreMgr.PlayerBoughtWeapon (item as WeaponItem);
			}
			Evt<GearItem>.Dispatch ("UserBuyItem", item);
			// Analytics gets the price in the soft-currency field or the hard-currency field,
			// depending on which currency the item costs.
			if (item.CurrencyTypeIsSoft)
				GlobalTalkingDate.DateCount("Consume", item.itemKey, item.Price, 0);
			else
				GlobalTalkingDate.DateCount("Consume", item.itemKey, 0, item.Price);

			return true;
		}
		return false;
	}
	public static bool BuyItem(int softCurrency, int hardCurrency, int addSoftCurrency, int addHardCurrency, GearItem [] items)
	{
		// This is a bundle purchase. After one charge, currencies are added and each listed item
		// gains exactly one unit.
		if (UserPreferences.PurchaseItem(softCurrency, hardCurrency))
		{
			UserPreferences.SoftCurrency += addSoftCurrency;
			UserPreferences.HardCurrency += addHardCurrency;
			foreach (GearItem item in items)
			{
				int amount = ObscuredPrefs.GetInt(item.itemKey, 0);
				ObscuredPrefs.SetInt (item.itemKey, amount + 1);
				ObscuredPrefs.Save ();
            }

			return true;
		}
		return false;
	}

	public static bool BuyItem(int softCurrency, int hardCurrency, List<GearItem> bouthItems, List<int> bouthNums)
	{
		if (UserPreferences.PurchaseItem(softCurrency, hardCurrency))
		{
			// The loop stops at the shorter of the two lists, so any extra entries in the longer
			// list are skipped.
			for (int i = 0; i < bouthItems.Count && i < bouthNums.Count; i++)
			{
				// The "coin" and "eagle" keys are currencies, not inventory. Their amounts go into
				// the currency balances and are not stored under the item key.
				if (bouthItems[i].itemKey == "coin") {
					UserPreferences.SoftCurrency += bouthNums[i];
					continue;
				}
				else if (bouthItems[i].itemKey == "eagle") {
					UserPreferences.HardCurrency += bouthNums[i];
					continue;
				}

				int amount = ObscuredPrefs.GetInt(bouthItems[i].itemKey, 0);
				ObscuredPrefs.SetInt (bouthItems[i].itemKey, amount + bouthNums[i]);
            }
			// A single Save after the loop writes all the counts together.
			ObscuredPrefs.Save ();

			return true;
		}
		return false;
	}

	/// <summary>
	/// Buys the weapon and then present the present items.
	/// </summary>
	/// <returns><c>true</c>, if item was bought, <c>false</c> otherwise.</returns>
	/// <param name="weaponItem">Item.</param>
	/// <param name="softCurrency">Soft currency.</param>
	/// <param name="hardCurrency">Hard currency.</param>
	/// <param name="presentItems">Present items.</param>
	/// <param name="presentNums">Present nums.</param>
	public static bool BuyItem(int softCurrency, int hardCurrency, GearItem weaponItem, List<GearItem> presentItems, List<int> presentNums)
	{
		// The weapon gains one unit and each present gains its listed amount, both after a single
		// charge. This overload does not call Save itself.
		if (UserPreferences.PurchaseItem(softCurrency, hardCurrency))
		{
			int weaponAmount = ObscuredPrefs.GetInt(weaponItem.itemKey, 0);
			ObscuredPrefs.SetInt (weaponItem.itemKey, weaponAmount + 1);

			for (int i = 0; i < presentItems.Count && i < presentNums.Count; i++)
			{
				int amount = ObscuredPrefs.GetInt(presentItems[i].itemKey, 0);
				ObscuredPrefs.SetInt (presentItems[i].itemKey, amount + presentNums[i]);
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds the item free.
	/// </summary>
	/// <param name="item">Item.</param>
	public static void AddItemFree(GearItem item, int amount = 1)
	{
		// The item's stored count goes up even for coins and eagles, which also raise the currency
		// balance by the same amount.
		int am = ObscuredPrefs.GetInt(item.itemKey, 0);
		ObscuredPrefs.SetInt (item.itemKey, am + amount);
		ObscuredPrefs.Save();
		if (item is CoinItem) {
			UserPreferences.SoftCurrency += amount;
			GlobalTalkingDate.DateCount("Count", "FreeCoin", 0, 0);
		}
		else if (item is EagleItem) {
			UserPreferences.HardCurrency += amount;
			GlobalTalkingDate.DateCount("Count", "FreeEagle", 0, 0);
		}
		else if (item is WeaponItem) {
            ScoreManager scoreMgr = ScoreManager.Instance;
            // The free-weapon analytics event is only sent when a ScoreManager instance exists.
            if (scoreMgr != null)
            {
                scoreMgr.PlayerBoughtWeapon(item as WeaponItem);
                GlobalTalkingDate.DateCount("Count", "Free" + item.itemKey, 0, 0);
            }
		}
	}

	/// <summary>
	/// Consumes the item.
	/// </summary>
	/// <returns><c>true</c>, if item was consumed, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	public static bool ConsumeItem(GearItem item)
	{
		int amount = ObscuredPrefs.GetInt(item.itemKey, 0);
		// The count never drops below zero. With nothing left, this returns false and sends no
		// event.
		if (amount > 0) {
			ObscuredPrefs.SetInt (item.itemKey, amount - 1);
			ObscuredPrefs.Save();
			Evt<GearItem>.Dispatch("consumeItem", item);
			return true;
		}
		return false;
	}

    /// <summary>
    /// This method should be used for test purpose only.
    /// </summary>
    /// <param name="item"></param>
    public static void SetItemAsNotBought(GearItem item)
    {
        // Deleting the key takes the count back to zero. A later ItemIsBought will not re-grant a
        // free-priced item, though, and the "_free" flag is left in place.
        ObscuredPrefs.DeleteKey(item.itemKey);
        ObscuredPrefs.Save();
    }

	#endregion

	#region Items slotted

	/// <summary>
	/// Gets the equipped item in slot.
	/// </summary>
	/// <returns>The equipped item in slot.</returns>
	/// <param name="slot">Slot.</param>
	public static string GetEquippedItemInSlot(string slot) {
		//force tutorial gun for tutorial
		if (slot == "weapon" && !TutorialManager.instance.TutorialPassed())
            return "p90";
		else
			return ObscuredPrefs.GetString(slot);
	}

	/// <summary>
	/// Items the is equipped in slot.
	/// </summary>
	/// <returns><c>true</c>, if is equipped in slot was itemed, <c>false</c> otherwise.</returns>
	/// <param name="slot">Slot.</param>
    /// <param name="key">Key.</param>
	public static bool ItemIsEquippedInSlot(string slot, string key) {
		// This compares against the stored slot value directly, so the tutorial override in
		// GetEquippedItemInSlot does not apply here.
		return key.Equals(ObscuredPrefs.GetString(slot));
	}

	/// <summary>
	/// Equips the item to slot.
	/// </summary>
	/// <param name="slot">Slot.</param>
    /// <param name="key">Key.</param>
	public static void EquipItemToSlot(string slot, string key) {
		ObscuredPrefs.SetString (slot, key);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Removes the item from slot.
	/// </summary>
	/// <param name="slot">Slot.</param>
	public static void RemoveItemFromSlot(string slot, string key) {
		// The whole slot is cleared, whatever key is passed in.
		ObscuredPrefs.DeleteKey (slot);
		ObscuredPrefs.Save ();
	}

	#endregion

	#region Upgrades

	/// <summary>
	/// Determines upgrade level if item.
	/// </summary>
	/// <returns>The item upgraded.</returns>
	/// <param name="item">Item.</param>
	/// <param name="statName">Stat name.</param>
	public static int IsItemUpgraded(GearItem item, string statName) {
		string key = item.itemKey + "_" + statName;
		return ObscuredPrefs.GetInt(key, 0);
	}

	/// <summary>
	/// Upgrades the item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="item">Item.</param>
	/// <param name="statName">Stat name.</param>
	public static bool UpgradeItem(GearItem item, string statName, GearItemUpgrade upgrade) {
		// Each successful upgrade purchase raises the stat level by one, starting from zero.
		if (UserPreferences.PurchaseUpgrade(upgrade)) {
			string key = item.itemKey + "_" + statName;
			ObscuredPrefs.SetInt (key, ObscuredPrefs.GetInt (key, 0) + 1);
			ObscuredPrefs.Save ();

			if (item is WeaponItem) {
                ScoreManager scoreMgr = ScoreManager.Instance;
                if (scoreMgr != null)
				    scoreMgr.PlayerBoughtWeaponUpgrade (item as WeaponItem);
			}
			Evt<GearItem, string, GearItemUpgrade>.Dispatch("UserUpgradeItem", item, statName, upgrade);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Upgrades the item fully.
	/// </summary>
	/// <returns><c>true</c>, if item fully was upgraded, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	/// <param name="statName">Stat name.</param>
	/// <param name="upgrade">Upgrade.</param>
	/// <param name="level">Level.</param>
	public static bool UpgradeItemFull(GearItem item, string statName, GearItemUpgrade upgrade, int level) {
		// This sets the level directly with no currency charge, so the stored level can go down as
		// well as up.
		string key = item.itemKey + "_" + statName;
		ObscuredPrefs.SetInt (key, level);
		ObscuredPrefs.Save ();

		if (item is WeaponItem) {
            ScoreManager scoreMgr = ScoreManager.Instance;
            if (scoreMgr != null)
				scoreMgr.PlayerBoughtWeaponUpgrade (item as WeaponItem);
		}
		Evt<GearItem, string, GearItemUpgrade>.Dispatch("UserUpgradeItem", item, statName, upgrade);
		return true;
	}

	#endregion

	#region Location

	/// <summary>
	/// Determines if is unlocked the specified locationIndex.
	/// </summary>
	/// <returns><c>true</c> if is unlock the specified locationIndex; otherwise, <c>false</c>.</returns>
	/// <param name="locationIndex">Location index.</param>
	public static bool IsLocationUnlocked(int locationIndex) {
		// A location counts as unlocked when its unlocked level is 0 or higher. Level -1 means
		// locked.
		return GetUnlockedLevel(locationIndex) >= 0;
	}

	public static bool IsBossKilledInLocation(int locationIndex) {
		string key = LocationBossKilledKey(locationIndex);
		if (ObscuredPrefs.HasKey(key))
			return ObscuredPrefs.GetInt(key) != 0;
		return false;
	}

	public static void SetBossKilledInLocation(int locationIndex) {
		string key = LocationBossKilledKey(locationIndex);
		// The write only happens when the flag is not already set, which avoids an extra Save.
		if (!ObscuredPrefs.HasKey(key) || ObscuredPrefs.GetInt(key) == 0) {
			ObscuredPrefs.SetInt(key, 1);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// Unlock the specified locationIndex.
	/// </summary>
	/// <param name="locationIndex">Location index.</param>
	public static void UnlockLocation(int locationIndex) {
		UnlockLevel(locationIndex, 0);
	}

	/// <summary>
	/// Gets the unlocked level of the specified locationIndex.
	/// </summary>
	/// <returns>The unlocked level.</returns>
	/// <param name="locationIndex">Location index.</param>
	public static int GetUnlockedLevel(int locationIndex) {
		string levelKey = UnlockedLevelKey(locationIndex);
		if (!ObscuredPrefs.HasKey(levelKey)) {
				// With no saved key, location 0 starts unlocked at level 0 and every other
				// location reads as locked (-1).
				return locationIndex == 0 ? 0 : -1;
		} else {
			return ObscuredPrefs.GetInt(levelKey);
		}
	}

	public static bool IsLevelUnlocked(int locationIndex, int level) {
		return GetUnlockedLevel(locationIndex) >= level;
	}

	/// <summary>
	/// Unlocks the level.
	/// </summary>
	/// <param name="locationIndex">Location index.</param>
	/// <param name="level">Level.</param>
	public static void UnlockLevel(int locationIndex, int level) {
		string levelKey = UnlockedLevelKey(locationIndex);
		// The unlocked level only ever rises, so a lower level passed here is ignored.
		if (!ObscuredPrefs.HasKey(levelKey) || ObscuredPrefs.GetInt(levelKey) < level) {
			ObscuredPrefs.SetInt(levelKey, level);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// Gets the height score of the specified level.
	/// </summary>
	/// <returns>The level high score.</returns>
	/// <param name="locationIndex">Location index.</param>
	/// <param name="level">Level.</param>
	public static float GetLevelHighScore(int locationIndex, CheckpointData level) {
		string key = LevelScoreKey(locationIndex, level);
		if (!ObscuredPrefs.HasKey(key)) {
			return 0.0f;
		} else {
			return ObscuredPrefs.GetFloat(key);
		}
	}

	/// <summary>
	/// Sets the height score of the specified level.
	/// </summary>
	/// <param name="locationIndex">Location index.</param>
	/// <param name="level">Level.</param>
	/// <param name="score">Score.</param>
	public static void SetLevelHighScore(int locationIndex, CheckpointData level, float score) {
		string key = LevelScoreKey(locationIndex, level);
		// Only a higher score replaces the stored one. The first score is always written, even if
		// it is zero or negative.
		if (!ObscuredPrefs.HasKey(key) || ObscuredPrefs.GetFloat(key) < score) {
			ObscuredPrefs.SetFloat(key, score);
			ObscuredPrefs.Save();
		}
	} 

	/// <summary>
	/// Gets the height score of the specified location in mission mode.
	/// </summary>
	/// <returns>The mission high score.</returns>
	/// <param name="locationIndex">Location index.</param>
	public static float GetMissionHighScore(int locationIndex) {
		string key = MissionScoreKey(locationIndex);
		if (!ObscuredPrefs.HasKey(key)) {
			return 0.0f;
		} else {
			return ObscuredPrefs.GetFloat(key);
		}
	}

	/// <summary>
	/// Sets the height score of the specified location in mission mode.
	/// </summary>
	/// <param name="locationIndex">Location index.</param>
	/// <param name="score">Score.</param>
	public static void SetMissionHighScore(int locationIndex, float score) {
		string key = MissionScoreKey(locationIndex);
		if (!ObscuredPrefs.HasKey(key) || ObscuredPrefs.GetFloat(key) < score) {
			ObscuredPrefs.SetFloat(key, score);
			ObscuredPrefs.Save();
		}
	} 

	/// <summary>
	/// Gets the complete stars of the CheckpointData
	/// </summary>
	/// <returns>The number of star of player complete the CheckpointData</returns>
	/// <param name="checkpointData">Stage</param>
	public static int GetCheckpointHighStars(CheckpointData checkpointData) {
		string key = LevelStarKey(checkpointData);
		// Stored stars are clamped to 0..maxAmountOfStars on read, so an out-of-range saved value
		// never reaches callers.
		return Mathf.Clamp(ObscuredPrefs.GetInt(key, 0), 0, PersistentDataAccessors.maxAmountOfStars);
	}

	/// <summary>
	/// Sets the complete stars of the CheckoutData
	/// </summary>
	/// <param name="checkpointData">Stage</param>
	/// <param name="stars">The number of star of player complete this checkpoint</param>
	public static void SetCheckpointHighStars(CheckpointData checkpointData, int stars) {
		stars = Mathf.Clamp(stars, 0, PersistentDataAccessors.maxAmountOfStars);
		string key = LevelStarKey(checkpointData);
		int highestStars = ObscuredPrefs.GetInt(key, 0);
		// Stars only ever rise. For example, with 2 stored, passing 1 changes nothing and passing
		// 5 stores 3.
		if (highestStars < stars) {
			ObscuredPrefs.SetInt(key, stars);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// Marks the CheckpointData as completed.
	/// </summary>
	public static void SetCheckpointCompleted(CheckpointData checkpointData) {
		string key = CheckpointCompleteKey(checkpointData);
		ObscuredPrefs.SetInt(key, 1);
		ObscuredPrefs.Save ();
	}

	public static bool IsCheckpointCompleted(CheckpointData checkpointData) {
		string key = CheckpointCompleteKey(checkpointData);
		return ObscuredPrefs.GetInt(key, 0) > 0;
	}

	/// <summary>
	/// Sets whether the CheckpointData was recently completed.
	/// </summary>
	public static void SetCheckpointRecentlyCompleted(CheckpointData checkpointData, bool completed = true) {
		string key = CheckpointCompleteRecentlyKey(checkpointData);
		ObscuredPrefs.SetInt(key, completed ? 1 : 0);
		ObscuredPrefs.Save ();
	}

	public static bool IsCheckpointRecentlyCompleted(CheckpointData checkpointData) {
		string key = CheckpointCompleteRecentlyKey(checkpointData);
		return ObscuredPrefs.GetInt(key, 0) > 0;
	}

	public static void SetCheckpointCompleted(int locationIndex)
	{
		// This overload keys by location index and uses a separate "firstCompleted_" key space,
		// not the per-checkpoint flags.
		string key = "firstCompleted_" + locationIndex.ToString();
		ObscuredPrefs.SetInt(key, 1);
		ObscuredPrefs.Save();
	}
	
	public static bool IsCheckpointCompleted(int locationIndex)
	{
		string key = "firstCompleted_" + locationIndex.ToString();
		return ObscuredPrefs.GetInt(key, 0) > 0;
	}

	public static void SetCheckpointUnlocked(CheckpointData checkpointData) {
		string key = CheckpointUnlockKey(checkpointData);
		ObscuredPrefs.SetInt(key, 1);
		ObscuredPrefs.Save();
	}

	public static bool IsCheckpointUnlocked(CheckpointData checkpointData) {
		string key = CheckpointUnlockKey(checkpointData);
		return ObscuredPrefs.GetInt(key, 0) > 0;
	}

	public static int LastLevelWhichHasBeenSeen(int locationIndex)
	{
		return ObscuredPrefs.GetInt("last_level_seen_in_location_" + locationIndex.ToString(), 0);
	}
	
	public static void SetLastLevelWhichHasBeenSeen(int locationIndex, int levelIndex)
	{
		ObscuredPrefs.SetInt("last_level_seen_in_location_" + locationIndex.ToString(), levelIndex);
		ObscuredPrefs.Save();
	}
	#endregion

	#region Score

	/// <summary>
	/// Gets or sets the rank of the user.
	/// </summary>
	/// <value>The user military rank.</value>
	public static int UserMilitaryRank {
		get {
			return ObscuredPrefs.GetInt ("militaryRank", 0);
		}
		set {
			ObscuredPrefs.SetInt ("militaryRank", value);
			ObscuredPrefs.Save ();
		}
	}

	public static void SetScoreMultiplier(float value) {
		ObscuredPrefs.SetFloat("scoreMult", value);
		ObscuredPrefs.Save();
	}
	
	public static float ScoreMultiplier() {
		return ObscuredPrefs.GetFloat("scoreMult", 1f);
	}

	#endregion

    #region Skin

    public static string GetEquippedSkin(string weaponKey)
    {
        if (!TutorialManager.instance.TutorialPassed())
            return "p90_skin2";
        else
            return ObscuredPrefs.GetString("skin_" + weaponKey, string.Empty);
    }

    public static void SetEquippedSkin(string weaponKey, string skinKey)
    {
        ObscuredPrefs.SetString("skin_" + weaponKey, skinKey);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Determine if a skin is still locked.
    /// </summary>
    /// <param name="skinKey"></param>
    /// <returns></returns>
    public static bool IsSkinLocked(string skinKey)
    {
        // A skin with no saved entry defaults to locked (1).
        return ObscuredPrefs.GetInt("skin_is_locked" + skinKey, 1) > 0;
    }

    /// <summary>
    /// Unlocks the skin.
    /// </summary>
    /// <param name="skinKey"></param>
    public static void UnlockSkin(string skinKey)
    {
        ObscuredPrefs.SetInt("skin_is_locked" + skinKey, 0);
        ObscuredPrefs.Save();
    }
    #endregion

    #region Private functions.

	/// <summary>
	/// Unlockeds the level key.
	/// </summary>
	/// <returns>The level key.</returns>
	/// <param name="locationIndex">Location index.</param>
	private static string UnlockedLevelKey(int locationIndex) {
		return "location_unlocked_level:" + locationIndex;
	}

	/// <summary>
	/// Leveles the score key.
	/// </summary>
	/// <returns>The score key.</returns>
	/// <param name="locationIndex">Location index.</param>
	/// <param name="level">Level.</param>
	private static string LevelScoreKey(int locationIndex, CheckpointData level) {
		// The checkpoint object is concatenated through its ToString, so this key depends on how
		// CheckpointData prints.
		return "location_score:" + locationIndex + ";checkpoint:" + level;
	}

	/// <summary>
	/// Gets the key of the high score of the specified location in mission mode.
	/// </summary>
	/// <param name="locationIndex">Location index.</param>
	private static string MissionScoreKey(int locationIndex) {
		// This is the bare prefix of LevelScoreKey. The two keys never clash because level keys
		// always add ";checkpoint:".
		return "location_score:" + locationIndex;
	}

	/// <summary>
	/// Leveles the star key.
	/// </summary>
	/// <returns>The star key.</returns>
	/// <param name="checkpointData">Checkpoint data.</param>
	private static string LevelStarKey(CheckpointData checkpointData) {
		// These keys are built from the checkpoint's name, so two checkpoints with the same name
		// share stored stars and flags.
		return "stars_in_" + checkpointData.name;
	}

	private static string CheckpointCompleteKey(CheckpointData checkpointData) {
		return "completed_" + checkpointData.name;
	}

	private static string CheckpointCompleteRecentlyKey(CheckpointData checkpointData) {
		return "completed_recently_"+checkpointData.name;
	}

	private static string CheckpointUnlockKey(CheckpointData checkpointData) {
		return "unlocked_" + checkpointData.name;
	}

	private static string LocationBossKilledKey(int locationIndex) {
		return "location_boss_killed:" + locationIndex;
	}

	#endregion
}
