using UnityEngine;
using System.Collections.Generic;
using System.IO;


[RequireComponent(typeof(SwitchNavigatorFree))]
[RequireComponent(typeof(UIPanel))]
public class SkinPanel : MonoBehaviour {
	#region Inspector
	public GearCategory gearPanel;
	public UIText labelComponents;
	public PurchasePopup purchasePopup;
	public UIText labelFireRate;
	public UIText labelStatName;

	public AudioClip swipeSound;
	public GameObject unlockButton;
	public GameObject weaponPanel;
	#endregion


	#region Logics
	private int currentPage = 0;


	public static char sep = Path.AltDirectorySeparatorChar;
	public static string pathToSkins = "Prefabs" + sep + "GUI" + sep + "skins" + sep;

	private SwitchNavigatorFree navigator;
	private Transform itemsParent;

	private UIText unlockButtonPriceLabel;
	private CurrencyIcon unlockButtonCurrencyIcon;

	private GameObject graphicItem;
	private WeaponSkin[] skins;

	private bool isStarted = false;

	private bool swipeIsAllowed = false;
	private UnityHelpers.Sequence scheduledAllowed;

	private WeaponItem previousWeapon;

	void Start() {
		itemsParent = gameObject.FindGameObjectWithNameInChilds("skins").transform;

		navigator = GetComponent<SwitchNavigatorFree>() as SwitchNavigatorFree;
		navigator.Init();

		navigator.onSwitchEnd = () => {
			UpdateCurrentSkin();
		};

		navigator.onSwitchImmediatelly = () => {

		};

		unlockButtonCurrencyIcon = unlockButton.FindGameObjectWithNameInChilds("icon")
			.GetComponent<CurrencyIcon>();

		unlockButtonPriceLabel = unlockButton.FindGameObjectWithNameInChilds("label")
			.GetComponent<UIText>();

		unlockButton.SetActive(false);

		isStarted = true;

		swipeIsAllowed = true;
		UpdateCurrentItem();
	}
	#endregion

	void OnEnable() {
		if (isStarted) {

			swipeIsAllowed = false;
			scheduledAllowed = UnityHelpers.Delayed.Call(0.3f, () => {
				swipeIsAllowed = true;
				scheduledAllowed = null;
			}, gameObject);

			UpdateCurrentItem();
		}
	}

	void OnDisable() {
		swipeIsAllowed = false;
		if (scheduledAllowed != null) {
			scheduledAllowed.Abort();
			scheduledAllowed = null;
		}
	}


	public void Show() {
		UIPanel panel = GetComponent<UIPanel>() as UIPanel;

		panel.alpha = 0f;
		var seq = 
			new UnityHelpers.EaseExponentialOut(new UnityHelpers.FadeUIPanelTo(1.0f, 1.0f));

		seq.Start(gameObject);

		gearPanel.GetComponent<SwipeDetect>().enabled = false;
	}


	public void Hide() {
		gameObject.SetActive(false);
		gearPanel.GetComponent<SwipeDetect>().enabled = true;
	}


	private void UpdateCurrentItem() {
		WeaponItem item = (gearPanel.CurrentItem() as WeaponItem);

		previousWeapon = item;

		skins = item.availableSkins;

		// clear navigator items
		if (navigator.itemsGraphics != null) {
			foreach (GameObject go in navigator.itemsGraphics) {
				Destroy(go);
			}
			navigator.itemsGraphics = null;
		}

		// Instantiate() skins items
		if (skins != null && skins.Length > 0) {
			navigator.itemsGraphics = new List<GameObject>(skins.Length);

			for (int i = 0; i < skins.Length; i++) {

				WeaponSkin skin = skins[i];
				GameObject graphicPrefab =
					Resources.Load(pathToSkins + skin.shopItemPrefabName, typeof(GameObject)) as GameObject;


				if (graphicPrefab != null) {
					GameObject goItem = Instantiate(graphicPrefab) as GameObject;
					goItem.transform.parent = itemsParent;

					goItem.transform.localRotation = graphicPrefab.transform.localRotation;
					goItem.transform.localScale = Vector3.one * 0.8f;

					goItem.transform.localPosition = Vector3.zero;

					SkinSlot ss = goItem.GetComponent<SkinSlot>();
					ss.label.text = Localization.Get(skin.displayName);
					ss.go_lock.SetActive(string.IsNullOrEmpty(skin.uniqueKey) ? false : PersistentDataAccessors.IsSkinLocked(skin.uniqueKey));
					ss.skinPanelReference = this;
					ss.currentOffset = i;


					navigator.itemsGraphics.Add(goItem);

					if (skin.comingSoon) {
						goItem.SetAlphaRecirsive(0.5f);
					}
				} else {
					TestFlightUnity.PassCheckpointWithLogError("graphicPrefab is null");
				}
			}
		}

		navigator.StretchItems();

		// switch graph view
		GameObject gameobject = gearPanel.CurrentItemGraphic;
		if (gameobject != null) {
			foreach (Transform child in weaponPanel.transform) {
				GameObject.Destroy(child.gameObject);
			}

			if (graphicItem != null) {
				Destroy(graphicItem);
			}

			graphicItem = Instantiate(gameobject) as GameObject;
			graphicItem.transform.parent = weaponPanel.transform;
			graphicItem.transform.localScale = gameobject.transform.localScale;
			graphicItem.transform.position = gameobject.transform.position;

			Vector3 p = graphicItem.transform.localPosition;
			p.z = 0;
			graphicItem.transform.localPosition = p;
		}

		// read saved skin

		string savedSkinKey = PersistentDataAccessors.GetEquippedSkin(item.itemKey);
		if (!string.IsNullOrEmpty(savedSkinKey)) {
			foreach (WeaponSkin skin in item.availableSkins) {
				if (skin.uniqueKey == savedSkinKey)
					break;
				navigator.Switch(true, true);
			}
		}
		UpdateCurrentSkin();
	}

	private void UpdateCurrentSkin() {
		if (navigator.itemsGraphics == null || navigator.itemsGraphics.Count == 0)
			return;

		WeaponItem currentWeaponItem = (gearPanel.CurrentItem() as WeaponItem);
		GameObject weaponGraph = gearPanel.CurrentItemGraphic;

		int relativeOffset = navigator.currentItem - 1;
		if (relativeOffset < 0) {
			relativeOffset = navigator.itemsGraphics.Count - 1;
		}
		relativeOffset = navigator.itemsGraphics.Count - relativeOffset - 1;
		
		GameObject go = navigator.itemsGraphics[relativeOffset];
		SkinSlot skinSlot = go.GetComponent<SkinSlot>();

		if (relativeOffset >= currentWeaponItem.availableSkins.Length)
			return;

		WeaponSkin selectedSkin = currentWeaponItem.availableSkins[relativeOffset];

		string spriteName = selectedSkin.shopItemSpriteName;

		if (!string.IsNullOrEmpty(spriteName)) {
			if (graphicItem != null) {
				UISprite sprite = graphicItem.GetComponent<UISprite>();
				if (sprite != null) {
					sprite.spriteName = spriteName;
				}
			}
		}

		bool currencyIsSoft = selectedSkin.CurrencyTypeIsSoft;
		float price = selectedSkin.Price;
		int amount = selectedSkin != null && selectedSkin.partPrefab != null ? PersistentDataAccessors.AmountOfItem(selectedSkin.partPrefab) : 0;

		if (PersistentDataAccessors.IsSkinLocked(selectedSkin.uniqueKey)) {
			if (price <= 0f || amount >= selectedSkin.PartsRequired) {
				PersistentDataAccessors.UnlockSkin(selectedSkin.uniqueKey);
#if TARGET_PC
				UIKeyboardCtrlManager.selectDefaultButton(0.1f);
#endif
			}
		}

		bool skinUnlocked = !PersistentDataAccessors.IsSkinLocked(selectedSkin.uniqueKey);
		if (skinUnlocked) {
			amount = selectedSkin.PartsRequired;
		}

		if (selectedSkin.comingSoon) {
			labelStatName.text = Localization.Get("upgrade");
			labelFireRate.text = "+?";
			labelComponents.text = "0" + "/" + "?";

			UnlockButtonActive(false);
			
		} else {
			labelStatName.text = Localization.Get("upgrade");
			if (selectedSkin.Damage == 0) {
				labelStatName.text = Localization.Get("fire rate");
				labelFireRate.text = "+" + selectedSkin.RateOfFire;
			} else {
				labelStatName.text = Localization.Get("damage");
				labelFireRate.text = "+" + selectedSkin.Damage;
			}

			// default weapon
			if (relativeOffset == 0) {
				labelComponents.text = "1" + "/" + "1";
			} else {
				labelComponents.text = Mathf.Min(amount, selectedSkin.PartsRequired) + "/" + selectedSkin.PartsRequired;
			}

			if (!PersistentDataAccessors.IsSkinLocked(selectedSkin.uniqueKey)) {
				// save selected skin
				PersistentDataAccessors.SetEquippedSkin(currentWeaponItem.itemKey, selectedSkin.uniqueKey);

				if (!string.IsNullOrEmpty(spriteName)) {
					if (weaponGraph != null) {
						UISprite currentItemSprite = weaponGraph.GetComponent<UISprite>();
						if (currentItemSprite != null) {
							currentItemSprite.spriteName = spriteName;
						}
					}
				}

				UnlockButtonActive(false);
			} else {
				UnlockButtonActive(true);

				unlockButtonCurrencyIcon.SetSoft(currencyIsSoft);


				unlockButtonPriceLabel.text = selectedSkin.Price.ToString();
				unlockButton.SafeComponent<UIButtonDelegate>().onClickHandler = () => {
					bool wasUnlocked = false;
					if (currencyIsSoft) {
						if (UserPreferences.SoftCurrency >= price) {
							UserPreferences.SoftCurrency -= price;
							wasUnlocked = true;
						}
					} else {
						if (UserPreferences.HardCurrency >= price) {
							UserPreferences.HardCurrency -= price;
							wasUnlocked = true;
						}
					}

					if (wasUnlocked) {
						PersistentDataAccessors.UnlockSkin(selectedSkin.uniqueKey);
						Evt<WeaponSkin>.Dispatch("UserBuySkin", selectedSkin);
						skinSlot.go_lock.SetActive(false);					
						UpdateCurrentSkin();
#if TARGET_PC
						UIKeyboardCtrlManager.selectDefaultButton(0.1f);
#endif
					} else {
						if (purchasePopup != null) {
							purchasePopup.PushPanel(selectedSkin, null);
						}
					}
				};
			}
		}
	}

	private void UnlockButtonActive(bool activeButton) {
		if (unlockButton.activeSelf) {
			if (!activeButton) {
				Destroy(unlockButton.GetComponent<UIButtonDelegate>());
				UnityHelpers.Sequence seq = new UnityHelpers.Sequence(
					new UnityHelpers.EaseExponentialOut(new UnityHelpers.FadeUIPanelTo(0.0f, 0.3f)),
					new UnityHelpers.Call(() => {
					unlockButton.SetActive(false);
				}));
				seq.Start(unlockButton);
			}
		} else {
			if (activeButton) {
				unlockButton.SetActive(true);
				new UnityHelpers.EaseExponentialOut(
					new UnityHelpers.FadeUIPanelTo(1.0f, 0.3f))
					.Start(unlockButton);
			}
		}
	}

	public void SwipeUpDetected() {
		if (!swipeIsAllowed)
			return;

		bool res = navigator.Switch(false);
		if (res) {
			currentPage++;
		}

		if (res && swipeSound)
			NGUITools.PlaySound(swipeSound);
	}

	public void SwipeDownSilent() {
		if (!swipeIsAllowed)
			return;

		bool res = navigator.Switch(true, true);
		if (res) {
			currentPage--;
		}
		
		if (res && swipeSound)
			NGUITools.PlaySound(swipeSound);
	}
	
	public void SwipeDownDetected() {
		
		if (!swipeIsAllowed)
			return;

		bool res = navigator.Switch(true);
		if (res) {
			currentPage--;
		}

		if (res && swipeSound)
			NGUITools.PlaySound(swipeSound);
	}
}
