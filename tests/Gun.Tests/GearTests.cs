/*
 * Runs the gear economy the way a scene would. Items are built as in-memory assets, and an
 * EquipmentManager plus any store, tutorial and popup objects are placed in the scene. The tests
 * then click the shop's generated buttons, or call PersistentDataAccessors directly. Coins live in
 * UserPreferences and ownership, amounts, upgrades and skins in the persistent accessors, so
 * several tests call Restart before checking them. That shows the values were stored. After a
 * restart, the tutorial and manager are built again before anything reads them.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>Shop, inventory, upgrades, store purchases, mystery box and drops, wired as a scene would.</summary>
public class GearTests : EngineTest
{
	/// <summary>
	/// Builds a gear asset whose key and display name are both the given key; soft false prices it
	/// in hard currency, as the mystery box test uses.
	/// </summary>
	static T Item<T>(string key, int price, bool soft = true) where T : GearItem
	{
		T item = ScriptableObject.CreateInstance<T>();
		item.itemKey = key;
		item.gearName = key;
		item.price = price;
		item.currencyTypeIsSoft = soft;
		return item;
	}

	/// <summary>
	/// One upgrade level: theValue is the stat the level sets outright, not an increment, as damage
	/// 10 becoming 15 after the first level shows.
	/// </summary>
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

	/// <summary>
	/// Uses one collection both as every in-game weapon and as the shop list, with a free pistol as
	/// the default weapon and the given items as powerups. droppedWeaponPrefabs starts empty; the
	/// trail-weapon test adds its drop to it.
	/// </summary>
	static EquipmentManager Manager(GearItemCollection weapons, params GearItem[] powerups)
	{
		EquipmentManager manager = new GameObject("EquipmentManager").AddComponent<EquipmentManager>();
		manager.allAvailableInGameWeapons = weapons;
		manager.shopWeapons = weapons;
		manager.defaultEquippedWeapon = Item<WeaponItem>("pistol", 0);
		manager.handsSlotName = "hands";
		manager.armorSlotName = "armor";
		manager.allAvailableInGamePowerups = Collection(powerups);
		manager.droppedWeaponPrefabs = new List<DroppedItem>();
		return manager;
	}

	/// <summary>
	/// Marks the tutorial passed in the obscured prefs and adds a TutorialManager; the shop and
	/// upgrade tests call it first, and again after each Restart.
	/// </summary>
	static void TutorialPassed()
	{
		ObscuredPrefs.SetInt("tutorialPassed", 1);
		new GameObject("Tutorial").AddComponent<TutorialManager>();
	}

	static PMPurchaseController Store(params PMProductInfo[] products)
	{
		PMPurchaseController store = new GameObject("Store").AddComponent<PMPurchaseController>();
		store.Products = new List<PMProductInfo>(products);
		return store;
	}

	/// <summary>
	/// Sets gameObjectName from the key and registers the one-weapon collection with a new manager;
	/// only the collection is returned, for GearScreens.Shop.
	/// </summary>
	static GearItemCollection WeaponShop(WeaponItem weapon)
	{
		weapon.gameObjectName = weapon.itemKey;
		GearItemCollection weapons = Collection(weapon);
		Manager(weapons);
		return weapons;
	}

	[Fact]
	public void BuyWeapon_InShop_PaysCoinsOwnedAndEquipped()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("ak-47", 500);
		UserPreferences.SoftCurrency = 800;
		GearCategory shop = GearScreens.Shop(WeaponShop(weapon), GearScreens.PurchasePopup());
		// Before buying, the unlock button's label shows the weapon's price.
		Assert.Equal("500", GearScreens.Text(shop.unlockedStats, "unlockButton/label"));

		GearScreens.Click(GearScreens.Find(shop.unlockedStats, "unlockButton"));

		// The checks follow a restart, so they read stored values: 800 coins less the 500 price
		// leaves 300, and the weapon is owned and in the weapon slot.
		Restart();
		TutorialPassed();
		Assert.Equal(300f, UserPreferences.SoftCurrency);
		Assert.True(PersistentDataAccessors.ItemIsBought(weapon));
		Assert.Equal("ak-47", PersistentDataAccessors.GetEquippedItemInSlot("weapon"));
		// A fresh manager over the same weapon finds it by key.
		Assert.Same(weapon, Manager(Collection(weapon)).GetWeaponItem("ak-47"));
	}

	[Fact]
	public void BuyWeapon_TooFewCoins_RefusedAndNotEnoughPopupOpens()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("m16", 500);
		UserPreferences.SoftCurrency = 100;
		Store(new PMProductInfo { productID = "coins", productType = PMProductType.SoftCurrency, value = 1000 });
		PurchasePopup popup = GearScreens.PurchasePopup();
		GearCategory shop = GearScreens.Shop(WeaponShop(weapon), popup);

		GearScreens.Click(GearScreens.Find(shop.unlockedStats, "unlockButton"));

		// With 100 coins against a price of 500, nothing is spent or owned, and the popup opens on
		// its not-enough-coins title naming the 500 needed.
		Assert.Equal(100f, UserPreferences.SoftCurrency);
		Assert.False(PersistentDataAccessors.ItemIsBought(weapon));
		Assert.True(popup.gameObject.activeSelf);
		Assert.True(popup.titleNotEnoughCoins.activeSelf);
		Assert.Equal("500", popup.labelNeededCurrency.text);
	}

	[Fact]
	public void BuyAndEquipSkin_InSkinPanel()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("p90", 0);
		WeaponSkin plain = ScriptableObject.CreateInstance<WeaponSkin>();
		plain.uniqueKey = "p90_plain";
		plain.shopItemPrefabName = "p90_plain";
		WeaponSkin gold = ScriptableObject.CreateInstance<WeaponSkin>();
		gold.uniqueKey = "p90_gold";
		gold.shopItemPrefabName = "p90_gold";
		gold.shopItemSpriteName = "p90 gold";
		gold.price = 200;
		gold.partsRequired = 5;
		gold.damage = 3;
		weapon.availableSkins = new[] { plain, gold };
		GearScreens.SkinSlotPrefab(plain);
		GearScreens.SkinSlotPrefab(gold);
		// 250 coins cover the 200 gold skin and leave 50.
		UserPreferences.SoftCurrency = 250;
		GearCategory shop = GearScreens.Shop(WeaponShop(weapon), null);
		SkinPanel panel = GearScreens.SkinPanel(shop, null, 2);
		// Before any purchase, the plain skin, first in availableSkins, is the equipped one.
		Assert.Equal("p90_plain", PersistentDataAccessors.GetEquippedSkin("p90"));

		// A swipe up moves the panel to the gold skin, and ten frames let the move finish before
		// its labels are read.
		panel.SwipeUpDetected();
		EngineLoop.Frames(10);
		Assert.True(panel.unlockButton.activeSelf);
		Assert.Equal("200", GearScreens.Text(panel.unlockButton, "label"));
		// The gold skin's damage of 3 appears on the fire-rate label with a plus sign.
		Assert.Equal("+3", panel.labelFireRate.text);
		GearScreens.Click(panel.unlockButton);

		Assert.Equal(50f, UserPreferences.SoftCurrency);
		Assert.False(PersistentDataAccessors.IsSkinLocked("p90_gold"));
		Assert.Equal("p90_gold", PersistentDataAccessors.GetEquippedSkin("p90"));
		// Once bought, the component count reads full at the 5 parts the skin requires, and the
		// shop graphic takes the skin's sprite name.
		Assert.Equal("5/5", panel.labelComponents.text);
		Assert.Equal("p90 gold", shop.CurrentItemGraphic.GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void UpgradeWeapon_DamageClipReload_AppliedToEquippedCopies()
	{
		TutorialPassed();
		WeaponItem weapon = Item<WeaponItem>("p90", 0);
		weapon.damage = 10f;
		weapon.clipCapacity = 30;
		weapon.reloadTime = 2f;
		// Each entry sets the stat outright: 15 for the first damage level and 20 for the second;
		// only the first of each list is bought.
		weapon.upgradesDamage = new[] { Upgrade(100, 15f), Upgrade(200, 20f) };
		weapon.upgradesClipCapacity = new[] { Upgrade(100, 40f) };
		weapon.upgradesReloadTime = new[] { Upgrade(100, 1.5f) };
		// Three 100-coin levels leave 700 of the 1000.
		UserPreferences.SoftCurrency = 1000;

		Assert.True(PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_DAMAGE, weapon.upgradesDamage[0]));
		Assert.True(PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_CLIP_CAPACITY, weapon.upgradesClipCapacity[0]));
		Assert.True(PersistentDataAccessors.UpgradeItem(weapon, GameConsts.UPGRADE_NAME_RELOAD_TIME, weapon.upgradesReloadTime[0]));

		Restart();
		TutorialPassed();
		// After a restart, the manager's equipped copy carries the bought levels (damage 15, clip
		// 40, reload 1.5). The asset's own Damage stays at its base 10, so the levels are applied
		// to the copies and not written into the asset.
		WeaponItem equipped = (WeaponItem)Manager(Collection(weapon)).GetEquipedWeapons().items[0];
		Assert.Equal(700, UserPreferences.SoftCurrency);
		Assert.Equal(15f, equipped.Damage);
		Assert.Equal(40, equipped.ClipCapacity);
		Assert.Equal(1.5f, equipped.ReloadTime);
		Assert.Equal(10f, weapon.Damage);
	}

	[Fact]
	public void UpgradeInShop_StopsAtTheLastLevel()
	{
		TutorialPassed();
		DieHardItem dieHard = Item<DieHardItem>("die_hard", 0);
		dieHard.gameObjectName = "die_hard";
		dieHard.duration = 3f;
		// The first duration level is free and gives 5; the shop offers the second at 100.
		dieHard.upgradesDuration = new[] { Upgrade(0, 5f), Upgrade(100, 8f) };
		PersistentDataAccessors.BuyItem(dieHard);
		Manager(Collection());
		// 150 coins buy the 100 level and leave 50; with no level after it, the upgrade button
		// hides.
		UserPreferences.SoftCurrency = 150;
		GearCategory shop = GearScreens.Shop(Collection(dieHard), null);
		GameObject upgradeButton = GearScreens.Find(shop.unlockedStats, "upgradeStatButton");
		Assert.Equal("100", GearScreens.Text(upgradeButton, "label"));

		GearScreens.Click(upgradeButton);

		Assert.Equal(50f, UserPreferences.SoftCurrency);
		Assert.Equal(8f, dieHard.Duration);
		Assert.Equal("DURATION: 8 SECONDS", GearScreens.Text(shop.unlockedStats, "upgradeLevelLabel"));
		Assert.False(upgradeButton.activeSelf);
	}

	[Fact]
	public void Consumable_BoughtInShopAndUsed_CountKeptInPrefs()
	{
		HeadStartItem headStart = Item<HeadStartItem>("head_start", 50);
		headStart.gameObjectName = "head_start";
		headStart.consumable = true;
		Manager(Collection());
		// 120 coins buy two at 50 each and leave 20, so the third click is refused and the counter
		// reads #2.
		UserPreferences.SoftCurrency = 120;
		GearCategory shop = GearScreens.Shop(Collection(headStart), null);
		GameObject buyButton = GearScreens.Find(shop.consumableStats, "buyButton");

		GearScreens.Click(buyButton);
		GearScreens.Click(buyButton);
		GearScreens.Click(buyButton);
		Assert.Equal("#2", GearScreens.Text(shop.consumableObject, "consumableCounter"));

		// After the restart, the count of 2 is read back, and using one brings it to 1.
		Restart();
		Assert.Equal(20f, UserPreferences.SoftCurrency);
		Assert.Equal(2, PersistentDataAccessors.AmountOfItem(headStart));
		Assert.True(PersistentDataAccessors.ConsumeItem(headStart));
		Assert.Equal(1, PersistentDataAccessors.AmountOfItem(headStart));
	}

	[Fact]
	public void Consumable_AtZero_CannotBeUsed()
	{
		ScoreBooster booster = Item<ScoreBooster>("score_booster", 30);
		booster.consumable = true;
		// freeConsumable gives one use with nothing bought; after it is used the count is 0, and
		// the next ConsumeItem returns false without going below zero.
		booster.freeConsumable = 1;

		Assert.Equal(1, PersistentDataAccessors.AmountOfItem(booster));
		Assert.True(PersistentDataAccessors.ConsumeItem(booster));
		Assert.False(PersistentDataAccessors.ConsumeItem(booster));
		Assert.Equal(0, PersistentDataAccessors.AmountOfItem(booster));
	}

	[Fact]
	public void BuyCoins_ThroughPurchaseButton_BillingAnswersUnpaid()
	{
		// Start(0) lets the system pick a free port, read back through Port. NetWriter is pointed
		// at that port and cleared in finally, so other tests do not reach a stopped server.
		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		NetWriter.ServerAddress = "localhost:" + server.Port;
		try
		{
			PMProductInfo coins = new PMProductInfo
			{
				productID = "coins_1000", name = "coins_1000", productType = PMProductType.SoftCurrency,
				costCurrencyType = CostCurrencyType.RealMoney, displayPrice = 6f, value = 1000
			};
			Store(coins);
			PurchaseButton button = new GameObject("buy").AddComponent<PurchaseButton>();
			button.productInfo = coins;
			PMProductInfo failed = null;
			// The fail callback records which product failed; the success callback would add
			// coins, so coins staying at 0 shows it never ran.
			button.onPurchaseFail = info => failed = info;
			button.onPurchaseSuccess = info => UserPreferences.SoftCurrency += info.value;

			button.OnClick();
			// Two frames let the request and the server's answer go round.
			EngineLoop.Frames(2);

			Assert.Same(coins, failed);
			Assert.Equal(0f, UserPreferences.SoftCurrency);
			Assert.Equal(0f, UserPreferences.AccumRechargeNum);
			// The button asked the server's currency multiplier first; the unpaid order was reported.
			Assert.Equal(server.Config.CurrentBuyCurrencyMulti, (float)Global.Instance.LocalMisc.CurBuyCurrencyMulti);
			// The server logged exactly one recharge, and it is marked as not succeeded.
			Assert.False(Assert.Single(server.Recharges).Succeed);
		}
		finally
		{
			NetWriter.ServerAddress = null;
			server.Stop();
		}
	}

	[Fact]
	public void BuyBenefits_ProgressNoticeClosesOnTheUnpaidAnswer()
	{
		Store(new PMProductInfo { productID = "benefits", name = "benefits", displayPrice = 6f });
		BenefitsPanel panel = new GameObject("Benefits").AddComponent<BenefitsPanel>();
		panel.ProductID = "benefits";
		panel.exitButton = new GameObject("exit");
		panel.buyButton = new GameObject("buy");
		panel.operationInProgressNotification = new GameObject("notice");
		// The notice starts hidden, so its showing is the click's doing.
		panel.operationInProgressNotification.SetActive(false);
		EngineLoop.Frame();

		GearScreens.Click(panel.buyButton);
		Assert.True(panel.operationInProgressNotification.activeSelf);
		// The next frame brings the unpaid answer, which hides the notice again.
		EngineLoop.Frame();
		Assert.False(panel.operationInProgressNotification.activeSelf);
	}

	[Fact]
	public void MysteryBox_BoughtInShop_OpenedOnItsScreen_RewardDrawnAddedAndShown()
	{
		CoinItem coins = Item<CoinItem>("coin", 1);
		MedikitItem medikit = Item<MedikitItem>("medikit", 10);
		MysteryBoxItem box = Item<MysteryBoxItem>("mystery_box", 30, false);
		box.gameObjectName = "mystery_box";
		box.consumable = true;
		// The medikit reward has probability 0 and the coins 100, so the draw lands on the 250
		// coins and no medikit is added.
		box.rewards = new[]
		{
			new MysteryBoxItem.Reward { item = medikit, amount = 1, probability = 0f },
			new MysteryBoxItem.Reward { item = coins, amount = 250, probability = 100f }
		};
		Manager(Collection(), box);
		// A ScoreManager with a coin booster is placed in the scene for the reward step.
		new GameObject("ScoreManager").AddComponent<ScoreManager>().coinBoosterItem = Item<CoinBooster>("coin_booster", 10);
		// The box is priced in hard currency, so 40 less its price of 30 leaves 10.
		UserPreferences.HardCurrency = 40;
		MysteryBoxScreen screen = GearScreens.MysteryBoxScreen(box);
		GearCategory shop = GearScreens.Shop(Collection(box), null);

		GearScreens.Click(GearScreens.Find(shop.consumableStats, "buyButton"));
		// Sixty frames pass before the open event, which takes the box count back to 0 and puts
		// the 250 in the screen's "you got" label.
		EngineLoop.Frames(60);
		Evt.Dispatch("openMysteryBox");

		Assert.Equal(10f, UserPreferences.HardCurrency);
		Assert.Equal(0, PersistentDataAccessors.AmountOfItem(box));
		Assert.Equal(250f, UserPreferences.SoftCurrency);
		Assert.Equal(0, PersistentDataAccessors.AmountOfItem(medikit));
		Assert.Contains("250", GearScreens.Text(screen.gameObject, "you got"));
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

		// Activating the bonus adds one box to the inventory and disables the drop's collider.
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
		// With weaponRandomMax 1 and CanDropWeapon true, the first call returns the weapon drop,
		// sets DroppedWeapon and raises the armory try popup. The second call returns the coin it
		// was given, so one trial weapon drops per session.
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

		// Lookup is by exact class: ClipItem returns the clip and not the mega clip listed before
		// it, and a type absent from the list gives null.
		Assert.Same(clip, manager.GetPowerupItem<ClipItem>());
		Assert.Same(megaClip, manager.GetPowerupItem<MegaClipItem>());
		Assert.Null(manager.GetPowerupItem<DieHardItem>());
	}
}
