/*
 * Builds in code the object trees and component wiring that the shop, skin and mystery box screens
 * expect, so tests can drive those screens without scenes. Child and Label are the building
 * blocks: each object goes under the one given, so Find and Text can reach it by slash path and
 * Click can fire a button's handler. Shop and SkinPanel keep their root inactive while they wire
 * it, then activate it and run one engine frame. Prefab registers objects with Resources at the
 * paths the screens load. The popup from PurchasePopup comes back inactive, ready to pass to Shop
 * and SkinPanel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GunTests;

/// <summary>The shop, skin and mystery box screens, wired as their scenes and prefabs would be.</summary>
static class GearScreens
{
	/// <summary>
	/// The parent setter keeps world position through the stub's SetParent; for the untransformed
	/// objects built here, the local values stay at their defaults too.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The object carries both a UILabel and a UIText, and the UIText is returned because Text
	/// reads that component.
	/// </summary>
	public static UIText Label(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UILabel>();
		return go.AddComponent<UIText>();
	}

	/// <summary>A button with its currency icon and price label, as the shop's buttons have.</summary>
	public static GameObject Button(GameObject parent, string name)
	{
		GameObject button = Child(parent, name);
		CurrencyIcon icon = Child(button, "icon").AddComponent<CurrencyIcon>();
		icon.iconSoft = Child(icon.gameObject, "coin");
		icon.iconHard = Child(icon.gameObject, "eagle");
		Label(button, "label");
		return button;
	}

	/// <summary>
	/// Transform.Find gives null for a path that matches no child, and reading gameObject on null
	/// throws NullReferenceException, so a wrong path fails the test at this call.
	/// </summary>
	public static GameObject Find(GameObject parent, string path)
	{
		return parent.transform.Find(path).gameObject;
	}

	public static string Text(GameObject parent, string path)
	{
		return Find(parent, path).GetComponent<UIText>().text;
	}

	/// <summary>
	/// Calls the handler directly instead of simulating a click, so the screen must already have
	/// put a UIButtonDelegate with its handler on this button.
	/// </summary>
	public static void Click(GameObject button)
	{
		button.GetComponent<UIButtonDelegate>().onClickHandler();
	}

	/// <summary>A shop graphic prefab in the asset folder, at the path the screens load it from.</summary>
	public static GameObject Prefab(string path)
	{
		GameObject prefab = new GameObject(path);
		prefab.AddComponent<UISprite>();
		Resources.Register(path, prefab);
		return prefab;
	}

	/// <summary>
	/// currencyIcons is an empty array rather than null, and the popup is deactivated after wiring,
	/// so it starts hidden.
	/// </summary>
	public static PurchasePopup PurchasePopup()
	{
		PurchasePopup popup = new GameObject("Popup - Purchase").AddComponent<PurchasePopup>();
		popup.buyButton = Child(popup.gameObject, "buy");
		popup.exitButton = Child(popup.gameObject, "exit");
		popup.currencyIcons = new CurrencyIcon[0];
		popup.titleNotEnoughCoins = Child(popup.gameObject, "coins");
		popup.titleNotEnoughEagles = Child(popup.gameObject, "eagles");
		popup.labelNeededCurrency = Label(popup.gameObject, "needed");
		popup.gameObject.SetActive(false);
		return popup;
	}

	/// <summary>One shop category page over a collection, with the stat panels its pages fill in.</summary>
	public static GearCategory Shop(GearItemCollection collection, PurchasePopup popup)
	{
		// The page stays inactive until every field and child is in place, so none of its code
		// runs against half-finished wiring.
		GameObject go = new GameObject("Weapons");
		go.SetActive(false);
		SwitchNavigator navigator = go.AddComponent<SwitchNavigator>();
		navigator.navigatePoints = Child(go, "points");
		// Five empty points under navigatePoints, named as the scene names them.
		foreach (string point in new[] { "pointCenter", "pointLeftBorder", "pointRightBorder", "pointLeftHidden", "pointRightHidden" })
			Child(navigator.navigatePoints, point);
		GearCategory shop = go.AddComponent<GearCategory>();
		shop.collection = collection;
		shop.purchasePopup = popup;
		shop.itemSlot = Child(go, "itemSlot");
		Child(shop.itemSlot, "nameTag");
		Child(shop.itemSlot, "panel 2 items");
		shop.unlockedStats = Child(go, "unlockedStats");
		Button(shop.unlockedStats, "unlockButton");
		Button(shop.unlockedStats, "upgradeStatButton");
		Label(shop.unlockedStats, "upgradeLevelLabel");
		Child(shop.unlockedStats, "equipButton");
		Child(shop.unlockedStats, "equipped");
		shop.lockedStats = Child(go, "lockedStats");
		Button(shop.lockedStats, "unlockButton");
		Label(shop.lockedStats, "description");
		shop.consumableStats = Child(go, "consumableStats");
		Button(shop.consumableStats, "buyButton");
		Label(shop.consumableStats, "description");
		shop.consumableObject = Child(go, "consumableObject");
		Label(shop.consumableObject, "consumableCounter");
		// One nametag prefab per item is registered at pathToNametags plus the item's
		// gameObjectName before activation, so it is already there when the page starts.
		foreach (GearItem item in collection.items)
			Prefab(GearCategory.pathToNametags + item.gameObjectName);
		// A static flag, set before activation; it stays set for any later use of GearCategory in
		// the same run.
		GearCategory.dontReroll = true;
		go.SetActive(true);
		// One frame runs with the page active before it is handed back.
		EngineLoop.Frame();
		return shop;
	}

	/// <summary>The skin page over a shop category: its slots, navigator points, unlock button and stat labels.</summary>
	public static SkinPanel SkinPanel(GearCategory shop, PurchasePopup popup, int slots)
	{
		GameObject go = new GameObject("Skins");
		go.SetActive(false);
		SwitchNavigatorFree navigator = go.AddComponent<SwitchNavigatorFree>();
		navigator.navigatePointsInOrder = new Transform[slots];
		// slots must be at least 1: with 0, navigatePointsInOrder[slots - 1] indexes -1 and throws
		// IndexOutOfRangeException. With 3, points point0 to point2 are made, and point2 also
		// serves as offScreenTransform1.
		for (int i = 0; i < slots; i++)
			navigator.navigatePointsInOrder[i] = Child(go, "point" + i).transform;
		navigator.offScreenTransform1 = navigator.navigatePointsInOrder[slots - 1];
		go.AddComponent<UIPanel>();
		Child(go, "skins");
		SkinPanel panel = go.AddComponent<SkinPanel>();
		panel.gearPanel = shop;
		panel.purchasePopup = popup;
		panel.unlockButton = Button(go, "unlockButton");
		panel.weaponPanel = Child(go, "weapon");
		panel.labelComponents = Label(go, "components");
		panel.labelFireRate = Label(go, "fireRate");
		panel.labelStatName = Label(go, "statName");
		go.SetActive(true);
		EngineLoop.Frame();
		return panel;
	}

	/// <summary>A skin slot prefab in the asset folder, with its padlock and name label.</summary>
	public static void SkinSlotPrefab(WeaponSkin skin)
	{
		// global:: is needed because inside this class SkinPanel names the method above, which
		// hides the type of the same name.
		GameObject prefab = Prefab(global::SkinPanel.pathToSkins + skin.shopItemPrefabName);
		SkinSlot slot = prefab.AddComponent<SkinSlot>();
		slot.go_lock = Child(prefab, "lock");
		slot.label = Label(prefab, "name");
	}

	/// <summary>The mystery box screen with its box content prefab (box, model, lid bone) and its labels.</summary>
	public static MysteryBoxScreen MysteryBoxScreen(MysteryBoxItem box)
	{
		// The content tree is content/object/model/Bone002, and it is handed to the screen
		// directly as contentPrefab, not registered with Resources.
		GameObject content = new GameObject("content");
		GameObject model = Child(Child(content, "object"), "model");
		Child(model, "Bone002");
		GameObject go = new GameObject("MysteryBoxScreen");
		go.SetActive(false);
		Child(go, "rays").AddComponent<UIWidget>();
		Child(go, "background");
		Label(go, "you got");
		GameObject tapToOpen = Child(go, "tap to open");
		tapToOpen.AddComponent<UIWidget>();
		Child(tapToOpen, "label - outline").AddComponent<UIWidget>();
		MysteryBoxScreen screen = go.AddComponent<MysteryBoxScreen>();
		screen.contentPrefab = content;
		screen.mysteryBox = box;
		// Unlike Shop and SkinPanel, no frame is run here, so the caller decides when the screen
		// first updates.
		go.SetActive(true);
		return screen;
	}
}
