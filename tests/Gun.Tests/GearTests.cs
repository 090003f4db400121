using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>Shop, inventory, upgrades, store purchases, mystery box and drops, wired as a scene would.</summary>
public class GearTests : EngineTest
{
	static T Item<T>(string key, int price, bool soft = true) where T : GearItem
	{
		T item = ScriptableObject.CreateInstance<T>();
		item.itemKey = key;
		item.gearName = key;
		item.price = price;
		item.currencyTypeIsSoft = soft;
		return item;
	}

	static GearItemUpgrade Upgrade(int price, float value)
	{
		return new GearItemUpgrade { price = price, theValue = value };
	}

	static GearItemCollection Collection(params GearItem[] items)
	{
		GearItemCollection collection = ScriptableObject.CreateInstance<GearItemCollection>();
		collection.items.AddRange(items);
		return collection;
	}

	static EquipmentManager Manager(GearItemCollection weapons, params GearItem[] powerups)
	{
		EquipmentManager manager = new GameObject("EquipmentManager").AddComponent<EquipmentManager>();
		manager.allAvailableInGameWeapons = weapons;
		manager.allAvailableInGamePowerups = Collection(powerups);
		manager.droppedWeaponPrefabs = new List<DroppedItem>();
		return manager;
	}

	static void TutorialPassed()
	{
		ObscuredPrefs.SetInt("tutorialPassed", 1);
		new GameObject("Tutorial").AddComponent<TutorialManager>();
	}

	static UIText Label(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<UILabel>();
		return go.AddComponent<UIText>();
	}

	static PMPurchaseController Store(params PMProductInfo[] products)
	{
		PMPurchaseController store = new GameObject("Store").AddComponent<PMPurchaseController>();
		store.Products = new List<PMProductInfo>(products);
		return store;
	}

	[Fact]
	public void BuyWeapon_PaysCoins_OwnedAndEquipped()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("ak-47", 500);
		UserPreferences.SoftCurrency = 800;

		Assert.True(PersistentDataAccessors.BuyItem(weapon));
		PersistentDataAccessors.EquipItemToSlot("weapon", weapon.itemKey);

		Restart();
		TutorialPassed();
		Assert.Equal(300, UserPreferences.SoftCurrency);
		Assert.True(PersistentDataAccessors.ItemIsBought(weapon));
		Assert.Equal("ak-47", PersistentDataAccessors.GetEquippedItemInSlot("weapon"));
		Assert.Same(weapon, Manager(Collection(weapon)).GetWeaponItem("ak-47"));
	}

	[Fact]
	public void BuyWeapon_TooFewCoins_RefusedAndNotEnoughPopupOpens()
	{
		WeaponItem weapon = Item<WeaponItem>("m16", 500);
		UserPreferences.SoftCurrency = 100;
		Store(new PMProductInfo { productID = "coins", productType = PMProductType.SoftCurrency, value = 1000 });
		PurchasePopup popup = new GameObject("Popup - Purchase").AddComponent<PurchasePopup>();
		popup.buyButton = new GameObject("buy");
		popup.exitButton = new GameObject("exit");
		popup.currencyIcons = new CurrencyIcon[0];
		popup.titleNotEnoughCoins = new GameObject("coins");
		popup.titleNotEnoughEagles = new GameObject("eagles");
		popup.labelNeededCurrency = Label("needed", popup.transform);
		popup.gameObject.SetActive(false);

		Assert.False(PersistentDataAccessors.BuyItem(weapon));
		popup.PushPanel(weapon, null);

		Assert.Equal(100, UserPreferences.SoftCurrency);
		Assert.False(PersistentDataAccessors.ItemIsBought(weapon));
		Assert.True(popup.gameObject.activeSelf);
		Assert.True(popup.titleNotEnoughCoins.activeSelf);
		Assert.Equal("500", popup.labelNeededCurrency.text);
	}

	[Fact]
	public void UpgradeWeapon_DamageClipReload_AppliedToEquippedCopies()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("p90", 0);
		weapon.damage = 10f;
		weapon.clipCapacity = 30;
		weapon.reloadTime = 2f;
		weapon.upgradesDamage = new[] { Upgrade(100, 15f), Upgrade(200, 20f) };
		weapon.upgradesClipCapacity = new[] { Upgrade(100, 40f) };
		weapon.upgradesReloadTime = new[] { Upgrade(100, 1.5f) };
		UserPreferences.SoftCurrency = 1000;

		Assert.True(PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_DAMAGE, weapon.upgradesDamage[0]));
		Assert.True(PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_CLIP_CAPACITY, weapon.upgradesClipCapacity[0]));
		Assert.True(PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_RELOAD_TIME, weapon.upgradesReloadTime[0]));

		Restart();
		TutorialPassed();
		WeaponItem equipped = (WeaponItem)Manager(Collection(weapon)).GetEquipedWeapons().items[0];
		Assert.Equal(700, UserPreferences.SoftCurrency);
		Assert.Equal(15f, equipped.Damage);
		Assert.Equal(40, equipped.ClipCapacity);
		Assert.Equal(1.5f, equipped.ReloadTime);
		Assert.Equal(10f, weapon.Damage);
	}

	[Fact]
	public void Upgrade_PastLastLevel_KeepsLastValue()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("p90", 0);
		weapon.upgradesDamage = new[] { Upgrade(0, 15f), Upgrade(0, 20f) };
		DieHardItem dieHard = Item<DieHardItem>("die_hard", 10);
		dieHard.upgradesDuration = new[] { Upgrade(0, 5f), Upgrade(0, 8f) };

		for (int i = 0; i < 3; i++)
		{
			PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_DAMAGE, weapon.upgradesDamage[1]);
			PersistentDataAccessors.UpgradeItem(dieHard, GameConsts.UPGRADE_NAME_DURATION, dieHard.upgradesDuration[1]);
		}

		WeaponItem equipped = (WeaponItem)Manager(Collection(weapon)).GetEquipedWeapons().items[0];
		Assert.Equal(20f, equipped.Damage);
		Assert.Equal(8f, dieHard.Duration);
	}

	[Fact]
	public void Consumable_BoughtAndUsed_CountKeptInPrefs()
	{
		HeadStartItem headStart = Item<HeadStartItem>("head_start", 50);
		headStart.consumable = true;
		UserPreferences.SoftCurrency = 120;

		Assert.True(PersistentDataAccessors.BuyItem(headStart));
		Assert.True(PersistentDataAccessors.BuyItem(headStart));
		Assert.False(PersistentDataAccessors.BuyItem(headStart));

		Restart();
		Assert.Equal(20, UserPreferences.SoftCurrency);
		Assert.Equal(2, PersistentDataAccessors.AmountOfItem(headStart));
		Assert.True(PersistentDataAccessors.ConsumeItem(headStart));
		Assert.Equal(1, PersistentDataAccessors.AmountOfItem(headStart));
	}

	[Fact]
	public void Consumable_AtZero_CannotBeUsed()
	{
		ScoreBooster booster = Item<ScoreBooster>("score_booster", 30);
		booster.consumable = true;
		booster.freeConsumable = 1;

		Assert.Equal(1, PersistentDataAccessors.AmountOfItem(booster));
		Assert.True(PersistentDataAccessors.ConsumeItem(booster));
		Assert.False(PersistentDataAccessors.ConsumeItem(booster));
		Assert.Equal(0, PersistentDataAccessors.AmountOfItem(booster));
	}

	[Fact]
	public void BuyCoinPack_ThroughPurchaseButton_EndsUnpaid()
	{
		PMProductInfo pack = new PMProductInfo
		{
			productID = "coin_pack", name = "coin_pack", productType = PMProductType.Pack,
			costCurrencyType = CostCurrencyType.RealMoney, displayPrice = 6f, goodbags_addSoft = 1000
		};
		Store(pack);
		PurchaseButton button = new GameObject("buy").AddComponent<PurchaseButton>();
		button.productInfo = pack;
		PMProductInfo failed = null;
		button.onPurchaseFail = info => failed = info;
		button.onPurchaseSuccess = info => UserPreferences.SoftCurrency += info.goodbags_addSoft;

		button.OnClick();

		Assert.Same(pack, failed);
		Assert.Equal(0, UserPreferences.SoftCurrency);
		Assert.Equal(0f, UserPreferences.AccumRechargeNum);
	}

	[Fact]
	public void MysteryBox_BoughtOpened_RewardDrawnAddedAndShown()
	{
		CoinItem coins = Item<CoinItem>("coin", 1);
		MedikitItem medikit = Item<MedikitItem>("medikit", 10);
		MysteryBoxItem box = Item<MysteryBoxItem>("mystery_box", 30, false);
		box.consumable = true;
		box.rewards = new[]
		{
			new MysteryBoxItem.Reward { item = medikit, amount = 1, probability = 0f },
			new MysteryBoxItem.Reward { item = coins, amount = 250, probability = 100f }
		};
		UserPreferences.HardCurrency = 40;
		RewardPopup popup = new GameObject("Popup - Reward").AddComponent<RewardPopup>();
		popup.okButton = new GameObject("ok");
		popup.exitButton = new GameObject("exit");
		popup.currencyIcons = new CurrencyIcon[0];
		popup.labelNeededCurency = Label("amount", popup.transform);
		popup.rewardTextLabel = Label("text", popup.transform).gameObject;
		popup.rewardTitleLabel = Label("title", popup.transform).gameObject;

		Assert.True(PersistentDataAccessors.BuyItem(box));
		Assert.True(PersistentDataAccessors.ConsumeItem(box));
		int amount;
		GearItem reward = box.RandomObject(out amount);
		PersistentDataAccessors.AddItemFree(reward, amount);
		popup.Show("mystery box", reward.ToString(), amount);

		Assert.Equal(10, UserPreferences.HardCurrency);
		Assert.Same(coins, reward);
		Assert.Equal(250, UserPreferences.SoftCurrency);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("250", popup.labelNeededCurency.text);
		Assert.Equal("coin", popup.rewardTextLabel.GetComponent<UIText>().text);
	}

	[Fact]
	public void MysteryBox_DrawsByProbabilities()
	{
		MysteryBoxItem box = Item<MysteryBoxItem>("mystery_box", 30);
		GearItem never = Item<CoinItem>("coin", 1);
		GearItem always = Item<EagleItem>("eagle", 1);
		box.rewards = new[]
		{
			new MysteryBoxItem.Reward { item = never, amount = 5, probability = 0f },
			new MysteryBoxItem.Reward { item = always, amount = 2, probability = 3f }
		};

		for (int i = 0; i < 100; i++)
		{
			int amount;
			Assert.Same(always, box.RandomObject(out amount));
			Assert.Equal(2, amount);
		}
	}

	[Fact]
	public void DroppedMysteryBox_PickedUpIntoInventory()
	{
		MysteryBoxItem box = Item<MysteryBoxItem>("mystery_box", 30);
		Manager(Collection(), box);
		new GameObject("ScoreManager").AddComponent<ScoreManager>();
		DroppedItem drop = new GameObject("drop").AddComponent<DroppedItem>();
		drop.itemType = DroppableItemEnum.mystery_box;
		drop.item = box;
		BoxCollider collider = drop.gameObject.AddComponent<BoxCollider>();

		drop.ActivateBonus();

		Assert.Equal(1, PersistentDataAccessors.AmountOfItem(box));
		Assert.False(collider.enabled);
	}

	[Fact]
	public void RandomDropTrailWeapon_DropsOneTrialWeaponPerSession()
	{
		WeaponItem weapon = Item<WeaponItem>("ak-47", 500);
		EquipmentManager manager = Manager(Collection(weapon));
		DroppedItem weaponDrop = new GameObject("ak").AddComponent<DroppedItem>();
		weaponDrop.item = weapon;
		weaponDrop.itemType = DroppableItemEnum.AK_47;
		DroppedItem coin = new GameObject("coin").AddComponent<DroppedItem>();
		manager.droppedWeaponPrefabs.Add(weaponDrop);
		manager.weaponRandomMax = 1;
		manager.CanDropWeapon = true;

		Assert.Same(weaponDrop, manager.RandomDropTrailWeapon(coin));
		Assert.Same(weapon, manager.DroppedWeapon);
		Assert.True(manager.PopupArmoryTryPanel);
		Assert.Same(coin, manager.RandomDropTrailWeapon(coin));
	}

	[Fact]
	public void GetPowerupItem_MatchesTheExactClass()
	{
		MegaClipItem megaClip = Item<MegaClipItem>("mega_clip", 10);
		ClipItem clip = Item<ClipItem>("clip", 10);
		EquipmentManager manager = Manager(Collection(), megaClip, clip);

		Assert.Same(clip, manager.GetPowerupItem<ClipItem>());
		Assert.Same(megaClip, manager.GetPowerupItem<MegaClipItem>());
		Assert.Null(manager.GetPowerupItem<DieHardItem>());
	}
}
