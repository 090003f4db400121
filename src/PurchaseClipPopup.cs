/*
 * Shows a not-enough-currency popup that can buy the missing amount. PushPanel stores the required
 * amount, the currency kind and the callbacks, then UpdateView wires the buttons and fills the
 * view; if no products are defined, the cancel callback runs and the popup closes at once. Buy
 * closes the popup and either sets gearPanel's requested tab or requests a product that covers the
 * shortfall, with a busy notice shown until the store answers. The purchase callbacks credit the
 * currency and then raise "ShowConfirmBox", whose confirm runs onSuccess or onCancel.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using ExtensionMethods;

public class PurchaseClipPopup : MonoBehaviour
{
	public GameObject titleNotEnoughCoins;
	public GameObject titleNotEnoughEagles;
	public GameObject buyButton;
	public GameObject exitButton;
	
	private int neededTypeCurrency;
	private bool currencyTypeIsSoft = true;
	private EvtDelegate onSuccess;
	private EvtDelegate onCancel;
	
	public CurrencyIcon[] currencyIcons;
	
	private UIPanel uiPanel;
	
	public GearLogic gearPanel;
	public UIText labelNeededCurrency;
	public GameObject operationInProgressNotification;
	
	void Awake()
	{
		uiPanel = GetComponent<UIPanel>();
	}
	
	public void PushPanel(int neededCurrency, 
	                      bool currencyIsSoft,
	                      EvtDelegate cbSuccess, 
	                      EvtDelegate cbCancel)
	{
		neededTypeCurrency = neededCurrency;
		currencyTypeIsSoft = currencyIsSoft;
		
		onSuccess = cbSuccess;
		onCancel = cbCancel;
		
		gameObject.SetActive(true);
		
		UIKeyboardCtrlManager.selectDefaultButton();
		
		// On failure cbCancel runs before the popup is hidden, and the fade-in never starts.
		if (UpdateView() == false)
		{
			if (cbCancel != null)
			{
				cbCancel();
			}
			
			gameObject.SetActive(false);
			return;
		}
		
		if (uiPanel != null)
		{
			uiPanel.alpha = 0;

			UnityHelpers.FadeUIPanelTo fadeOut = new UnityHelpers.FadeUIPanelTo(1.0f, 0.25f);
			fadeOut.Start(gameObject);
		}
	}
	
	void PopPanel()
	{
		if (uiPanel != null)
		{
			uiPanel.alpha = 1;

			UnityHelpers.FadeUIPanelTo fadeOut = new UnityHelpers.FadeUIPanelTo(0.0f, 0.25f);
			UnityHelpers.Sequence sequence2 = new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[] {
				fadeOut, 
				new UnityHelpers.Call(() => { gameObject.SetActive(false); })
			});
			sequence2.Start(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}

		UIKeyboardCtrlManager.selectDefaultButton();
	}
		
	bool UpdateView()
	{
		// The handlers are reassigned on every push, replacing any set by an earlier one.
		buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickBuy;
		exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickExit;
		
		foreach (CurrencyIcon i in currencyIcons)
		{
			if (i != null)
			{
				i.SetSoft(currencyTypeIsSoft);
			}
		}
		
		// A null or empty product list means nothing can be bought, so PushPanel treats it as a
		// failure.
		PMProductInfo[] allProducts = PMPurchaseController.Instance.GetAllDefinedProducts();
		if (allProducts == null || allProducts.Length == 0)
		{
			return false;
		}
		
		labelNeededCurrency.text = neededTypeCurrency.ToString();
		titleNotEnoughCoins.SetActive(currencyTypeIsSoft);
		titleNotEnoughEagles.SetActive(!currencyTypeIsSoft);
		return true;
	}
	
	void OnClickBuy()
	{
		PopPanel();
		
		//如果是通过礼包菜单调用的充值, 充值后不需要再调用该界面弹出楼
		if (gearPanel != null)
		{
			// With a gearPanel assigned, no purchase is made here; only its requestTabIndex is set
			// to 3.
			gearPanel.requestTabIndex = 3;
		}
		else
		{				
			// Requests only the shortfall in the chosen currency: needing 500 coins while holding
			// 320 passes 180 to ProductInfoForCurrency.
			Purchase(neededTypeCurrency - (currencyTypeIsSoft ? (int)UserPreferences.SoftCurrency : (int)UserPreferences.HardCurrency),
		         currencyTypeIsSoft);
		}
	}
	
	void OnClickExit()
	{
		PopPanel();
		
		if (onCancel != null)
			onCancel();
	}
	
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
	
	#region Puchase module
	void Purchase(int neededCurrency, bool currencyIsSoft)
	{
		PMProductInfo productInfo = PMPurchaseController.Instance.ProductInfoForCurrency(neededCurrency, currencyIsSoft);
		// When no product fits, the method returns without a notification or any callback.
		if (productInfo == null)
			return;
		PMProductRequest request = new PMProductRequest(productInfo);
		request.productPurchaseSuccess = OnPurchaseSuccess;
		request.productPurchaseFail = OnPurchaseFail;
		request.productPurchaseCancelled = OnPurchaseCanceled;
		// The busy notice appears after the request is sent, and each purchase callback hides it.
		PMPurchaseController.Instance.PurchaseProduct(request);

		ShowOperationInProgressNotification();
	}
	
	void OnPurchaseSuccess(PMProductRequest request)
	{
		// The product's value is added to the balance that its type names and then saved; other
		// product types are not credited.
		switch (request.productInfo.productType)
		{
			case PMProductType.SoftCurrency:
				UserPreferences.SoftCurrency += request.productInfo.value;
				ObscuredPrefs.Save();
				break;
				
			case PMProductType.HardCurrency:
				UserPreferences.HardCurrency += request.productInfo.value;
				ObscuredPrefs.Save();
				break;
		}
		
		// The success event is dispatched before the confirm box, which MessageBox handles;
		// onSuccess runs only when the player confirms.
		Evt.Dispatch("OnProductPurchaseSuccess");
		HideOperationInprogressNotification();
		
		string title = string.Empty;
		string strInfo = "充值成功\n\n获得" + request.productInfo.value + (request.productInfo.productType == PMProductType.SoftCurrency ? "金币" : "金鹰");
		Evt<string, System.Action<GameObject>>.Dispatch("ShowConfirmBox", strInfo, 
			(GameObject o) =>
		{
			if (onSuccess != null)
			{
				onSuccess();
			}
		}
		);

	}
	
	void OnPurchaseFail(PMProductRequest request)
	{
		HideOperationInprogressNotification();
		string title = string.Empty;
		// Failure and cancellation show the same retry message, and both lead to onCancel on
		// confirm.
		string strInfo = "充值失败!\n\n请再试一次";
		Evt<string, System.Action<GameObject>>.Dispatch("ShowConfirmBox", strInfo, 
			(GameObject o) =>
		{
			if (onCancel != null)
			{
				onCancel();
			}
		}
		);
	}
	
	void OnPurchaseCanceled(PMProductRequest request)
	{
		HideOperationInprogressNotification();
		string title = string.Empty;
		string strInfo = "充值失败!\n\n请再试一次";
		Evt<string, System.Action<GameObject>>.Dispatch("ShowConfirmBox", strInfo, 
			(GameObject o) =>
		{
			if (onCancel != null)
			{
				onCancel();
			}
		}
		);
	}
	#endregion
}
