/*
 * A popup that sells a clip for 1 hard currency or a mega clip for 10. PushPanel stores the
 * caller's three callbacks, wires the buttons and plays the open tween. Each buy button either
 * pays from the balance, saves prefs, fires its callback and plays the close tween, or, when the
 * player is short, opens a purchase popup for the missing amount. A confirmed purchase goes
 * through the purchase controller, which reports back to one of three handlers.
 */
using UnityEngine;
using ExtensionMethods;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReplenishClipPopup : MonoBehaviour {

	static readonly int clipCurrency    = 1;
	static readonly int megaClipCurrency = 10;

	private EvtDelegate onCancel;
	private EvtDelegate onBoughtClip;
	private EvtDelegate onBoughtMegaClip;
	
	public GameObject exitButton;
	public GameObject clipButton;
	public GameObject megaClipButton;

	public PurchasePopup purchasePopup;

	public GameObject operationInProgressNotification;
	
	
	/// <summary>
	/// Call this before the buttons are used, because the click handlers are wired only here. A
	/// later call replaces the stored callbacks.
	/// </summary>
	public void PushPanel(EvtDelegate cbBoughtClip, EvtDelegate cbBoughtMegaClip, EvtDelegate cbCancel)
	{
		onCancel = cbCancel;
		onBoughtClip = cbBoughtClip;
		onBoughtMegaClip = cbBoughtMegaClip;

		exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickExit;
		clipButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickClip;
		megaClipButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickMegaClip;

		GetComponent<UIPlayTween>().Play(true);
	}	
	
	private void OnClickExit()
	{
		if(onCancel != null)
			onCancel();
		GetComponent<UIPlayTween>().Play(false);
	}
	
	private void OnClickClip()
	{
		if(UserPreferences.HardCurrency >= clipCurrency){
			UserPreferences.HardCurrency -= clipCurrency;

			GlobalTalkingDate.DateCount("Consume","DanJiaYC",0,clipCurrency);
			
			ObscuredPrefs.Save();

            if (onBoughtClip != null)
                onBoughtClip();
			GetComponent<UIPlayTween>().Play(false);
		}
		else{
			//Pop-up purchasing
			if(purchasePopup != null){
				// The popup receives the shortfall, for example 1 − 0 = 1 with an empty balance.
				// The delegate computes it again from the balance at the moment it runs.
				purchasePopup.PushPanel(clipCurrency - (int)UserPreferences.HardCurrency, false, null
				  , delegate(){
					     Purchase(clipCurrency  - (int)UserPreferences.HardCurrency , false);
				       });
			}
		}
	}
	
	private void OnClickMegaClip()
	{
		if(UserPreferences.HardCurrency >= megaClipCurrency){
			UserPreferences.HardCurrency -= megaClipCurrency;

			GlobalTalkingDate.DateCount("Consume","DanJiaWX",0,megaClipCurrency);
			ObscuredPrefs.Save();
				if(onBoughtMegaClip != null)
					onBoughtMegaClip();
			GetComponent<UIPlayTween>().Play(false);
		}
		else{
			//Pop-up purchasing
			if(purchasePopup != null){
					// Example: with 3 hard currency the popup is given 10 − 3 = 7 for a mega clip.
					purchasePopup.PushPanel(megaClipCurrency - (int)UserPreferences.HardCurrency , false, null
				  , delegate(){
					Purchase( megaClipCurrency - (int)UserPreferences.HardCurrency , false);
				});
			}
		}
	}
	
	void ShowOperationInProgressNotification ()
	{
		if (operationInProgressNotification != null)
		{
			operationInProgressNotification.SetActive (true);
			NGUIHelpers.RefreshPanelForGameObject (operationInProgressNotification);
		}
	}

	void HideOperationInprogressNotification ()
	{
		if (operationInProgressNotification != null)
		{
			operationInProgressNotification.SetActive (false);
			NGUIHelpers.RefreshPanelForGameObject (operationInProgressNotification);
		}
	}
	/// <summary>
	/// Asks the controller for a product that covers the needed amount. If none exists, nothing
	/// happens and no notification appears. Otherwise the request's three outcomes are routed to
	/// the handlers below, and the progress notification stays up until one of them hides it.
	/// </summary>
	void Purchase(int neededCurrency, bool currencyIsSoft)
	{
		PMProductInfo productInfo = PMPurchaseController.Instance.ProductInfoForCurrency (neededCurrency, currencyIsSoft);
		
		if (productInfo == null)
						return;

		PMProductRequest productRequest = new PMProductRequest(productInfo);
		productRequest.productPurchaseSuccess = OnPurchaseSuccess;
		productRequest.productPurchaseFail = OnPurchaseFail;
		productRequest.productPurchaseCancelled = OnPurchaseCanceled;
		PMPurchaseController.Instance.PurchaseProduct(productRequest);
		ShowOperationInProgressNotification ();
	}
	
	/// <summary>
	/// Only credits the purchased currency. The clip itself is not bought here, so the player has
	/// to press the clip button again.
	/// </summary>
	void OnPurchaseSuccess( PMProductRequest request )
	{
		switch ( request.productInfo.productType )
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
		
		Evt.Dispatch("OnProductPurchaseSuccess");
		
		HideOperationInprogressNotification ();
		string title = string.Empty;
		// The text suffix depends on whether the product type's integer value is 0.
		string text = "充值成功\n\n获得" + request.productInfo.value + ((int)request.productInfo.productType == 0 ? "金币" : "金鹰");
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, text, true, false);
	}
	
	void OnPurchaseFail( PMProductRequest request )
	{
		HideOperationInprogressNotification ();
		
		string title = string.Empty;
		string text = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, text, true, false);
	}
	
	void OnPurchaseCanceled( PMProductRequest request )
	{
		HideOperationInprogressNotification ();
		
		string title = string.Empty;
		string text = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, text, true, false);
	}
}
