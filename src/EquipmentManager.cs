/*
 * Owns the game's gear catalogs and resolves the equipped weapon, hands and armor from persisted
 * slot keys, equipping a free item when none is stored. It picks the one-off trail weapon drop
 * from a pool of unbought weapons, and applies powerups either from the saved inventory, which
 * spends a unit, or for free, which dispatches activation events. A single instance persists
 * across scenes through Awake. Start checks the configuration and then makes sure a default weapon
 * is equipped. Other scripts reach it through Instance, which must not be read before some Awake
 * has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityHelpers;

public class EquipmentManager : MonoBehaviour
{
	static EquipmentManager instance;
	public static EquipmentManager Instance
	{
		get
		{
			// A missing instance is only logged, so callers still receive null.
			if (EquipmentManager.instance == null)
				TestFlightUnity.PassCheckpointWithLogError("Instance was not created");

			return EquipmentManager.instance;
		}
	}

	public WeaponItem defaultEquippedWeapon;
	public GearItemCollection allAvailableInGameWeapons;
	public GearItemCollection allAvailableInGamePowerups;
	public GearItemCollection shopWeapons;
	public GearItemCollection allAvailableInGameHands;
	public GearItemCollection allAvailableInGameArmors;
	public string weaponSlotName;
	public string handsSlotName;
	public string armorSlotName;

	/// <summary>
	/// Candidate weapon drops. ResetRandomDrop removes the ones already bought, so a drop never
	/// offers owned gear.
	/// </summary>
	public List<DroppedItem> droppedWeaponPrefabs;
	public DroppedItem droppedAmmoClip;

	public bool CanDropWeapon { get; set; }

	public bool PopupArmoryTryPanel { get; set; }

	/// <summary>
	/// Index into droppedWeaponPrefabs of the weapon already dropped. -1 means none has been
	/// chosen, and only then can another weapon drop happen.
	/// </summary>
	private int droppedWeaponItem = -1;
	public WeaponItem DroppedWeapon
	{
		get 
		{
			if(droppedWeaponItem >= 0 && droppedWeaponItem < droppedWeaponPrefabs.Count)
				return droppedWeaponPrefabs[droppedWeaponItem].item as WeaponItem;
			else
				return null;

		}
	}
	/// <summary>
	/// Called from DroppedItemPool.Init. It prunes owned weapons and clears the chosen drop and the
	/// try-panel flag, so one new weapon drop becomes possible again.
	/// </summary>
	public void ResetRandomDrop()
	{
		// The loop walks backwards so that RemoveAt does not shift entries that have not been
		// checked yet.
		for(int i = droppedWeaponPrefabs.Count-1 ; i >= 0 ; i--)
		{
			if(PersistentDataAccessors.ItemIsBought(droppedWeaponPrefabs[i].item))
			{
				droppedWeaponPrefabs.RemoveAt(i);
			}
		}
		
		droppedWeaponItem = -1;
		PopupArmoryTryPanel = false;
	}
	/// <summary>
	/// Exclusive upper bound of the weapon roll. Each missed roll lowers it by one, which raises
	/// the chance of the next roll.
	/// </summary>
	public int weaponRandomMax = 15;

	/// <summary>
	/// The ammo clip is rolled first and takes priority over a weapon. A weapon is tried only when
	/// weapon drops are enabled, none has been chosen since the last reset, and the pool is not
	/// empty. Otherwise originItem is returned unchanged. What is returned is the prefab itself,
	/// not an instance.
	/// </summary>
	public DroppedItem RandomDropTrailWeapon(DroppedItem originItem)
	{
		//drop ammoclip
		if(droppedAmmoClip != null && UnityEngine.Random.Range(0f, 1f) <= (float)Global.Instance.LocalMisc.AmmoClipDropProb)
		{
			return droppedAmmoClip;
		}
		//drop weapon
		if(CanDropWeapon && droppedWeaponItem == -1 && droppedWeaponPrefabs.Count > 0)
		{
			// With 3 candidates and a bound of 15, a roll of 0–2 (3 in 15) picks a weapon. A miss
			// lowers the bound to 14, giving 3 in 14 next time. Once the bound reaches 3, every
			// roll hits.
			int rand = UnityEngine.Random.Range(0, weaponRandomMax);
			
			if(rand >= 0 && rand < droppedWeaponPrefabs.Count)
			{
				droppedWeaponItem = rand;
				// The try panel is flagged here, and DroppedWeapon now resolves to this weapon's
				// item.
				PopupArmoryTryPanel = true;
				return droppedWeaponPrefabs[droppedWeaponItem];
			}
			else
				weaponRandomMax --;
		}
		
		return originItem;
	}
	
	void Awake()
	{
		// A duplicate moves the surviving instance under this object's parent and then destroys
		// itself, so the first instance keeps its state.
		if (EquipmentManager.instance != null)
		{
			EquipmentManager.instance.gameObject.transform.parent = transform.parent;
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			EquipmentManager.instance = this;
		}
	}

	void Start()
	{
		// Checks run first, and only log problems. PrepareDefaults may persist a free weapon
		// before SetDefaultWeapon reads the "weapon" slot.
		InternalChecks ();
		PrepareDefaults ();
		SetDefaultWeapon();
	}

	private void InternalChecks()
	{
		if (allAvailableInGameWeapons == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Any \"All available in game weapons per slot\" set was not defined");
		}
		if (allAvailableInGamePowerups == null || allAvailableInGamePowerups.items.Count <= 0)
		{
			TestFlightUnity.PassCheckpointWithLogError("Collection allAvailableInGamePowerups is empty");
		}
		if (string.IsNullOrEmpty(handsSlotName))
		{
			TestFlightUnity.PassCheckpointWithLogError("Invalid hands slot name.");
		}
		if (string.IsNullOrEmpty(armorSlotName))
		{
			TestFlightUnity.PassCheckpointWithLogError("Invalid armor slot name.");
		}
	}

	private void PrepareDefaults()
	{
		// The collection is built only for its side effect, which may equip a free weapon. The
		// returned container object is then destroyed.
		GearItemCollection weapons = GetEquipedWeapons();
		if (weapons != null)
		{
			Destroy(weapons);
		}
	}
	
	public void SetDefaultWeapon()
	{
		string itemKey = PersistentDataAccessors.GetEquippedItemInSlot("weapon");
		// The default weapon is stored only when the slot is empty and that weapon costs nothing.
		if( string.IsNullOrEmpty( itemKey ) && defaultEquippedWeapon.Price == 0)
		{
			DDebug.Log("equipping default weapon ...");
			PersistentDataAccessors.EquipItemToSlot("weapon", defaultEquippedWeapon.itemKey);
		}
	}
	
	public GearItem GetFirstNotUnlockedWeapon()
	{
		// Returns the first shop weapon that is not consumable and not yet bought, in collection
		// order. Returns null if all are owned.
		foreach(GearItem item in shopWeapons.items)
		{
			if (!item.consumable && !PersistentDataAccessors.ItemIsBought(item))
			{
				return item;
			}
		}

		return null;
	}
	
	public GearItemCollection GetEquipedWeapons()
	{
		// The collection is rebuilt on every call. Each weapon is a clone, so applying upgrades
		// never changes the source assets in allAvailableInGameWeapons.
		GearItemCollection equipedItems = GearItemCollection.CreateInstance<GearItemCollection>();
		List<GearItem> items = equipedItems.items;
		foreach (GearItem availableItem in allAvailableInGameWeapons.items)
		{
			var itemClone = Instantiate(availableItem) as WeaponItem;
			if (itemClone == null)
			{
				TestFlightUnity.PassCheckpointWithLogError("One of items in allAvailableInGameWeapons is not a weapon item");
				continue;
			}
			else
			{
				items.Add(itemClone);
			}
		}
		
		// Fallback used when no clone was made. It equips and clones each free item that is not
		// already listed.
		if (items.Count <= 0)
		{
			DDebug.Log("Any weapon was not equiped. First free from provided list will be selected.");
			
			foreach (GearItem availableItem in allAvailableInGameWeapons.items)
			{
				bool isItemFree = true;
				foreach (WeaponItem equippedItem in items)
				{
					if (availableItem.itemKey == equippedItem.itemKey)
					{
						isItemFree = false;
						break;
					}
				}
				
				if (isItemFree && availableItem.Price <= 0)
				{
					WeaponItem availableItemAsweapon = availableItem as WeaponItem;
					if (availableItemAsweapon == null)
					{
						TestFlightUnity.PassCheckpointWithLogError("One of items in allAvailableInGameWeapons is not a weapon item");
						continue;
					}

					PersistentDataAccessors.EquipItemToSlot(weaponSlotName, availableItem.itemKey);

					var itemClone = Instantiate(availableItemAsweapon) as WeaponItem;
					items.Add(itemClone);
				}
			}
		}
		
		if (items.Count <= 0)
		{
			TestFlightUnity.PassCheckpointWithLogError("Can't find any default weapon!");
		}

		// A saved upgrade level n takes entry n-1 of the matching upgrade array. Level 0 keeps the
		// base value, and a level past the array end is clamped. For example, level 5 with 3
		// damage upgrades logs an error and uses upgradesDamage[2].
		foreach(WeaponItem weapon in items)
		{
			// DAMAGE
			int upgradeIndexDAMAGE = PersistentDataAccessors.IsItemUpgraded(weapon, GameConsts.UPGRADE_NAME_DAMAGE);
			if (upgradeIndexDAMAGE > 0)
			{
				// the property was upgraded, time to appply the values.
				if (upgradeIndexDAMAGE > weapon.upgradesDamage.Length)
				{
					TestFlightUnity.PassCheckpointWithLogError("Invalid upgrade value!");
					upgradeIndexDAMAGE = weapon.upgradesDamage.Length;
				}

				var upgrade = weapon.upgradesDamage[upgradeIndexDAMAGE-1];
				weapon.damage = upgrade.Value;
			}

			// CLIP CAPACITY
			int upgradeIndexCC = PersistentDataAccessors.IsItemUpgraded(weapon, GameConsts.UPGRADE_NAME_CLIP_CAPACITY);
			if (upgradeIndexCC > 0)
			{
				// the property was upgraded, time to appply the values.
				if (upgradeIndexCC > weapon.upgradesClipCapacity.Length)
				{
					TestFlightUnity.PassCheckpointWithLogError("Invalid upgrade value!");
					upgradeIndexCC = weapon.upgradesClipCapacity.Length;
				}

				var upgrade = weapon.upgradesClipCapacity[upgradeIndexCC-1];
				weapon.clipCapacity = (int)upgrade.Value;
			}

			// RELOAD TIME
			int upgradeIndexRT = PersistentDataAccessors.IsItemUpgraded(weapon, GameConsts.UPGRADE_NAME_RELOAD_TIME);
			if (upgradeIndexRT > 0)
			{
				// the property was upgraded, time to appply the values.
				if (upgradeIndexRT > weapon.upgradesReloadTime.Length)
				{
					TestFlightUnity.PassCheckpointWithLogError("Invalid upgrade value!");
					upgradeIndexRT = weapon.upgradesReloadTime.Length;
				}

				var upgrade = weapon.upgradesReloadTime[upgradeIndexRT-1];
				weapon.reloadTime = upgrade.Value;
			}
		}

		return equipedItems;
	}
	
	/// <summary>
	/// Matches the saved hands key against allAvailableInGameHands. If no valid match is found, it
	/// equips and persists the first free HandItem. It can return null, after logging an error.
	/// </summary>
	public HandItem GetEquipedHands()
	{
		HandItem handsItem = null;
		string equippedItemKey = PersistentDataAccessors.GetEquippedItemInSlot(handsSlotName);
		if (!string.IsNullOrEmpty(equippedItemKey))
		{
			foreach (GearItem availableItem in allAvailableInGameHands.items)
			{
				// An entry with the right key but the wrong type is logged, and the search
				// continues.
				if (availableItem.itemKey != equippedItemKey)
				{
					continue;
				}

				if (availableItem as HandItem != null)
				{
					handsItem = availableItem as HandItem;
					break;
				}
				else
				{
					TestFlightUnity.PassCheckpointWithLogError("Invalid item in allAvailableInGameHands - all items must be a ArmorItem objects.");
				}
			}
		}
		
		if (handsItem == null)
		{
			foreach (GearItem availableItem in allAvailableInGameHands.items)
			{
				if (availableItem.Price <= 0)
				{
					if (availableItem as HandItem != null)
					{
						handsItem = availableItem as HandItem;
						PersistentDataAccessors.EquipItemToSlot(handsSlotName, handsItem.itemKey);
						break;
					}
					else
					{
						TestFlightUnity.PassCheckpointWithLogError("Invalid item in allAvailableInGameHands - all items must be a ArmorItem objects.");
					}
				}
			}
		}
		
		if (handsItem == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Can;t find any default hands!");
		}
		
		return handsItem;
	}
	
	/// <summary>
	/// Resolves armor the same way as hands: first the saved key, then the first free ArmorItem,
	/// which is persisted to the armor slot. It returns null if neither is found.
	/// </summary>
	public ArmorItem GetEquipedArmor()
	{
		ArmorItem armorItem = null;
		string equippedItemKey = PersistentDataAccessors.GetEquippedItemInSlot(armorSlotName);
		if (!string.IsNullOrEmpty(equippedItemKey))
		{
			foreach (GearItem availableItem in allAvailableInGameArmors.items)
			{
				if (availableItem.itemKey != equippedItemKey)
				{
					continue;
				}

				if (availableItem as ArmorItem != null)
				{
					armorItem = availableItem as ArmorItem;
					break;
				}
				else
				{
					TestFlightUnity.PassCheckpointWithLogError("Invalid item in allAvailableInGameArmors - all items must be a ArmorItem objects.");
				}
			}
		}
		
		if (armorItem == null)
		{
			foreach (GearItem availableItem in allAvailableInGameArmors.items)
			{
				if (availableItem.Price <= 0)
				{
					if (availableItem as ArmorItem != null)
					{
						armorItem = availableItem as ArmorItem;
						PersistentDataAccessors.EquipItemToSlot(armorSlotName, availableItem.itemKey);
						break;
					}
					else
					{
						TestFlightUnity.PassCheckpointWithLogError("Invalid item in allAvailableInGameArmors - all items must be a ArmorItem objects.");
					}
				}
			}
		}
		
		if (armorItem == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Can't find any default amor!");
		}

		return armorItem;
	}
	
	public int GetInventoryItemCount(GearItem item)
	{
		return PersistentDataAccessors.AmountOfItem(item);
	}
	
	/// <summary>
	/// Uses a powerup from the saved inventory. Only the first matching type is handled. A unit is
	/// spent only when the count is above zero and the effect is actually applied. Items of any
	/// other type do nothing.
	/// </summary>
	public void UseInventoryItem(GearItem item)
	{
		if (item == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Null reference");
			return;
		}

		ScoreManager scoreManager = ScoreManager.Instance;

		/* powerups */
		MedikitItem meditItem = item as MedikitItem;
		if (meditItem != null)
		{
			DDebug.Log("Use Medikit");

			int itemCount = PersistentDataAccessors.AmountOfItem(meditItem);
			if (itemCount > 0)
			{
				var rehabilitationHealth = meditItem.health;
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				PlayerHealth playerHealth = player.GetComponent<PlayerHealth> ();
				// A medikit is spent only when health is below 100, so using one at full health
				// keeps it.
				if (playerHealth.Health < 100)
				{
					PersistentDataAccessors.ConsumeItem(meditItem);
					DDebug.Log("Small Medikit - CONSUMED");
					playerHealth.ReviveHealth(rehabilitationHealth, false);
					if (scoreManager != null)
					{
						scoreManager.UsedPowerupMedikit();
					}
				}
			}
			
			return;
		}
		
		AwesomeAmmoItem awsomeAmmoItem = item as AwesomeAmmoItem;
		if (awsomeAmmoItem != null)
		{
			DDebug.Log("Use Awesome Ammo");

			int itemCount = PersistentDataAccessors.AmountOfItem(awsomeAmmoItem);
			if (itemCount > 0)
			{
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				PlayerWeapon playerWeapon = player.GetComponent<PlayerWeapon> ();

				// The unit is consumed only if ApplyAwesomeAmmo accepts the item, so a refused
				// powerup stays in the inventory.
				if (playerWeapon.ApplyAwesomeAmmo(awsomeAmmoItem))
				{
					PersistentDataAccessors.ConsumeItem(awsomeAmmoItem);
					DDebug.Log("Awesome Ammo - CONSUMED");
					if (scoreManager != null)
					{
						scoreManager.UsedPowerupAswsomeAmmo();
					}
				}
			}
			
			return;
		}
		
		MegaClipItem megaClipItem = item as MegaClipItem;
		if (megaClipItem != null)
		{
			DDebug.Log("Use Mega Clip");

			int itemCount = PersistentDataAccessors.AmountOfItem(megaClipItem);
			if (itemCount > 0)
			{
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				PlayerWeapon playerWeapon = player.GetComponent<PlayerWeapon> ();

				if (playerWeapon.ApplyMegaClip(megaClipItem))
				{
					PersistentDataAccessors.ConsumeItem(megaClipItem);
					DDebug.Log("Mega Clip - CONSUMED");
					if (scoreManager != null)
					{
						scoreManager.UsedPowerupMegaClip();
					}
				}
			}

			return;
		}

		DieHardItem dieHardItem = item as DieHardItem;
		if (dieHardItem != null)
		{
			DDebug.Log("Use Die Hard Powerup");
			
			int itemCount = PersistentDataAccessors.AmountOfItem(dieHardItem);
			if (itemCount > 0)
			{
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

				if (playerHealth.ApplyDieHard(dieHardItem))
				{
					PersistentDataAccessors.ConsumeItem(dieHardItem);
					DDebug.Log("Die Hard - CONSUMED");
					if (scoreManager != null)
					{
						scoreManager.UsedPowerupDieHard();
					}
				}
			}
			
			return;
		}
		
		BulletTimeItem bulletTimeItem = item as BulletTimeItem;
		if (bulletTimeItem != null)
		{
			DDebug.Log("Use Bullet Time Powerup");

			int itemCount = PersistentDataAccessors.AmountOfItem(bulletTimeItem);
			if (itemCount > 0)
			{
				// Bullet time is applied through the PlayerManager singleton rather than through a
				// component on the player object.
				var playerManager = MonoSingleton<PlayerManager>.instance;

				if (playerManager.ApplyBulletTime(bulletTimeItem))
				{
					PersistentDataAccessors.ConsumeItem(bulletTimeItem);
					DDebug.Log("Bullet Time - CONSUMED");
					if (scoreManager != null)
					{
						scoreManager.UsedPowerupSlowMotion();
					}
				}
			}
			
			return;
		}
		
		HeadStartItem headStartItem = item as HeadStartItem;
		if (headStartItem != null)
		{
			int itemCount = PersistentDataAccessors.AmountOfItem(headStartItem);
			if (itemCount > 0)
			{
				// A head start is consumed before it is applied, with no acceptance check.
				PersistentDataAccessors.ConsumeItem(headStartItem);
				var mm = MonoSingleton<ModuleManager>.instance;
				mm.ApplyHeadStart(headStartItem);
			}
				
			return;
		}
	}
	
	/// <summary>
	/// Applies a powerup without checking or spending the inventory. After a successful apply, most
	/// types dispatch an activation event. Head start, mystery box and medikit send no event.
	/// </summary>
	public void UseFreeItem(GearItem item)
	{
		if (item == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Null reference");
			return;
		}

		ScoreManager scoreManager = ScoreManager.Instance;

		/* powerups */
		MedikitItem meditItem = item as MedikitItem;
		if (meditItem != null)
		{
			var rehabilitationHealth = meditItem.Health;
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			PlayerHealth playerHealth = player.GetComponent<PlayerHealth> ();
			if (playerHealth.Health < 100)
			{
				DDebug.Log("Small Medikit - CONSUMED FREE");
				playerHealth.ReviveHealth(rehabilitationHealth, false);
				if (scoreManager != null)
				{
					scoreManager.UsedPowerupMedikit();
				}
			}
			
			return;
		}
		
		AwesomeAmmoItem awsomeAmmoItem = item as AwesomeAmmoItem;
		if (awsomeAmmoItem != null)
		{
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			PlayerWeapon playerWeapon = player.GetComponent<PlayerWeapon> ();
			
			if (playerWeapon.ApplyAwesomeAmmo(awsomeAmmoItem))
			{
				DDebug.Log("Awesome Ammo - CONSUMED FREE");
				if (scoreManager != null)
				{
					scoreManager.UsedPowerupAswsomeAmmo();
				}
				// The event is dispatched only when the weapon accepted the powerup.
				Evt.Dispatch("activate_doubleDamage");
			}
			
			return;
		}
		
		MegaClipItem megaClipItem = item as MegaClipItem;
		if (megaClipItem != null)
		{
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			PlayerWeapon playerWeapon = player.GetComponent<PlayerWeapon> ();

			if (playerWeapon.ApplyMegaClip(megaClipItem))
			{
				DDebug.Log("Mega Clip - CONSUMED FREE");
				if (scoreManager != null)
				{
					scoreManager.UsedPowerupMegaClip();
				}
				Evt.Dispatch("activate_unlimitedAmmo");
			}
			
			return;
		}
		
		DieHardItem dieHardItem = item as DieHardItem;
		if (dieHardItem != null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

			if (playerHealth.ApplyDieHard(dieHardItem))
			{
				DDebug.Log("Die Hard - CONSUMED FREE");
				if (scoreManager != null)
				{
					scoreManager.UsedPowerupDieHard();
				}
				Evt.Dispatch("activate_immortality");
			}
			
			return;
		}
		
		BulletTimeItem bulletTimeItem = item as BulletTimeItem;
		if (bulletTimeItem != null)
		{
			var playerManager = MonoSingleton<PlayerManager>.instance;
			if (playerManager.ApplyBulletTime(bulletTimeItem))
			{
				DDebug.Log("Bullet Time - CONSUMED FREE");
				if (scoreManager != null)
				{
					scoreManager.UsedPowerupSlowMotion();
				}
				Evt.Dispatch("activate_bulletTime");
			}
			
			return;
		}
		
		ScoreBooster scoreBooster = item as ScoreBooster;
		if (scoreBooster != null)
		{
			var sm = ScoreManager.Instance;
			if (sm.ApplyScoreBooster(scoreBooster))
			{
				DDebug.Log("Score Booster - CONSUMED FREE");
				if (sm != null)
				{
					scoreManager.UsedPowerupScoreBooster();
				}
				// The score booster reports itself through the generic activateBonus event,
				// passing the item as its payload.
				Evt<GearItem>.Dispatch("activateBonus", item);
			}

			return;
		}
		
		HeadStartItem headStartItem = item as HeadStartItem;
		if (headStartItem != null)
		{
			var mm = MonoSingleton<ModuleManager>.instance;
			mm.ApplyHeadStart (headStartItem);

			return;
		}

		CoinVacuumItem coinVacuumItem = item as CoinVacuumItem;
		if (coinVacuumItem != null)
		{
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			CoinVacuumSettings coinVacuumScripts = player.GetComponent<CoinVacuumSettings>();
			coinVacuumScripts.EnableVacuum(coinVacuumItem);
			Evt.Dispatch("activate_coinMagnet");

			return;
		}

		MysteryBoxItem mysteryBoxItem = item as MysteryBoxItem;
		if (mysteryBoxItem != null)
		{
			// A mystery box is not applied; one unit is added to the inventory for free instead.
			PersistentDataAccessors.AddItemFree(mysteryBoxItem, 1);

			return;
		}
	}
	
	public T GetPowerupItem<T>() where T : GearItem
	{
		// Uses the first powerup assignable to T, so a subclass of T also matches. On a miss it
		// logs and returns null, which the Use methods then reject.
		foreach (GearItem availableItem in allAvailableInGamePowerups.items)
		{
			if (availableItem as T != null)
			{
				return availableItem as T;
			}
		}
		
		TestFlightUnity.PassCheckpointWithLogError("Ordered powerup doesn't exist");
		return null;
	}
	
	private GearItem GetPowerupItem(string className)
	{
		foreach (GearItem availableItem in allAvailableInGamePowerups.items)
		{
			// Matches the exact runtime type name only, so the base class name of a subclassed
			// powerup does not match.
			if (availableItem.GetType().Name == className)
			{
				return availableItem;
			}
		}
		
		TestFlightUnity.PassCheckpointWithLogError("Ordered powerup doesn't exist");
		return null;
	}
	
	public WeaponItem GetWeaponItem(string itemKey)
	{
		foreach (GearItem availableItem in allAvailableInGameWeapons.items)
		{
			if (availableItem as WeaponItem != null && availableItem.itemKey == itemKey)
			{
				return availableItem as WeaponItem;
			}
		}
		 
		return null;
	}

	public void ActivatePowerup<T>() where T : GearItem
	{
		// Looks up the powerup and applies it for free, without touching the inventory.
		UseFreeItem(GetPowerupItem<T>());
	}
	
	public void ActivatePowerup(string className)
	{
		UseFreeItem(GetPowerupItem(className));
	}

	public void ActivateConsumablePowerup<T>() where T : GearItem
	{
		// Same lookup as ActivatePowerup, but the powerup is spent from the saved inventory.
		UseInventoryItem(GetPowerupItem<T>());
	}
	
	public void ActivateConsumablePowerup(string className)
	{
		UseInventoryItem(GetPowerupItem(className));
	}

	public GearItemCollection afterRevivePowerups;
	public GearItemCollection beforeTutorialPowerups;
	public GearItemCollection afterTutorialPowerups;
	
	public void ActivateRevivePowerups()
	{
		// Applies each after-revive powerup for free, in collection order. No extra activateBonus
		// event is sent.
		foreach (var powerup in afterRevivePowerups.items)
		{
			UseFreeItem(powerup);
		}
	}
	public void ActivateBeforeTutorialPowerups()
	{
		// Beyond what UseFreeItem dispatches, every powerup in the list also raises activateBonus
		// with itself as the payload.
		foreach (var powerup in beforeTutorialPowerups.items)
		{
			UseFreeItem(powerup);
			Evt<GearItem>.Dispatch("activateBonus", powerup);
		}
	}
	public void ActivateAfterTutorialPowerups()
	{
		foreach (var powerup in afterTutorialPowerups.items)
		{
			UseFreeItem(powerup);
			Evt<GearItem>.Dispatch("activateBonus", powerup);
		}
	}
}
