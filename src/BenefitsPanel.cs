/// <summary>
/// Sells a bundle identified by ProductID through the store. The buy button starts a store purchase
/// and shows a busy indicator until a result callback hides it. On success the bundle's currency
/// and items are granted locally, and weapons other than desert_eagle are equipped. Coin boosters
/// are refreshed, the NewBenefits flag is saved, and the panel closes with a message. Failure and
/// cancellation only hide the indicator and show the same retry message.
/// </summary>
public class BenefitsPanel : UnityEngine.MonoBehaviour
{
	public int addSoftCurrency;
	public int addHardCurrency;
	public UnityEngine.GameObject exitButton;
	public UnityEngine.GameObject buyButton;
	public System.Collections.Generic.List<GearItem> boughtItems = new System.Collections.Generic.List<GearItem>();
	public string ProductID;
	public UnityEngine.GameObject operationInProgressNotification;
	/// <summary>
	/// The button handlers are wired once, when the component first starts.
	/// </summary>
	public void Start()
	{
		this.exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickExit);
		this.buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickBuy);
	}
	private void OnClickExit()
	{
		base.gameObject.GetComponent<UIPlayTween>().Play(false);
	}
	private void OnClickBuy()
	{
		PMProductInfo pMProductInfo = PMPurchaseController.Instance.ProductInfoForID(this.ProductID);
		// An unknown product ID makes the click do nothing.
		if (pMProductInfo == null)
		{
			return;
		}
		PMProductRequest request = new PMProductRequest(pMProductInfo)
		{
			productPurchaseSuccess = new PMProductRequest.OnPurchaseFinishedAction(this.OnRequestSuccess),
			productPurchaseFail = new PMProductRequest.OnPurchaseFinishedAction(this.OnRequestFail),
			productPurchaseCancelled = new PMProductRequest.OnPurchaseFinishedAction(this.OnRequestCancel)
		};
		PMPurchaseController.Instance.PurchaseProduct(request);
		this.ShowOperationInProgressNotification();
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
	private void OnRequestSuccess(PMProductRequest request)
	{
		this.HideOperationInprogressNotification();
		// Passes 0 in the slot where DestructionPanel passes its price, because payment already
		// went through the store. The return value is not checked.
		PersistentDataAccessors.BuyItem(0, 0, this.addSoftCurrency, this.addHardCurrency, this.boughtItems.ToArray());
		foreach (GearItem current in this.boughtItems)
		{
			// Weapons are equipped in list order, so the last qualifying weapon ends up in the
			// slot, and OnWeaponChanged fires once per such weapon.
			if (current is WeaponItem && current.itemKey != "desert_eagle")
			{
				PersistentDataAccessors.EquipItemToSlot("weapon", current.itemKey);
				Evt.Dispatch("OnWeaponChanged");
			}
			else if (current is CoinBooster)
			{
				ScoreManager.Instance.RefreshCoinBooster();
			}
		}
		// The flag is stored and saved before OnFeatureChanged is dispatched.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewBenefits", true);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		Evt.Dispatch("OnFeatureChanged");
		base.gameObject.SafeComponent<UIPlayTween>().Play(false);
		GlobalTalkingDate.DateCount("Count", "XinShouFL", 0, 0);
		string message = string.Empty;
		// The success message names the product by its localized name.
		string message2 = "充值成功\n\n获得" + Localization.Get(request.productInfo.name);
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, message2, true, false);
	}
	private void OnRequestFail(PMProductRequest request)
	{
		this.HideOperationInprogressNotification();
		string message = string.Empty;
		string message2 = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, message2, true, false);
	}
	private void OnRequestCancel(PMProductRequest request)
	{
		this.HideOperationInprogressNotification();
		string message = string.Empty;
		string message2 = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, message2, true, false);
	}
	private void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	private void OnDisable()
	{
	}
}
