/*
 * Decides whether a red badge object should be shown, by checking whether the player's stored soft
 * and hard currency can pay for a locked weapon or for the next upgrade step of a powerup. Update
 * polls both balances from ObscuredPrefs each frame, and RefreshRedPoint re-runs the category
 * checks when either balance changes. The checks cache the balances in nowMoney and nowEagle, and
 * CheckWeapons reads those fields without refreshing them, so it relies on an earlier read. The
 * checks also record 1-based positions of the first affordable item, which CheckGotoItem and
 * GetFirstNotUnlockedWeapon pass to callers, while other members answer the same affordability
 * question for a category's current item.
 */
using UnityEngine;
using System.Collections.Generic;

public class RedPoint_Main : MonoBehaviour {
	public GearCategory Boosts = null;
	public GearCategory Weapons = null;
	public GearCategory Powerups = null;

	/// <summary>
	/// Balances from the last ObscuredPrefs read. IsMoneyChange and the Check methods that re-read
	/// prefs write them, and CheckWeapons and the price comparisons read them.
	/// </summary>
	private int nowMoney=0;
	private int nowEagle=0;
	public GameObject RedPoint = null;
	private static RedPoint_Main _instance;
	/// <summary>
	/// Balances seen at the previous change check. Both start at 0, so if the first poll also finds
	/// 0 and 0 it reports no change and no refresh runs.
	/// </summary>
	private int thisMoney;
	private int thisEagle;
	/// <summary>
	/// Last current item seen by IsCurPage. This one field is shared by every category passed to
	/// that method.
	/// </summary>
	private GearItem curPage;
	/// <summary>
	/// Searches the scene on every call and returns what it finds, falling back to the cached
	/// _instance only when the search finds nothing.
	/// </summary>
	public static RedPoint_Main Get()
	{
		if (_instance == null)
		{		
			_instance = FindObjectOfType<RedPoint_Main>();
		}
		return FindObjectOfType<RedPoint_Main>() ?? _instance;
	}
	// Use this for initialization
	void Start () {
		// Replaces any instance that an earlier Get call cached with this component.
		_instance = this;
	}
	void Enable(){
		RefreshRedPoint ();
	}
	// Update is called once per frame
	void Update () {
		// Polls every frame, but re-runs the category checks only when a balance changed since the
		// last poll.
		if (IsMoneyChange ()) {
			RefreshRedPoint();
		}
	}
	private void RefreshRedPoint(){
		// The || operators stop at the first true check, so when a weapon is affordable
		// CheckPowerups does not run and firstProwerIndex keeps its earlier value.
		RedPoint.SetActive (CheckWeapons()||CheckBoosts()||CheckPowerups());
	}
	/// <summary>
	/// Reads both balances and compares them with the previous poll. If either differs, it stores
	/// them as the new baseline and returns true. Example: previous 100/5 and now 120/5 returns
	/// true and the baseline becomes 120/5; the next call at 120/5 returns false.
	/// </summary>
	public bool IsMoneyChange(){
		nowMoney = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("softCurrencyKey");
		nowEagle = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("hardCurrencyKey");
		if (nowMoney != thisMoney || nowEagle != thisEagle) {
			thisMoney = nowMoney;
			thisEagle = nowEagle;
			return true;
				}else{
					return false;
				}
	} 
	/// <summary>
	/// Returns true and remembers the item when the category's current item differs from the one
	/// seen last time; otherwise returns false.
	/// </summary>
	public bool IsCurPage(GearCategory GcObj){
		if (curPage != GcObj.CurrentItem ()) {
			curPage = GcObj.CurrentItem();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Runs the matching category's check again and returns the 1-based position it recorded.
	/// Returns -1 when that check fails or when target matches none of the three categories.
	/// </summary>
	public int CheckGotoItem(GearCategory target){
		if (target == Weapons){
			if(CheckWeapons()){
				return firstWeaponIndex;
			}
		}else if (target == Boosts) {
			if(CheckBoosts()){
				return firstBoostsIndex;
			}
		}else if (target == Powerups){
			if(CheckPowerups()){
				return firstProwerIndex;
			}
		}
		return -1;
	}
	private static Dictionary<string , int > rh;
	/// <summary>
	/// 1-based position of the first affordable locked weapon, set by CheckWeapons, or -1 when none
	/// is found.
	/// </summary>
	public int firstWeaponIndex=-1;
	/// <summary>
	/// Returns true at the first WeaponItem whose stored key value is 0 and whose price fits the
	/// balance for its currency type. It compares against the cached nowMoney and nowEagle instead
	/// of reading prefs.
	/// </summary>
	public bool CheckWeapons(){
		int curWeaponIndex=0;
		firstWeaponIndex=-1;
		foreach(GearItem gearitem in Weapons.collection.items)
		{
			// The count rises before the type check, so items that are not WeaponItem still take a
			// position. Example: with items [X, weaponA, weaponB] and only weaponB affordable, the
			// recorded index is 3.
			curWeaponIndex++;
			WeaponItem weapon = gearitem as WeaponItem;
			if (weapon == null)
				continue;
			int itemSign= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(weapon.itemKey);
			// Only items whose stored value under their key is 0 are considered; any other value
			// skips the item.
			if(itemSign==0)
			{
				//check if this weapon can be unlcoked
				if((!weapon.CurrencyTypeIsSoft && weapon.Price <=nowEagle )||(weapon.CurrencyTypeIsSoft && weapon.Price<=nowMoney))
				{
					// Records the first hit of this pass; the index is reset to -1 at the start
					// of each call.
					if(firstWeaponIndex==-1)
					{
						firstWeaponIndex = curWeaponIndex;
					}
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns null when no locked weapon is affordable now, because a firstWeaponIndex of -1
	/// matches no 1-based position.
	/// </summary>
	public GearItem GetFirstNotUnlockedWeapon(){
		// Called for its side effect of resetting and refilling firstWeaponIndex.
		CheckWeapons ();
		int tempIndex = 0;
		foreach(GearItem item in Weapons.collection.items)
		{
			// Counts from 1 to match the positions that CheckWeapons records.
			tempIndex++;
			if(tempIndex == firstWeaponIndex){
				return item;
			}
		}
		return null;
	}

	private static Dictionary<string , int > ri;
	public int firstBoostsIndex=-1;
	public bool CheckBoosts(){
		return false;
	}
	/// <summary>
	/// CheckPowerups sets this to 1–6 depending on item type. It is written only while it is still
	/// -1 and nothing in this class resets it, so it keeps the first value set.
	/// </summary>
	public int firstProwerIndex=-1;
	/// <summary>
	/// Reads both balances, then returns true at the first powerup whose next upgrade step is
	/// affordable in its currency type.
	/// </summary>
	public bool CheckPowerups(){
		nowMoney = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("softCurrencyKey");
		nowEagle = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("hardCurrencyKey");

		foreach (GearItem gearitem in Powerups.collection.Items){
			// Branches on the runtime class name, so a subclass of one of these types matches no
			// case and is skipped.
			string typeStr= gearitem.GetType().Name;
			GearItemUpgrade[] upgradesClipCapacity=null;
			int amountOfItemUpgrade=0;
			switch(typeStr){
			case "WeaponItem":
				// For this type the array is set but no affordability check runs, so these items
				// never make the method return true.
				upgradesClipCapacity = (gearitem as WeaponItem).upgradesClipCapacity; 
				break;
			case "AwesomeAmmoItem":
				upgradesClipCapacity = (gearitem as AwesomeAmmoItem).upgradesDuration; 
				// The stored value plus one is used as the index of the next upgrade step, so
				// element 0 is never priced here. Example: a stored 0 checks element 1. With a
				// 3-element array and a stored 2, the index is 3, which equals Length, so the item
				// counts as fully upgraded.
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else{
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
						if(firstProwerIndex == -1){
							// Records position 1 for this type; the later cases record 2 to 6 in
							// the same way.
							firstProwerIndex = 1;
						}
						return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 1;
						}
						return true;
					}
				}
				break;
			case "BulletTimeItem":
				upgradesClipCapacity = (gearitem as BulletTimeItem).upgradesDuration; 
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else {
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 2;
						}
						return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 2;
						}
						return true;
					}
				}
				break;
			case "DieHardItem":
				upgradesClipCapacity = (gearitem as DieHardItem).upgradesDuration; 
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else {
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 3;
						}
						return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 3;
						}
						return true;
					}
				}
				break;
			case "CoinVacuumItem":
				upgradesClipCapacity = (gearitem as CoinVacuumItem).upgradesDuration; 
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else {
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 4;
						}
						return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 4;
						}
						return true;
					}
				}
				break;
			case "MegaClipItem":
				upgradesClipCapacity = (gearitem as MegaClipItem).upgradesDuration; 
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else {
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 5;
						}
						return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 5;
						}
						return true;
					}
				}
				break;
			case "KevlarItem":
				// Uses the health upgrade table and its upgrade name instead of the duration ones.
				upgradesClipCapacity = (gearitem as KevlarItem).upgradesHealth; 
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_HEALTH); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else {
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 6;
						}
						return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
						if(firstProwerIndex == -1){
							firstProwerIndex = 6;
						}
						return true;
					}
				}
				break;
			case "ClipItem":
				upgradesClipCapacity = (gearitem as ClipItem).upgradeDuration; 
				amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
				amountOfItemUpgrade++; 
				if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
				{} 
				else {
					// For this type a hit returns true without recording firstProwerIndex.
					if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
					{
					return true;
					}
					if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
					{
					return true;
					}
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when the category's current item is in its collection and its price fits the
	/// balance for its currency type. Returns false when there is no current item.
	/// </summary>
	public bool CheckCurItem(GearCategory gearCategory)
	{
		nowMoney = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("softCurrencyKey");
		nowEagle = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("hardCurrencyKey");
		GearItem currentWeapon=gearCategory.CurrentItem();
		if(currentWeapon == null) 
			return false;
		foreach (GearItem item in gearCategory.collection.items) 
		{
			if (item != currentWeapon) continue;
			// A ClipItem the player already holds 5 or more of is skipped, so it never counts as
			// affordable here.
			if(currentWeapon.GetType().Name =="ClipItem"
			   &&PersistentDataAccessors.AmountOfItem(currentWeapon) >= 5){continue;}
			if (currentWeapon.CurrencyTypeIsSoft 
			    && currentWeapon.Price <= nowMoney) 
			{
				return true;
			}
			if (! currentWeapon.CurrencyTypeIsSoft 
			    && currentWeapon.Price <= nowEagle) 
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Checks whether the current weapon's next clip-capacity upgrade is affordable, using the same
	/// next-step indexing as CheckPowerups. A fully upgraded weapon returns false.
	/// </summary>
	public bool CheckCurWeaponCanBeLevelUp()
	{
		GearCategory gearCategory = Weapons;
		nowMoney = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("softCurrencyKey");
		nowEagle = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("hardCurrencyKey");
		GearItem currentWeapon=gearCategory.CurrentItem();
		foreach (GearItem item in gearCategory.collection.items) 
		{
			if (item != currentWeapon) continue;
			WeaponItem w=currentWeapon as WeaponItem;
			// The cast has no null check, so the current item must be a WeaponItem.
			GearItemUpgrade[] upgradesClipCapacity = (item as WeaponItem).upgradesClipCapacity; 
						int amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (item, GameConsts.UPGRADE_NAME_CLIP_CAPACITY); 
						amountOfItemUpgrade++; 
						if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
						{
							continue; 
						}					 
						
						if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						    &&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
						{
							return true;
						}
						if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
						     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
						{
							return true;
						}
		}
		return false;
	}
	/// <summary>
	/// Uses the same per-type upgrade lookup as CheckPowerups, limited to the Powerups category's
	/// current item and without recording any index. A WeaponItem matches no case here and yields
	/// false.
	/// </summary>
	public bool CheckCurPowerupsCanBeLevelUp()
	{
		GearCategory gearCategory = Powerups;
		nowMoney = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("softCurrencyKey");
		nowEagle = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("hardCurrencyKey");
		GearItem currentWeapon=gearCategory.CurrentItem();
		foreach (GearItem gearitem in Powerups.collection.Items){

			if (gearitem != currentWeapon) continue;
		string typeStr= gearitem.GetType().Name;
		GearItemUpgrade[] upgradesClipCapacity=null;
		int amountOfItemUpgrade=0;
		switch(typeStr){
		case "AwesomeAmmoItem":
			upgradesClipCapacity = (gearitem as AwesomeAmmoItem).upgradesDuration; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else{
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{
					return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		case "BulletTimeItem":
			upgradesClipCapacity = (gearitem as BulletTimeItem).upgradesDuration; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else {
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		case "DieHardItem":
			upgradesClipCapacity = (gearitem as DieHardItem).upgradesDuration; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else {
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{
					return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		case "CoinVacuumItem":
			upgradesClipCapacity = (gearitem as CoinVacuumItem).upgradesDuration; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else {
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{
					return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		case "MegaClipItem":
			upgradesClipCapacity = (gearitem as MegaClipItem).upgradesDuration; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else {
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{
					return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		case "KevlarItem":
			upgradesClipCapacity = (gearitem as KevlarItem).upgradesHealth; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_HEALTH); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else {
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{
					return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		case "ClipItem":
			upgradesClipCapacity = (gearitem as ClipItem).upgradeDuration; 
			amountOfItemUpgrade = PersistentDataAccessors.IsItemUpgraded (gearitem, GameConsts.UPGRADE_NAME_DURATION); 
			amountOfItemUpgrade++; 
			if (amountOfItemUpgrade == upgradesClipCapacity.Length) 
			{} 
			else {
				if (upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
					&&upgradesClipCapacity [amountOfItemUpgrade].Price <= nowMoney) 
				{
					return true;
				}
				if (! upgradesClipCapacity [amountOfItemUpgrade].CurrencyTypeIsSoft 
				     && upgradesClipCapacity [amountOfItemUpgrade].Price <= nowEagle) 
				{
					return true;
				}
			}
			break;
		}
		}
		return false;
	
	}
}
