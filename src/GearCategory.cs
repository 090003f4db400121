/*
 * Drives a swipeable shop carousel of gear items. Start loads each item's graphic and optional
 * title tag from Resources into the SwitchNavigator. Whenever the navigator lands on an item,
 * UpdateCurrentItem shows one stats panel (consumable, locked, unlocked or unlocked single) and
 * rebinds its labels and button handlers for that item. Buying, upgrading and equipping go through
 * PersistentDataAccessors, falling back to a PurchasePopup when the direct call fails, and each
 * success re-runs UpdateCurrentItem so the panels show the new state. Swipe and touch callbacks
 * move the navigator, and swipeIsAllowed blocks swipes briefly after enabling.
 */
using System.IO;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class GearCategory : MonoBehaviour
{
	/// <summary>
	/// Forward-slash separator, so the built path has the form Resources.Load expects on every
	/// platform.
	/// </summary>
	public static char sep = Path.AltDirectorySeparatorChar;
	/// <summary>
	/// Resources folder prefix shared by both item graphics and title tags; Start appends
	/// gameObjectName or titleObjectName to it.
	/// </summary>
	public static string pathToNametags = 
		"Prefabs" + sep +
		"GUI" + sep +
		"items" + sep;

	public GameObject itemSlot;
	public GameObject lockedStats;
	public GameObject unlockedStats;
	public GameObject unlockedStatsSingle;
	public GameObject consumableStats;
	public GameObject consumableObject;
	public GameObject comingSoon;
	public GameObject newItem;
	public GameObject oneKeyFull;
	public GameObject unlockByInvitingFriendsButton;
	public GameObject hideWhenUnlockByInviteEnabled;
	public GameObject operationInProgressNotification;
	public OneKeyFullPanel oneKeyFullPanel;
	
	public GearItemCollection collection;

	public GameObject CurrentItemGraphic
	{
		get
		{
			return navigator.CurrentItemGraphic;
		}
	}
	
	public GameObject buyComplete;
	public AudioClip itemBoughtSound;
	public AudioClip swipeSound;
	/// <summary>
	/// When set to an item key, the next Update steps the carousel toward that item and then clears
	/// it back to null, so each request is handled once.
	/// </summary>
	[HideInInspector]public string requestItem;

	public PurchasePopup purchasePopup;

	/// <summary>
	/// Taken from the same GameObject in Start; every index into items and itemsNameTags uses
	/// navigator.currentItem, so all three lists must stay in the same order.
	/// </summary>
	SwitchNavigator navigator;

	List<GearItem> items;
	/// <summary>
	/// Parallel to items: entry i is the title tag for items[i], or null when no title prefab was
	/// found.
	/// </summary>
	List<GameObject> itemsNameTags;
	GameObject currentNameTag;
	bool swipeIsAllowed;
	/// <summary>
	/// Pending delayed call that re-enables swiping; kept so OnDisable can abort it.
	/// </summary>
	Sequence scheduledAllowed;

	/// <summary>
	/// Static, so it outlives this component: once set true, neither Start nor ReturnToRightMost
	/// repeats the initial scroll toward the equipped weapon.
	/// </summary>
	static bool reRolled = false;
	/// <summary>
	/// Set from outside to skip the initial scroll on the next Start only; Start resets it to false
	/// and marks reRolled.
	/// </summary>
	public static bool dontReroll = false;

	/// <summary>
	/// Looked up lazily inside unlockedStats on first use and cached after that.
	/// </summary>
	GameObject equipButton;
	GameObject equipped;

	public GameObject leftArrow;
	public GameObject rightArrow;

	void Start()
	{
		// Init and both callbacks are set before any graphics are added, so every switch, animated
		// or immediate, refreshes the panels for the new item.
		navigator = GetComponent<SwitchNavigator>();
		navigator.Init();
		navigator.onSwitchEnd = () =>
		{
			UpdateCurrentItem();
		};
		navigator.onSwitchImmediatelly = () =>
		{
			UpdateCurrentItem();
		};

		// Without a collection nothing is built and isStarted stays false, so OnEnable will not
		// try to refresh an empty carousel.
		if (collection == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("collection is null");
			return;
		}

		items = collection.items;
		// Capacity matches the item count because each loop pass adds exactly one graphic and one
		// name-tag entry.
		navigator.itemsGraphics = new List<GameObject>(items.Count);
		itemsNameTags = new List<GameObject>(items.Count);

		// The nameTag child acts only as a placement template: each loaded title tag copies its
		// local position and parent.
		var nameTagPrefab = itemSlot.FindGameObjectWithNameInChilds("nameTag");
		var nameTagLocalPos = nameTagPrefab.transform.localPosition;

		var panel2Items = itemSlot.FindGameObjectWithNameInChilds("panel 2 items");
		int nIndex = 0;
		foreach (var item in items)
		{
			// Loading fails loudly if the prefab is missing, because Instantiate and GetComponent
			// on the next lines assume it exists.
			var gearGraphicsPrefab = Resources.Load(pathToNametags + item.gameObjectName , typeof(GameObject)) as GameObject;
			GameObject gearGraphicsObj = Instantiate(gearGraphicsPrefab) as GameObject;

			var gearWidget = gearGraphicsObj.GetComponent<UIWidget>();
			gearWidget.depth = 5;
			// Scale is saved before reparenting and restored after, because changing the parent
			// this way keeps world scale and would otherwise change the local scale.
			var gearGraLocalScale = gearGraphicsObj.transform.localScale;
			gearGraphicsObj.transform.parent = panel2Items.transform;
            gearGraphicsObj.transform.localScale = gearGraLocalScale;		
		
            // A weapon with an equipped skin shows that skin's shop sprite instead of the prefab
            // default; the first skin whose key matches wins.
            string skinKey = PersistentDataAccessors.GetEquippedSkin(item.itemKey);
            if (item is WeaponItem && false == string.IsNullOrEmpty(skinKey))
            {
                foreach (var skin in (item as WeaponItem).availableSkins)
                {                    
                    if (skin.uniqueKey == skinKey )
                    {
                        var skinSpriteName = skin.shopItemSpriteName;
                        if( false == string.IsNullOrEmpty(skinSpriteName))
                        {
                            var sprite = gearGraphicsObj.GetComponent<UISprite>();
                            if (sprite != null)
                            {
                                sprite.spriteName = skinSpriteName;
                            }
                        }
                        
                        break;
                    }
                }
            }

			var nameTagPrefabGraphic = Resources.Load(pathToNametags + item.titleObjectName , typeof(GameObject)) as GameObject;
			// A missing title prefab is allowed: a null placeholder keeps itemsNameTags aligned by
			// index with items.
			var nameTagGameObj = nameTagPrefabGraphic ? Instantiate(nameTagPrefabGraphic) as GameObject : null;
			if (nameTagGameObj)
			{
				var nameTagWidget = nameTagGameObj.GetComponent<UIWidget>();
				nameTagWidget.depth = 10;
				var nameTagLocalScale = nameTagWidget.transform.localScale;
				nameTagWidget.transform.parent = nameTagPrefab.transform.parent;
				nameTagWidget.transform.localPosition = nameTagLocalPos;
				nameTagWidget.transform.localScale = nameTagLocalScale;
				itemsNameTags.Add(nameTagGameObj);
				// Tags start hidden; UpdateCurrentItem activates and fades in only the current
				// one.
				nameTagGameObj.SetActive(false);
			}
			else
			{
				itemsNameTags.Add(null);
			}

			navigator.itemsGraphics.Add(gearGraphicsObj);

			nIndex++;
		}

		// Runs only after every graphic has been added, so the layout covers the full list.
		navigator.StretchItems();

		// Marks the lists as built so OnEnable may refresh from now on.
		isStarted = true;

		swipeIsAllowed = true;

		UpdateCurrentItem();
		// dontReroll is consumed here: it sets reRolled so the block below is skipped, then clears
		// itself for the next Start.
		if( dontReroll )
		{
			dontReroll = false;
			reRolled = true;
		}
		
		if( false == reRolled )
		{
			// Jumps left by the item count before the delayed scroll to the right below.
			navigator.SwitchToLeft(items.Count, true, false);
			// Waits 0.17 s before choosing the target, then scrolls right by moveCount pages with
			// the extra 2.0 argument.
			Delayed.Call(0.17f, () =>
			{
				swipeIsAllowed = true;
			
				if (false == reRolled)
				{
					int firstNotUnlockedItemIdx = 0;
					int idx = 0;

	                // If RedPoint_Main reports weapons, the target index is firstWeaponIndex - 1;
	                // otherwise it is the first WeaponItem equipped in the weapon slot, defaulting
	                // to 0.
	                if (RedPoint_Main.Get().CheckWeapons())
	                {
	                	firstNotUnlockedItemIdx = RedPoint_Main.Get().firstWeaponIndex - 1;
	                }
	                else
	                {
						foreach (var item in items)
						{
							if( PersistentDataAccessors.ItemIsEquippedInSlot("weapon", item.itemKey) &&
								item.GetType().Name == "WeaponItem")
							{
								firstNotUnlockedItemIdx = idx;
								break;
							}
							idx++;
						}
					}				
					
					// Pages to move right from the far-left position. Example: 10 items with the
					// equipped weapon at index 3 gives 10 - 1 - 3 = 6; a target at the last index
					// gives 0, and nothing moves.
					int moveCount = items.Count - 1 - firstNotUnlockedItemIdx;

					if( moveCount > 0 )
					{
						DDebug.Log("switch with pages: " + moveCount);
						navigator.SwitchToRight(moveCount, false, true, 2.0f);
					}

					reRolled = true;
				}

			}, gameObject);
		}

		// -1 never equals a real index, so the next refreshLRArrow call is sure to update the
		// arrows.
		_oldSelect = -1;

	}

	/// <summary>
	/// In Unity, OnEnable runs before Start on first activation, so isStarted skips the refresh
	/// until the lists exist; on later enables, swiping stays blocked for 0.3 s.
	/// </summary>
	void OnEnable()
	{
		if (isStarted)
		{
			swipeIsAllowed = false;
			scheduledAllowed = Delayed.Call(0.3f, () =>
			{
				swipeIsAllowed = true;
				scheduledAllowed = null;
			}, gameObject);

			UpdateCurrentItem();
		}
	}

	/// <summary>
	/// Aborting the pending call keeps it from turning swiping back on while the component is
	/// disabled.
	/// </summary>
	void OnDisable()
	{
		swipeIsAllowed = false;
		if (scheduledAllowed != null)
		{
			scheduledAllowed.Abort();
			scheduledAllowed = null;
		}
	}

	/// <summary>
	/// Page counter kept apart from navigator.currentItem; swipes and requested jumps change it,
	/// and Update uses it to compute how far to move.
	/// </summary>
	private int currentPage;
	
	/// <summary>
	/// Handles any pending requestItem, then refreshes the side arrows on every frame.
	/// </summary>
	void Update()
	{
		if (requestItem != null)
		{
			int j = 0;
			foreach (var item in collection.Items)
			{
				if (item.itemKey == requestItem)
				{
					// diff is the distance from the tracked page to the item's index in
					// collection.Items. The loop takes one single-page switch per step and runs
					// exactly |diff| times; currentPage changes only on steps the navigator
					// accepts.
					int diff = j - currentPage;
					int direction = diff < 0 ? -1 : 1;
					while (diff != 0)
					{
						bool ok = direction > 0 ? navigator.SwitchToLeft(1, true, true) : navigator.SwitchToRight(1);
						if (ok) currentPage -= direction;
						diff -= direction;
					}
					break;
				}

				j++;
			}
			requestItem = null;
		}
	
		refreshLRArrow();
	}

	/// <summary>
	/// Valid only after Start has filled items.
	/// </summary>
	public GearItem CurrentItem()
	{
		return items[navigator.currentItem];
	}

	/// <summary>
	/// PlayerPrefs.DeleteAll clears every stored preference, not just shop data, then the current
	/// panel is redrawn from the emptied state.
	/// </summary>
	public void SellAll()
	{
		PlayerPrefs.DeleteAll();
		UpdateCurrentItem();
	}

	/// <summary>
	/// Paired by GameObject with actions: the scale a GameObject had when its current scale
	/// animation began.
	/// </summary>
	Dictionary <GameObject, Vector3> scales = new Dictionary<GameObject, Vector3>();
	Dictionary <GameObject, UnityHelpers.Action> actions = new Dictionary<GameObject, UnityHelpers.Action>();
	int _oldSelect=-1;

	/// <summary>
	/// Scales go by the factor scale over time seconds. If an animation is still recorded for go,
	/// its saved scale is restored first, so repeated calls don't compound. Example: 1.0 becomes
	/// 1.3, and not 1.69 on a second call. Both dictionary entries are removed when the sequence
	/// finishes or is aborted.
	/// </summary>
	void AnimObject(GameObject go, float time = 0.9f, float scale = 1.3f, bool reset = false)
	{
		ActionManager.AbortTarget(go);
		UISprite uiSprite = go.GetComponent<UISprite>();

		if (actions.ContainsKey(go))
		{
			UnityHelpers.Action previousAction = actions[go];
			// Only a reset call aborts the previous sequence itself; otherwise only its
			// bookkeeping and the scale are reset here.
			if (reset) previousAction.Abort();
			Vector3 parentScale = scales[go];
			go.transform.localScale = parentScale;
			actions.Remove (go);
			scales.Remove (go);
		}
		if(uiSprite != null)
			uiSprite.MakePixelPerfect();

		// The target is computed from the current scale, which was just restored to its saved
		// value when an earlier run was pending.
		Sequence sequence = new Sequence(new EaseExponentialOut(new EaseSineInOut(new ScaleTo(go.transform.localScale * scale, time))));
		sequence.AddAction(new Call(() =>
		{
			actions.Remove (go);
			scales.Remove (go);
		}));
		actions.Add (go, sequence);
		scales.Add(go, go.transform.localScale);

		sequence.onAbort = () =>
		{
			actions.Remove (go);
			scales.Remove (go);
		};
		sequence.Start(go);
	}

	/// <summary>
	/// Refreshes all shop UI for navigator.currentItem: it cross-fades the title tag, picks one
	/// stats panel, fills it, and then refreshes the one-key-full upgrade button. The anim flag is
	/// passed on to progress bars.
	/// </summary>
	public void UpdateCurrentItem(bool anim = false)
	{
		var item = items[navigator.currentItem];
		var newNameTag = itemsNameTags[navigator.currentItem];

		// Queried for the warning logs only; the result doesn't affect what is shown.
		GearItem first_not_unlocked_item = EquipmentManager.Instance.GetFirstNotUnlockedWeapon();
		if( first_not_unlocked_item != null )
        {			
			DDebug.LogWarning("FIRST NOT UNLOCKED = " + first_not_unlocked_item.gearName);
        }
        else
        {
			DDebug.LogWarning("FIRST NOT UNLOCKED NULL " );			
        }
        

		// The old tag is forced to alpha 1 so its 0.1 s fade always starts fully visible, and it
		// is deactivated once the fade ends.
		if (currentNameTag
			&& currentNameTag != newNameTag)
		{
			var oldTag = currentNameTag;
			oldTag.GetComponent<UIWidget>().alpha = 1;
			new Sequence(
				new FadeUISpriteTo(0.0f, 0.1f),
				new Call(() =>
				{
					oldTag.SetActive(false);
				})).Start(oldTag);

			currentNameTag = null;
		}

		// Skipped when the new item has no title tag, so none is shown; currentNameTag was already
		// cleared above when it differed.
		if (newNameTag && currentNameTag != newNameTag)
		{
			currentNameTag = newNameTag;
			newNameTag.SetActive(true);
			newNameTag.GetComponent<UIWidget>().MarkAsChanged();
			// Alpha is forced to 0 before the fade, so the tag fades in from invisible even if it
			// was last left visible.
			currentNameTag.GetComponent<UIWidget>().alpha = 0;
			new FadeUISpriteTo(1.0f, 0.1f).Start(currentNameTag);
		}

		// Order matters: consumables always use the consumable panel even if bought; bought items
		// come next; an unbought weapon goes to the unlocked panel with locked=true; any other
		// unbought item uses the locked panel.
		if (item.consumable)
		{
			if (lockedStats != null) lockedStats.SetActive(false);
			if (unlockedStats != null) unlockedStats.SetActive(false);
			if (consumableStats != null) consumableStats.SetActive(true);

			if (unlockedStatsSingle != null) unlockedStatsSingle.SetActive(false);


			UpdateCurrentItemConsumable(anim);
		}
		else
		if (PersistentDataAccessors.ItemIsBought(item))
		{
            if (item.single)
			{
                if (lockedStats != null) lockedStats.SetActive(false);
                if (unlockedStats != null) unlockedStats.SetActive(false);
                if (consumableStats != null) consumableStats.SetActive(false);

                if (unlockedStatsSingle != null) unlockedStatsSingle.SetActive(true);

                UpdateCurrentItemUnlockedSingle(anim);
            }
            else
            {
                if (lockedStats != null) lockedStats.SetActive(false);
                if (unlockedStats != null) unlockedStats.SetActive(true);
                if (consumableStats != null) consumableStats.SetActive(false);

                if (unlockedStatsSingle != null) unlockedStatsSingle.SetActive(false);

                UpdateCurrentItemUnlocked(anim, false);
            }
		}
		else
		if (item is WeaponItem)
		{
			// Both sub-branches call UpdateCurrentItemUnlocked with locked=true; only the panel
			// made visible differs.
			if (item.single)
            {
                if (lockedStats != null) lockedStats.SetActive(false);
                if (unlockedStats != null) unlockedStats.SetActive(false);
                if (consumableStats != null) consumableStats.SetActive(false);

                if (unlockedStatsSingle != null) unlockedStatsSingle.SetActive(true);

                UpdateCurrentItemUnlocked(anim, true);
            }
            else
            {
                if (lockedStats != null) lockedStats.SetActive(false);
                if (unlockedStats != null) unlockedStats.SetActive(true);
                if (consumableStats != null) consumableStats.SetActive(false);

                if (unlockedStatsSingle != null) unlockedStatsSingle.SetActive(false);

                UpdateCurrentItemUnlocked(anim, true);
            }
		}
		else
		{
			if (lockedStats != null) lockedStats.SetActive(true);
			// Turns the invite-unlock button off and the element hidden for invite unlock on, for
			// every locked non-weapon item.
			if (hideWhenUnlockByInviteEnabled != null) hideWhenUnlockByInviteEnabled.SetActive(true);
			if (unlockByInvitingFriendsButton != null) unlockByInvitingFriendsButton.SetActive(false);                
			if (unlockedStats != null) unlockedStats.SetActive(false);
			if (consumableStats != null) consumableStats.SetActive(false);

			if (unlockedStatsSingle != null) unlockedStatsSingle.SetActive(false);

			UpdateCurrentItemLocked(anim);
		}

		// Runs after every branch; it returns early for non-weapons or when there is no oneKeyFull
		// button.
		this.UpdateCurrentItemUpgrade(anim);
	}

	void UpdateCurrentItemConsumable(bool anim = false)
	{
		var item = items[navigator.currentItem];

		NGUIHelpers.RefreshPanelForGameObject(consumableStats);

		// The counter and buy button are still filled below, even when the consumable label is
		// hidden.
		consumableObject.SetActive(!item.dontShowConsumableLabel);

		var numberLabel = gameObject.FindGameObjectWithNameInChilds("consumableCounter").GetComponent<UIText>();
		// The counter shows "#" followed by the owned amount.
		numberLabel.text = item.consumable ? "#" + PersistentDataAccessors.AmountOfItem(item).ToString() : string.Empty;

		var descriptionLabel = consumableStats.FindGameObjectWithNameInChilds("description").GetComponent<UIText>();
		descriptionLabel.text = Localization.Get(item.description);
		
		var consumableBuyButton = consumableStats.FindGameObjectWithNameInChilds("buyButton");
		var currencyIcon = consumableBuyButton.FindGameObjectWithNameInChilds("icon").GetComponent<CurrencyIcon>();
		currencyIcon.SetSoft(item.CurrencyTypeIsSoft);
		var priceLabel = consumableBuyButton.FindGameObjectWithNameInChilds("label").GetComponent<UIText>();
		priceLabel.text = item.Price.ToString();

		// The handler is replaced on every refresh, so the closure always buys the item currently
		// shown.
		var buyButtonRef = consumableBuyButton.SafeComponent<UIButtonDelegate>();
		buyButtonRef.onClickHandler = () =>
		{
			var onSuccess = new EvtDelegate(() =>
			{
				UpdateCurrentItem();
				if (buyComplete)
				{
					buyComplete.SetActive(true);
				}
				if (item is MysteryBoxItem)
				{
					Evt<System.Action>.Dispatch("showMysteryBox", null);
				}
					
			});

			// BuyItem is tried directly first. If it returns false and a popup is set, the popup
			// opens and its callback retries BuyItem, calling onSuccess only when that retry
			// succeeds.
			if (PersistentDataAccessors.BuyItem(item))
			{
				onSuccess.Invoke();
			}
			else
			if (purchasePopup != null)
			{
				purchasePopup.PushPanel(item, new EvtDelegate(() =>
				{
					if (PersistentDataAccessors.BuyItem(item))
					{
						onSuccess.Invoke();
					}
				}));
			}
			
		};
	}

	/// <summary>
	/// Fills only the description of the single-item panel; a missing description child or UIText
	/// is skipped.
	/// </summary>
	void UpdateCurrentItemUnlockedSingle(bool anim = false)
	{
		var item = items[navigator.currentItem];
		var _item = item;

		NGUIHelpers.RefreshPanelForGameObject(unlockedStats);

		var descriptionObj = unlockedStatsSingle.FindGameObjectWithNameInChilds("description");
		var descriptionLabel = descriptionObj == null ? null : descriptionObj.GetComponent<UIText>();
		if (descriptionLabel != null)
		{
			descriptionLabel.text = Localization.Get(item.description);
		}
	}

	/// <summary>
	/// Shown while a store purchase is pending and hidden by every purchase callback; the panel
	/// refresh follows each toggle.
	/// </summary>
	void ShowOperationInProgressNotification()
	{
		if (operationInProgressNotification != null)
		{
			operationInProgressNotification.SetActive(true);
			NGUIHelpers.RefreshPanelForGameObject(operationInProgressNotification);
		}
	}

	void HideOperationInprogressNotification()
	{
		if (operationInProgressNotification != null)
		{
			operationInProgressNotification.SetActive(false);
			NGUIHelpers.RefreshPanelForGameObject(operationInProgressNotification);
		}
	}

	/// <summary>
	/// Opens the confirmation panel. On confirm it buys the store product, and when that succeeds
	/// every clip-capacity upgrade is applied at once. If the product can't be found, the confirm
	/// does nothing and no notification is shown.
	/// </summary>
	void HandleOneKeyFull()
	{ 
		oneKeyFullPanel.PushPanel(new EvtDelegate(() =>
		{
			WeaponItem weapon = items[navigator.currentItem] as WeaponItem;
			var upgradesList = weapon.upgradesClipCapacity;
			var upgrades = upgradesList != null ? upgradesList : new GearItemUpgrade[0];
			int maxUpgradeLevel = upgrades.Length;
			int currentUpgradeLevel = PersistentDataAccessors.IsItemUpgraded(weapon, GameConsts.UPGRADE_NAME_CLIP_CAPACITY);
			// Clamping keeps the level inside the upgrade array.
			currentUpgradeLevel = Mathf.Clamp(currentUpgradeLevel, 0, maxUpgradeLevel - 1);

			int softCurrencySum = 0;
			int hardCurrencySum = 0;
			for (int i = 0; i < upgrades.Length && i <= currentUpgradeLevel; ++i)
			{
				if (upgrades[i].CurrencyTypeIsSoft)
				{
					softCurrencySum += upgrades[i].Price;
				}
				else
				{
					hardCurrencySum += upgrades[i].Price;
				}
			}

			var product = PMPurchaseController.Instance.ProductInfoForID("mobi.galnovia.gun.upgradefull");
			if (null == product)
			{
				return;
			}

			// The success, fail and cancel callbacks are set before PurchaseProduct starts. Each
			// of them hides the in-progress notification.
			var productRequest = new PMProductRequest(product);
			productRequest.productPurchaseSuccess = request =>
			{
				
				// Jumps straight to the last upgrade, passing its entry and its index (Length -
				// 1).
				PersistentDataAccessors.UpgradeItemFull(weapon, GameConsts.UPGRADE_NAME_CLIP_CAPACITY, upgrades[upgrades.Length-1], upgrades.Length-1);
				HideOperationInprogressNotification();
				string title = "";
				string publish = "充值成功\n\n武器等级已升满";
				Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, publish, true, false);
				// The refresh is delayed 0.1 s rather than run right away inside the purchase
				// callback.
				Delayed.Call(0.1f, () =>
				{
					UpdateCurrentItem();
				}, gameObject);
				
				// 총 이미지가 업그레이드 반영이 되지 않아 추가한 작업
				if (weapon.maxLevelSkin)
				{
					PersistentDataAccessors.SetEquippedSkin(weapon.itemKey , weapon.maxLevelSkin.miscKey);
				}
                // Updates the sprite of the graphic currently shown in the carousel to the newly
                // equipped skin, matching by uniqueKey as Start does.
                GameObject currentItem = this.CurrentItemGraphic;
                UISprite sprite = currentItem.GetComponent<UISprite>();
                string skinKey = PersistentDataAccessors.GetEquippedSkin(weapon.itemKey);
                if (sprite && false == string.IsNullOrEmpty(skinKey))
                {
                	foreach (var skin in weapon.availableSkins)
                	{
                		if (skin.uniqueKey == skinKey)
                		{
                			var skinSpriteName = skin.shopItemSpriteName;
                			if (false == string.IsNullOrEmpty(skinSpriteName))
                			{
                				if (sprite != null)
                				{
                					sprite.spriteName = skinSpriteName;
                				}
                			}
                
                			break;
                		}
                	}
                }

				UIKeyboardCtrlManager.selectDefaultButton();

            };
			
			productRequest.productPurchaseFail = request =>
			{
				HideOperationInprogressNotification();
			};

			productRequest.productPurchaseCancelled = request =>
			{
				HideOperationInprogressNotification();
			};

			PMPurchaseController.Instance.PurchaseProduct(productRequest);
			ShowOperationInProgressNotification();
		}), null);
	}

	/// <summary>
	/// Shows the one-key-full button only for a bought weapon whose clip-capacity level is below
	/// the last upgrade, and always rebinds its click handler to HandleOneKeyFull.
	/// </summary>
	void UpdateCurrentItemUpgrade(bool anim = false)
	{
		if(oneKeyFull == null)
		{
			return;
		}

		if( false ==  items[navigator.currentItem] is WeaponItem )
		{
			return;
		}

		WeaponItem weapon = items[navigator.currentItem] as WeaponItem;
		
		GameObject coinIcon = oneKeyFull.FindGameObjectWithNameInChilds("icon_coin");		
		GameObject eagleIcon = oneKeyFull.FindGameObjectWithNameInChilds("icon_eagle");
		GameObject labelNum = oneKeyFull.FindGameObjectWithNameInChilds("label_num");

		var upgradesList = weapon.upgradesClipCapacity;
		var upgrades = upgradesList != null ? upgradesList : new GearItemUpgrade[0];
		int maxUpgradeLevel = upgrades.Length;
		int currentUpgradeLevel = PersistentDataAccessors.IsItemUpgraded(weapon, GameConsts.UPGRADE_NAME_CLIP_CAPACITY);
		currentUpgradeLevel = Mathf.Clamp(currentUpgradeLevel, 0, maxUpgradeLevel - 1);

		// With upgrades of length n, the max level is n - 1. Example: 5 upgrades at stored level 1
		// gives 1 < 4, so the button appears; at level 4 it is hidden. A weapon with no upgrades
		// is never upgradable.
		bool canUpgrade = currentUpgradeLevel < maxUpgradeLevel - 1;

		bool shouldBeActive = canUpgrade && PersistentDataAccessors.ItemIsBought(weapon);

		oneKeyFull.SetActive(shouldBeActive);

		oneKeyFull.SafeComponent<UIButtonDelegate>().onClickHandler = HandleOneKeyFull;

		if (canUpgrade && PersistentDataAccessors.ItemIsBought(weapon))
		{
			int softCurrencySum = 0;
			int hardCurrencySum = 0;
			bool isSoft = true;
			// Sums prices of upgrades 0 through the current level, split by currency. The icon
			// follows the currency of the last summed entry, and the label shows the larger of the
			// two sums. Example: prices 100 soft and 200 soft at level 1 show 300 with the coin
			// icon.
			for (int i = 0; i < upgrades.Length && i <= currentUpgradeLevel; ++i)
			{
				isSoft = upgrades[i].CurrencyTypeIsSoft;
				if (upgrades[i].CurrencyTypeIsSoft)
				{
					softCurrencySum += upgrades[i].Price;
				}
				else
				{
					hardCurrencySum += upgrades[i].Price;
				}
			}


			coinIcon.SetActive(isSoft);
			eagleIcon.SetActive(!isSoft);
			labelNum.GetComponent<UILabel>().text = Math.Max(softCurrencySum, hardCurrencySum).ToString();
		}
		else if (PersistentDataAccessors.ItemIsBought(weapon))
		{
			UIKeyboardCtrlManager.selectDefaultButton(0.0f);
		}
	}

	/// <summary>
	/// Fills the unlocked panel. locked=true means an unbought weapon shown here with an unlock
	/// button and padlock. It also shows skin-adjusted stats, the upgrade button or maxed stamp for
	/// non-weapons, and the equip state.
	/// </summary>
	void UpdateCurrentItemUnlocked(bool anim = false, bool locked = false)
	{
		var item = items[navigator.currentItem];
		var _item = item;

		NGUIHelpers.RefreshPanelForGameObject(unlockedStats);

		var unlockButton = unlockedStats.FindGameObjectWithNameInChilds("unlockButton");
		var padlockRef = unlockedStats.FindGameObjectWithNameInChilds("padlock");

		if (unlockButton != null)
		{
			unlockButton.FindGameObjectWithNameInChilds("icon").GetComponent<CurrencyIcon>().SetSoft(item.CurrencyTypeIsSoft);

			// The unlock button and the padlock both appear only for the locked case.
			unlockButton.SetActive(locked);
		}

		if (padlockRef)
		{
			padlockRef.SetActive(locked);
		}

		if (locked && item is WeaponItem)
		{
			WeaponItem weapon = item as WeaponItem;
			if (newItem != null)
				newItem.SetActive(weapon.newItem);

			// Buying here also equips the weapon into the weapon slot before the panels refresh.
			// As elsewhere, a failed direct buy falls back to the popup with a retry.
			var buttonDelegate = unlockButton.SafeComponent<UIButtonDelegate>();
			buttonDelegate.onClickHandler = () =>
			{
				var onSuccess = new EvtDelegate(() =>
				{
					PersistentDataAccessors.EquipItemToSlot("weapon", item.itemKey);
					UpdateCurrentItem();
					if (buyComplete)
					{
						buyComplete.SetActive(true);
					}
					if (itemBoughtSound)
					{
						NGUITools.PlaySound(itemBoughtSound);
					}
				});

				if (PersistentDataAccessors.BuyItem(_item))
				{
					onSuccess.Invoke();
				}
				else
				if (purchasePopup != null)
				{
					purchasePopup.PushPanel(_item, new EvtDelegate(() =>
					{   

						if (PersistentDataAccessors.BuyItem(_item))
						{
							onSuccess.Invoke();
						}
					}));
				}

				UIKeyboardCtrlManager.selectDefaultButton();
			};

			unlockButton.FindGameObjectWithNameInChilds("label").GetComponent<UIText>().text = item.Price.ToString();
		}

		var maxedOutRef = unlockedStats.FindGameObjectWithNameInChilds("maxedOutStamp");
		var maxedOut = maxedOutRef != null ? maxedOutRef.GetComponent<UISpriteImpact>() : null;
		var upgradeStatButton = unlockedStats.FindGameObjectWithNameInChilds("upgradeStatButton");

		var upgradeStatIconSoft = upgradeStatButton.FindGameObjectWithNameInChilds("icon").GetComponent<CurrencyIcon>();
		var upgradeLevelProgressbarRef = unlockedStats.FindGameObjectWithNameInChilds("upgradeLevelProgressbar");
		var upgradeLevelProgressbar = upgradeLevelProgressbarRef == null ? null : upgradeLevelProgressbarRef.GetComponent<SlicedProgressBar>();
		var upgradeLevelLabelRef = unlockedStats.FindGameObjectWithNameInChilds("upgradeLevelLabel");
		var upgradeLevelLabel = upgradeLevelLabelRef == null ? null : upgradeLevelLabelRef.GetComponent<UIText>();
		var descriptionLabelRef = unlockedStats.FindGameObjectWithNameInChilds("description");
		var descriptionLabel = descriptionLabelRef == null ? null : descriptionLabelRef.GetComponent<UIText>();

		if (descriptionLabel != null)
		{
			descriptionLabel.text = Localization.Get(item.description);
		}

		if (item is WeaponItem)
		{
			WeaponItem weapon = item as WeaponItem;
			GameObject labelDamageRef = unlockedStats.FindGameObjectWithNameInChilds("labelDamage");
			GameObject labelFireRateRef = unlockedStats.FindGameObjectWithNameInChilds("labelFireRate");
			GameObject labelClipSizeRef = unlockedStats.FindGameObjectWithNameInChilds("labelClipSize");

			UIText labelDamageLabel = labelDamageRef == null ? null : labelDamageRef.GetComponent<UIText>();
			UIText labelFireRateLabel = labelFireRateRef == null ? null : labelFireRateRef.GetComponent<UIText>();
			UIText labelClipSizeLabel = labelClipSizeRef == null ? null : labelClipSizeRef.GetComponent<UIText>();

			if (labelDamageLabel != null)
			{
				labelDamageLabel.text = "#" + weapon.Damage;
			}
			if (labelFireRateLabel != null)
			{
				labelFireRateLabel.text = weapon.RateOfFire.ToString();
			}
			if (labelClipSizeLabel != null)
			{
				labelClipSizeLabel.text = weapon.ClipCapacity.ToString();
			}
			
			var weaponSkinButton = unlockedStats.FindGameObjectWithNameInChilds("weaponSkinButton");
			if (weaponSkinButton != null)
			{
				GameObject weaponSkinButtonLabelObj = weaponSkinButton.FindGameObjectWithNameInChilds("label");
				var weaponSkinButtonLabel = weaponSkinButtonLabelObj.GetComponent<UIText>();
				// The displayed skin defaults to the first available skin and is replaced by the
				// equipped one when its key matches; a weapon with no skins and no equipped key
				// leaves this null.
				WeaponSkin equippedSkin = weapon.availableSkins != null && weapon.availableSkins.Length > 0 ? weapon.availableSkins[0] : null;
				string skinKey = PersistentDataAccessors.GetEquippedSkin(item.itemKey);
				if (false == string.IsNullOrEmpty(skinKey))
				{
					foreach (var skin in (item as WeaponItem).availableSkins)
					{                    
						if (skin.uniqueKey == skinKey) 
						{
							equippedSkin = skin;
							break;
						}
					}
				}

				if (equippedSkin != null)
				{
					weaponSkinButtonLabel.text = Localization.Get(equippedSkin.displayName);
					if (labelFireRateLabel != null)
					{
						// Fire rate always includes the skin's bonus, while damage includes it
						// only when the skin's damage is positive. Example: base damage 20 and
						// skin damage 5 show "#25"; skin damage 0 leaves "#20".
						labelFireRateLabel.text = (weapon.RateOfFire + equippedSkin.RateOfFire).ToString();
					}
					if (labelDamageLabel != null && equippedSkin.Damage > 0)
					{
						labelDamageLabel.text = "#" + (weapon.Damage + equippedSkin.Damage);
					}
				}
			}
		}

		// The equip button and equipped mark are found once, then reused from the cached fields on
		// later refreshes.
		if (equipButton == null)
		{
			equipButton = unlockedStats.FindGameObjectWithNameInChilds("equipButton");
		}

		if (equipped == null)
		{
			equipped = unlockedStats.FindGameObjectWithNameInChilds("equipped");
		}

		if (upgradeStatButton)
		{
			string stateName = GameConsts.UPGRADE_NAME_DROP_CHANCE;

			GearItemUpgrade[] allUpgrades = null;

			var upgradeLevelPlusOne = 0;
			// Dispatch is by exact runtime type name, so a type whose name is not listed keeps the
			// drop-chance stat and a null array, which becomes empty below.
			switch (item.GetType().Name)
			{
			case "WeaponItem":
				{
					stateName = GameConsts.UPGRADE_NAME_CLIP_CAPACITY;
					allUpgrades = (_item as WeaponItem).upgradesClipCapacity;
					break;
				}
			case "ClipItem":
				{
					stateName = GameConsts.UPGRADE_NAME_DURATION;
					allUpgrades = (_item as ClipItem).upgradeDuration;
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Empty;
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_DURATION);
						// The progress bar's maximum is the last index, so a full bar means the
						// top upgrade level.
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			case "AwesomeAmmoItem":
				{
					stateName = GameConsts.UPGRADE_NAME_DURATION;
					allUpgrades = (_item as AwesomeAmmoItem).upgradesDuration;
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Format(Localization.Get("DURATION SECONDS"), (_item as AwesomeAmmoItem).Duration);
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_DURATION);
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			case "BulletTimeItem":
				{
					stateName = GameConsts.UPGRADE_NAME_DURATION;
					allUpgrades = (_item as BulletTimeItem).upgradesDuration;
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Format(Localization.Get("DURATION SECONDS"), (_item as BulletTimeItem).Duration);
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_DURATION);
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			case "DieHardItem":
				{
					stateName = GameConsts.UPGRADE_NAME_DURATION;
					allUpgrades = (_item as DieHardItem).upgradesDuration;	
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Format(Localization.Get("DURATION SECONDS"), (_item as DieHardItem).Duration);
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_DURATION);
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			case "CoinVacuumItem":
				{
					stateName = GameConsts.UPGRADE_NAME_DURATION;
					allUpgrades = (_item as CoinVacuumItem).upgradesDuration;
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Format(Localization.Get("DURATION SECONDS"), (_item as CoinVacuumItem).Duration);
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_DURATION);
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			case "MegaClipItem":
				{
					stateName = GameConsts.UPGRADE_NAME_DURATION;
					allUpgrades = (_item as MegaClipItem).upgradesDuration;
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Format(Localization.Get("DURATION SECONDS"), (_item as MegaClipItem).Duration);
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_DURATION);
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			case "KevlarItem":
				{
					stateName = GameConsts.UPGRADE_NAME_HEALTH;
					allUpgrades = (_item as KevlarItem).upgradesHealth;
					if (upgradeLevelLabel != null)
					{
						upgradeLevelLabel.text = string.Format(Localization.Get("ARMOR VALUE"), (_item as KevlarItem).Health);
					}
					if (upgradeLevelProgressbar != null)
					{
						upgradeLevelPlusOne = PersistentDataAccessors.IsItemUpgraded(_item, GameConsts.UPGRADE_NAME_HEALTH);
						upgradeLevelProgressbar.SetMaxAmount(allUpgrades.Length - 1);
						upgradeLevelProgressbar.SetAmount(upgradeLevelPlusOne, anim);
					}
					break;
				}
			}
			
		if (allUpgrades == null)
			{
				allUpgrades = new GearItemUpgrade[0];
			}

			int maxUpgradeLevel = allUpgrades.Length;
			int upgradeLevel = PersistentDataAccessors.IsItemUpgraded(item, stateName);
			// Clamped into the array; an empty array makes canUpgrade false below.
			upgradeLevel = Mathf.Clamp(upgradeLevel, 0, maxUpgradeLevel - 1);

			// Weapons never show this button or the maxed stamp; their upgrades go through the
			// one-key-full button.
			if (item is WeaponItem)
			{
				upgradeStatButton.SetActive(false);
				if (maxedOut != null)
				{
					maxedOut.gameObject.SetActive(false);
				}
			}
			else
			{
				// Example: 4 upgrades at level 1 gives 1 < 3, so the button shows the price of
				// allUpgrades[2]; at level 3 the maxed stamp appears instead.
				bool canUpgrade = upgradeLevel < maxUpgradeLevel - 1;
				upgradeStatButton.SetActive(canUpgrade);
				if (maxedOut != null)
				{
					maxedOut.gameObject.SetActive(!canUpgrade);
				}

				if (canUpgrade)
				{
					var upgrade = allUpgrades[upgradeLevel + 1];
					var diceLabel = upgradeStatButton.FindGameObjectWithNameInChilds("label").GetComponent<UIText>();
					diceLabel.text = upgrade.Price.ToString();
					upgradeStatIconSoft.SetSoft(upgrade.CurrencyTypeIsSoft);
					var buttonDelegate = upgradeStatButton.SafeComponent<UIButtonDelegate>();
					// upgradeLevel is captured at refresh time. onSuccess calls
					// UpdateCurrentItem(true), which rebinds this handler with the new level
					// before the next click, and plays the stamp impact once the item is maxed.
					buttonDelegate.onClickHandler = () =>
					{
						var onSuccess = new EvtDelegate(() =>
						{
							UpdateCurrentItem(true);
							Evt.Dispatch("somethingHasBeenUpgraded");
							if (maxedOut != null && maxedOut.gameObject.activeSelf)
							{
								maxedOut.Impact();
							}
						});

						bool success = PersistentDataAccessors.UpgradeItem(_item, stateName, allUpgrades[upgradeLevel + 1]);

						if (success)
						{
							onSuccess.Invoke();
						}
						else
						if (purchasePopup != null)
						{
							purchasePopup.PushPanel(allUpgrades[upgradeLevel + 1], new EvtDelegate(() =>
							{
								if (PersistentDataAccessors.UpgradeItem(_item, stateName, allUpgrades[upgradeLevel + 1]))
								{
									onSuccess.Invoke();
								}
							}));
						}
					};
				}
				else
				{
					UIKeyboardCtrlManager.selectDefaultButton();
				}
			}
		}

		if (equipButton)
		{
			UIButtonDelegate buttonDelegate = equipButton.SafeComponent<UIButtonDelegate> ();

			// Only an unequipped WeaponItem gets the equip button; every other case clears its
			// handler and shows the equipped mark.
			if (!PersistentDataAccessors.ItemIsEquippedInSlot ("weapon", _item.itemKey) && item.GetType().Name == "WeaponItem") 
			{
				equipButton.SetActive (true);

				buttonDelegate.onClickHandler = () =>
				{
					// After equipping, the handler clears itself and swaps the button for the
					// equipped mark without a full panel refresh.
					PersistentDataAccessors.EquipItemToSlot("weapon", _item.itemKey);
					
					buttonDelegate.onClickHandler = null;
					equipButton.SetActive(false);
					equipped.SetActive(true);
					UIKeyboardCtrlManager.selectDefaultButton();
				};

				if (equipped != null) {
					equipped.SetActive (false);
				}
			} 
			else 
			{
				buttonDelegate.onClickHandler = null;
				equipButton.SetActive (false);
				if (equipped != null) {
					equipped.SetActive (true);
				}
			}

			// For an unbought weapon, both the equip button and the equipped mark stay hidden,
			// whatever the branch above chose.
			if (equipped)
			{
				equipped.SetActive(equipped.gameObject.activeSelf && !locked);
			}

			if (equipButton)
			{
				equipButton.SetActive(equipButton.gameObject.activeSelf && !locked);
			}
		}
	}

	/// <summary>
	/// Fills the locked panel for an unbought non-weapon item: currency icon, description, and
	/// either a coming-soon marker or an unlock button with a buy handler.
	/// </summary>
	void UpdateCurrentItemLocked(bool anim = false)
	{
		var item = items[navigator.currentItem];
		var _item = item;

		NGUIHelpers.RefreshPanelForGameObject(lockedStats);

		var unlockButtonRef = lockedStats.FindGameObjectWithNameInChilds("unlockButton");
		var currencyIcon = unlockButtonRef.FindGameObjectWithNameInChilds("icon").GetComponent<CurrencyIcon>();
		currencyIcon.SetSoft(item.CurrencyTypeIsSoft);

		var descriptionLabelRef = lockedStats.FindGameObjectWithNameInChilds("description");
		var descriptionLabel = descriptionLabelRef.GetComponent<UIText>();

		descriptionLabel.text = Localization.Get(_item.description);

		var weapon = item as WeaponItem;
		// A weapon flagged comingSoon gets no unlock button, only the coming-soon marker.
		if (weapon && weapon.comingSoon)
		{
			if (unlockButtonRef)
			{
				unlockButtonRef.SetActive(false);
			}
			if (comingSoon)
			{
				comingSoon.SetActive(true);
			}
		}
		else
		{
			if (unlockButtonRef)
			{
				unlockButtonRef.SetActive(true);
			}
			if (comingSoon)
			{
				comingSoon.SetActive(false);
			}
			if (newItem != null)
				newItem.SetActive(weapon != null && weapon.newItem);

			if (unlockButtonRef)
			{
				unlockButtonRef.SetActive(true);
				// Adds the delegate component when the button lacks one, so the click handler
				// always has a place to live.
				var buttonDelegate = unlockButtonRef.GetComponent<UIButtonDelegate>();
				if (buttonDelegate == null)
				{
					buttonDelegate = unlockButtonRef.AddComponent<UIButtonDelegate>();
				}
				buttonDelegate.onClickHandler = () =>
				{
					var onSuccess = new EvtDelegate(() =>
					{
						// After a successful purchase, weapons are equipped and coin boosters make
						// ScoreManager refresh, then the panels update and the bought feedback
						// plays.
						if (item is WeaponItem)
						{
							PersistentDataAccessors.EquipItemToSlot("weapon", item.itemKey);
						}
						else
						if (item is CoinBooster)
						{
							ScoreManager.Instance.RefreshCoinBooster();
						}
						UpdateCurrentItem();
						if (buyComplete)
						{
							buyComplete.SetActive(true);
						}
						if (itemBoughtSound)
						{
							NGUITools.PlaySound(itemBoughtSound);
						}
					});

					if (PersistentDataAccessors.BuyItem(_item))
					{
						onSuccess.Invoke();
					}
					else
					if (purchasePopup != null)
					{
						purchasePopup.PushPanel(_item, new EvtDelegate(() =>
						{
							if (PersistentDataAccessors.BuyItem(_item))
							{
								onSuccess.Invoke();
							}
						}));
					}
				};

				unlockButtonRef.FindGameObjectWithNameInChilds("label").GetComponent<UIText>().text = item.Price.ToString();
			}
		}
	}

	/// <summary>
	/// Maps swipe velocity to a page count using thresholds 30/40/45/50/55/60 for 1 to 6 pages,
	/// then one more page per 5 units beyond 60, rounded. Example: 42 gives 3; 72 gives 6 +
	/// round(12 / 5) = 8.
	/// </summary>
	int GetPagesFromVelocity(float velocity)
	{
		float[] velocityToPages = new float[]{30, 40, 45, 50, 55, 60};
		if (velocity <= velocityToPages[0])
		{
			return 1;
		}
		if (velocity <= velocityToPages[1])
		{
			return 2;
		}
		if (velocity <= velocityToPages[2])
		{
			return 3;
		}
		if (velocity <= velocityToPages[3])
		{
			return 4;
		}
		if (velocity <= velocityToPages[4])
		{
			return 5;
		}
		if (velocity <= velocityToPages[5])
		{
			return 6;
		}
		return velocityToPages.Length + Mathf.RoundToInt((velocity - velocityToPages[velocityToPages.Length - 1]) / 5f);
	}

	/// <summary>
	/// Ignored while swiping is blocked. A successful switch counts a page, plays the sound, and
	/// clears touchBegan so TouchEnd won't snap items back after the swipe.
	/// </summary>
	public void SwipeRightDetected(float velocity)
	{
		if (swipeIsAllowed)
		{
			int amount = GetPagesFromVelocity(velocity);
			bool success = navigator.SwitchToRight(amount, false, true);
			if (success) currentPage++;
			if (success && swipeSound)
			{
				NGUITools.PlaySound(swipeSound);
			}
			if (success) touchBegan = false;
		}
	}

	public void SwipeLeftDetected(float velocity)
	{
		if (swipeIsAllowed)
		{
			int amount = GetPagesFromVelocity(velocity);
			bool success = navigator.SwitchToLeft(amount, false, true);
			if (success) currentPage--;
			if (success && swipeSound)
			{
				NGUITools.PlaySound(swipeSound);
			}
			if (success) touchBegan = false;
		}
	}

	Vector2 previousOffset = Vector2.zero;
	bool touchBegan;

	/// <summary>
	/// Resets the drag origin so the first TouchMove delta is measured from the touch start.
	/// </summary>
	public void TouchBegin()
	{
		touchBegan = true;
		previousOffset = Vector2.zero;
	}

	/// <summary>
	/// Sends only the x change since the last accepted offset. When the navigator rejects the move,
	/// the origin resets to zero, so the next delta is measured from the start again.
	/// </summary>
	public void TouchMove(Vector2 offset)
	{
		if (navigator.MoveItemsFreely(offset.x - previousOffset.x))
		{
			previousOffset = offset;
		}
		else
		{
			previousOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// Snaps items back only for a drag that no swipe consumed.
	/// </summary>
	public void TouchEnd()
	{
		if (touchBegan)
		{
			touchBegan = false;
			previousOffset = Vector2.zero;

			navigator.RestoreOriginalPositions();
		}
	}

	public void ClickDetected()
	{
		navigator.RestoreOriginalPositions();
	}

	/// <summary>
	/// Returns the key of the first item in collection.Items the stored balances can afford, or
	/// null: an affordable consumable, an unbought item at its price, or a bought non-weapon whose
	/// next duration upgrade is affordable. The item keyed "clip" is always skipped.
	/// </summary>
	public string GetConsumableItem()
	{
		int softCurrency = ObscuredPrefs.GetInt("softCurrencyKey", 0);
		int hardCurrency = ObscuredPrefs.GetInt("hardCurrencyKey", 0);

		foreach (GearItem item in collection.Items)
		{
			if (item.itemKey == "clip")
			{
				continue;
			}
			else
			if (item.consumable)
			{
				if ((item.CurrencyTypeIsSoft && item.Price <= softCurrency) ||
					(!item.CurrencyTypeIsSoft && item.Price <= hardCurrency))
				{
					return item.itemKey;
				}
			}
			else
			if (!item.consumable &&
				!PersistentDataAccessors.ItemIsBought(item))
			{
				if ((item.CurrencyTypeIsSoft && item.Price <= softCurrency) ||
					(!item.CurrencyTypeIsSoft && item.Price <= hardCurrency))
				{
					return item.itemKey;
				}
			}
			else
			if (item.GetType().Name != "WeaponItem")
			{
				var upgrades = item.GetValue<GearItemUpgrade[]>("upgradesDuration");

				// The stored level plus one is the next upgrade's index. Example: level 0 checks
				// upgrades[1]; an item with no upgradesDuration array, or none left, is skipped.
				int currentUpgradeLevel = PersistentDataAccessors.IsItemUpgraded(item, GameConsts.UPGRADE_NAME_DURATION) + 1;
				if (upgrades == null || currentUpgradeLevel >= upgrades.Length)
				{
					continue;
				}

				if (upgrades[currentUpgradeLevel].CurrencyTypeIsSoft 
					&& upgrades[currentUpgradeLevel].Price <= softCurrency)
				{
					return item.itemKey;
				}
				else 
				if (!upgrades[currentUpgradeLevel].CurrencyTypeIsSoft 
					&& upgrades[currentUpgradeLevel].Price <= hardCurrency)
				{
					return item.itemKey;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Runs every frame but acts only when the selected index has changed. The right arrow shows
	/// unless on the last item and the left unless on the first. When the "hk_mp5" pref is
	/// positive, keyboard focus moves to the only arrow left visible at either end.
	/// </summary>
	public void refreshLRArrow()
	{
		if(rightArrow && leftArrow && navigator && navigator.itemsGraphics != null){
			if(_oldSelect != navigator.currentItem)
			{
				_oldSelect = navigator.currentItem;
				rightArrow.SetActive(_oldSelect < navigator.itemsGraphics.Count - 1);
				leftArrow.SetActive(_oldSelect > 0);
				var enableKey = ObscuredPrefs.GetInt("hk_mp5") > 0? true : false;
				if (enableKey) {
					if (_oldSelect >= navigator.itemsGraphics.Count - 1) {
						UIKeyboardCtrlManager.setSelectButton(leftArrow);
					} else if (_oldSelect <= 0) {
						UIKeyboardCtrlManager.setSelectButton(rightArrow);
					}
				}
			}
		}

	}

	/// <summary>
	/// Set true at the end of Start once the item lists exist; OnEnable checks it before
	/// refreshing.
	/// </summary>
	bool isStarted;

	/// <summary>
	/// Redraws all panels for the current item.
	/// </summary>
	void OnItemPageEnabled()
	{
		UpdateCurrentItem();
	}

	void OnCategoryItemActivated()
	{
		UpdateCurrentItem();
	}

	/// <summary>
	/// Repeats the delayed scroll from Start without the initial left jump. It targets the same
	/// index and sets reRolled, so later calls only re-enable swiping.
	/// </summary>
	void ReturnToRightMost()
	{
		swipeIsAllowed = true;
			
		if (false == reRolled)
		{
			int firstNotUnlockedItemIdx = 0;
			int idx = 0;

	        if (RedPoint_Main.Get().CheckWeapons())
	        {
	        	firstNotUnlockedItemIdx = RedPoint_Main.Get().firstWeaponIndex - 1;
	        }
	        else
	        {
				foreach (var item in items)
				{
					if( PersistentDataAccessors.ItemIsEquippedInSlot("weapon", item.itemKey) &&
						item.GetType().Name == "WeaponItem")
					{
						firstNotUnlockedItemIdx = idx;
						break;
					}
					idx++;
				}
			}				
			
			int moveCount = items.Count - 1 - firstNotUnlockedItemIdx;

			if( moveCount > 0 )
			{
				DDebug.Log("switch with pages: " + moveCount);
				navigator.SwitchToRight(moveCount, false, true, 2.0f);
			}

			reRolled = true;
		}
	}
}
