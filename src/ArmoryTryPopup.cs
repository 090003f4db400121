/// <summary>
/// Shows a discounted offer to buy the weapon the player is trying, priced at 70% of its list
/// price. PushPanel stores the weapon and callbacks, fills the labels and icon through UpdateView,
/// and plays the open tween. The buy button tries to spend the currency through
/// PersistentDataAccessors.BuyItem. If that succeeds, it equips the weapon, refreshes a coin
/// booster found among the bonus items, runs onSuccess and closes. If it fails, it either flashes a
/// short warning or opens a purchase popup that leads to a store purchase of the missing amount.
/// Store results come back through the three OnPurchase callbacks, which hide the busy indicator
/// and show a message box.
/// </summary>
public class ArmoryTryPopup : UnityEngine.MonoBehaviour
{
	private static readonly char sep = System.IO.Path.AltDirectorySeparatorChar;
	/// <summary>
	/// Resources path prefix for the icon prefabs, joined with the alternate separator character.
	/// UpdateView appends the weapon's gameObjectName to it.
	/// </summary>
	private static readonly string pathToNameTags = "Prefabs" + ArmoryTryPopup.sep + "GUI" + ArmoryTryPopup.sep + "items" + ArmoryTryPopup.sep;
	/// <summary>
	/// Holds the running flash sequence for the warning, so that a repeat click can abort it before
	/// a new one starts.
	/// </summary>
	private UnityHelpers.Action notEnoughAction;
	/// <summary>
	/// Discounted price, computed once per PushPanel. The labels, BuyItem and the shortfall amount
	/// all reuse it.
	/// </summary>
	private int neededCurrency;
	private WeaponItem weaponItem;
	private EvtDelegate onCancel;
	private EvtDelegate onSuccess;
	public PurchasePopup purchasePopup;
	public UnityEngine.GameObject buyButton;
	public UnityEngine.GameObject exitButton;
	public UILabel labelCostPrice;
	public UILabel labelReducePrice;
	public UILabel labelArmoryName;
	public UISprite weaponIcon;
	public UnityEngine.AudioClip itemBoughtSound;
	public UnityEngine.GameObject operationInProgressNotification;
	public UnityEngine.GameObject notEnoughEagles;
	/// <summary>
	/// Bonus items granted with the weapon. presentNums is read by the same index, so an item with
	/// no matching count entry is skipped when boosters are refreshed.
	/// </summary>
	public System.Collections.Generic.List<GearItem> presentItems = new System.Collections.Generic.List<GearItem>();
	public System.Collections.Generic.List<int> presentNums = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Must be called before the buttons do anything, because UpdateView wires their handlers and
	/// every later step reads weaponItem and neededCurrency.
	/// </summary>
	public void PushPanel(WeaponItem trailWeapon, EvtDelegate cbSuccess, EvtDelegate cbCancel)
	{
		this.weaponItem = trailWeapon;
		// Rounds 70% of the price to the nearest integer by adding 0.5 before truncating. A price
		// of 125 gives 87.5 + 0.5 = 88. A price of 100 gives 70.5, which casts to 70.
		this.neededCurrency = (int)((float)trailWeapon.Price * 0.7f + 0.5f);
		this.onSuccess = cbSuccess;
		this.onCancel = cbCancel;
		this.UpdateView();
		base.GetComponent<UIPlayTween>().Play(true);
	}
	private void UpdateView()
	{
		// Handlers are assigned again on each push, so they replace earlier ones rather than
		// stacking.
		this.buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickBuy);
		this.exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickExit);
		this.labelCostPrice.text = this.weaponItem.Price.ToString();
		this.labelReducePrice.text = this.neededCurrency.ToString();
		this.labelArmoryName.text = this.weaponItem.gearName.ToUpper();
		// Loads the weapon's icon prefab only to copy its atlas and sprite name. The temporary
		// instance is destroyed right after.
		UnityEngine.GameObject original = UnityEngine.Resources.Load(ArmoryTryPopup.pathToNameTags + this.weaponItem.gameObjectName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(original) as UnityEngine.GameObject;
		if (gameObject != null)
		{
			this.weaponIcon.atlas = gameObject.GetComponent<UISprite>().atlas;
			this.weaponIcon.spriteName = gameObject.GetComponent<UISprite>().spriteName;
			UISpriteData atlasSprite = this.weaponIcon.GetAtlasSprite();
			// Sizes the icon to the sprite's native pixel size, then halves it through the
			// transform scale.
			this.weaponIcon.SetDimensions(atlasSprite.width, atlasSprite.height);
			this.weaponIcon.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 1f);
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	private void OnClickBuy()
	{
		// A false result sends control to the shortfall path, which measures the gap against the
		// held hard currency.
		if (!PersistentDataAccessors.BuyItem(0, this.neededCurrency, this.weaponItem, this.presentItems, this.presentNums))
		{
			// With no purchase popup, or with in-game purchasing turned off, only the brief
			// warning is shown.
			if (this.purchasePopup == null || !Global.Instance.LocalMisc.PurchaseInGame)
			{
				this.ShowNotEnoughEagles();
			}
			else
			{
				// Requests the shortfall, e.g. a price of 88 with 30 held asks for 58.
				// HardCurrency is read again inside the callback, so the store request uses the
				// balance at the time of that callback.
				this.purchasePopup.PushPanel(this.neededCurrency - (int)UserPreferences.HardCurrency, false, null, delegate
				{
					this.Purchase(this.neededCurrency - (int)UserPreferences.HardCurrency, false);
				});
			}
		}
		else
		{
			// The bought weapon goes straight into the weapon slot.
			PersistentDataAccessors.EquipItemToSlot("weapon", this.weaponItem.itemKey);
			for (int i = 0; i < this.presentItems.Count; i++)
			{
				if (i < this.presentNums.Count && this.presentItems[i] is CoinBooster)
				{
					ScoreManager.Instance.RefreshCoinBooster();
				}
			}
			if (this.itemBoughtSound != null)
			{
				NGUITools.PlaySound(this.itemBoughtSound);
			}
			if (this.onSuccess != null)
			{
				this.onSuccess.Invoke();
			}
			// onSuccess has already run by the time the close tween starts.
			base.GetComponent<UIPlayTween>().Play(false);
		}
	}
	private void OnClickExit()
	{
		if (this.onCancel != null)
		{
			this.onCancel.Invoke();
		}
		base.GetComponent<UIPlayTween>().Play(false);
	}
	private void ShowOperationInProgressNotification()
	{
		if (this.operationInProgressNotification != null)
		{
			this.operationInProgressNotification.SetActive(true);
			NGUIHelpers.RefreshPanelForGameObject(this.operationInProgressNotification);
		}
	}
	private void HideOperationInprogressNotification()
	{
		if (this.operationInProgressNotification != null)
		{
			this.operationInProgressNotification.SetActive(false);
			NGUIHelpers.RefreshPanelForGameObject(this.operationInProgressNotification);
		}
	}
	/// <summary>
	/// Asks the purchase controller for a product that covers the amount in the given currency
	/// type. If there is none, nothing happens and no busy indicator appears.
	/// </summary>
	private void Purchase(int neededCurrency, bool currencyIsSoft)
	{
		PMProductInfo pMProductInfo = PMPurchaseController.Instance.ProductInfoForCurrency(neededCurrency, currencyIsSoft);
		if (pMProductInfo == null)
		{
			return;
		}
		PMProductRequest request = new PMProductRequest(pMProductInfo)
		{
			productPurchaseSuccess = new PMProductRequest.OnPurchaseFinishedAction(this.OnPurchaseSuccess),
			productPurchaseFail = new PMProductRequest.OnPurchaseFinishedAction(this.OnPurchaseFail),
			productPurchaseCancelled = new PMProductRequest.OnPurchaseFinishedAction(this.OnPurchaseCanceled)
		};
		PMPurchaseController.Instance.PurchaseProduct(request);
		// The busy indicator stays up until one of the three result callbacks hides it.
		this.ShowOperationInProgressNotification();
	}
	private void OnPurchaseSuccess(PMProductRequest request)
	{
		// Credits the product's value to the matching balance and saves the prefs. Other product
		// types credit nothing here but still get the event and the message.
		switch (request.productInfo.productType)
		{
		case PMProductType.SoftCurrency:
			UserPreferences.SoftCurrency += request.productInfo.value;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			break;
		case PMProductType.HardCurrency:
			UserPreferences.HardCurrency += request.productInfo.value;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			break;
		}
		Evt.Dispatch("OnProductPurchaseSuccess");
		GlobalTalkingDate.DateCount("Count", "XianShiDZ", 0, 0);
		this.HideOperationInprogressNotification();
		string message = string.Empty;
		// The message joins a fixed prefix, the credited amount and a currency label chosen by
		// product type.
		string text = string.Concat(new object[]
		{
			"充值成功\n\n获得",
			request.productInfo.value,
			(request.productInfo.productType != PMProductType.SoftCurrency) ? "金鹰" : "金币"
		});
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, text, true, false);
	}
	private void OnPurchaseFail(PMProductRequest request)
	{
		this.HideOperationInprogressNotification();
		string message = string.Empty;
		string message2 = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, message2, true, false);
	}
	private void OnPurchaseCanceled(PMProductRequest request)
	{
		this.HideOperationInprogressNotification();
		string message = string.Empty;
		string message2 = "充值失败!\n\n请再试一次";
		// Cancelling shows the same message box as a failed purchase.
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, message2, true, false);
	}
	/// <summary>
	/// Shows the warning for 0.5 s. Any earlier sequence is aborted first, so repeated clicks
	/// restart the timer instead of hiding the warning early.
	/// </summary>
	private void ShowNotEnoughEagles()
	{
		if (this.notEnoughEagles != null)
		{
			if (this.notEnoughAction != null)
			{
				this.notEnoughAction.Abort();
				this.notEnoughAction = null;
			}
			this.notEnoughEagles.SetActive(true);
			this.notEnoughAction = new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[]
			{
				new UnityHelpers.DelayTime(0.5f),
				new UnityHelpers.Call(delegate
				{
					// The field is cleared before hiding, so a later call does not abort a
					// sequence that has already finished.
					this.notEnoughAction = null;
					this.notEnoughEagles.SetActive(false);
				})
			});
			this.notEnoughAction.Start(this.notEnoughEagles);
		}
	}
	private void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	/// <summary>
	/// On close, focus returns to a default button if a menu is still up; otherwise the keyboard
	/// pointer is hidden.
	/// </summary>
	private void OnDisable()
	{
		if (UIKeyboardCtrlManager.isInMenu())
		{
			UIKeyboardCtrlManager.selectDefaultButton(0.3f);
		}
		else
		{
			UIKeyboardCtrlManager.hideUIPointer();
		}
	}
}
