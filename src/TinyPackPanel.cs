/*
 * Sells a one-off item bundle through the purchase controller. The buy button looks up the product
 * by ID, using a separate ID on one channel, and starts the purchase behind a progress
 * notification that each outcome handler hides. On success the listed items are granted with their
 * counts, weapons are equipped, coin boosters refresh the score manager, a TinyPack flag is saved
 * and the panel closes.
 */
using UnityEngine;
using System.Collections.Generic;
using ExtensionMethods;
using CodeStage.AntiCheat.ObscuredTypes;

public class TinyPackPanel : MonoBehaviour {

	public GameObject exitButton;
	public GameObject buyButton;
	public string ProductID;
	public string ProductID4MI;

	public GameObject operationInProgressNotification;
	
	public List<GearItem> boughItems = new List<GearItem>();
	public List<int> boughNums = new List<int>();
	
	void Start () 
	{
		exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickExit;
		buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickBuy;
	}
	
	void OnClickExit()
	{
		gameObject.GetComponent<UIPlayTween>().Play (false);
	}
	
	void OnClickBuy()
	{
		// On the MI channel the second lookup replaces the first even if it returns null, and in
		// that case the click does nothing.
		PMProductInfo productInfo = PMPurchaseController.Instance.ProductInfoForID (ProductID);

		if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI) 
		{
						productInfo = PMPurchaseController.Instance.ProductInfoForID (ProductID4MI);
				}
		
		if (productInfo == null)
			return;
		
		PMProductRequest productRequest = new PMProductRequest(productInfo);
		productRequest.productPurchaseSuccess = OnRequestSuccess;
		productRequest.productPurchaseFail = OnRequestFail;
		productRequest.productPurchaseCancelled = OnRequestCancel;
		PMPurchaseController.Instance.PurchaseProduct(productRequest);
		ShowOperationInProgressNotification ();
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

	void OnRequestSuccess( PMProductRequest request)
	{
		HideOperationInprogressNotification ();
		
		PersistentDataAccessors.BuyItem (0, 0, boughItems,boughNums);
		
		foreach (GearItem boughItem in boughItems) 
		{
			// Weapons are equipped in list order, with one OnWeaponChanged event per weapon. The
			// item with key desert_eagle is not equipped.
			if(boughItem is WeaponItem && boughItem.itemKey != "desert_eagle")
			{
				PersistentDataAccessors.EquipItemToSlot (GameConsts.SLOT_WEAPON, boughItem.itemKey);
				Evt.Dispatch ("OnWeaponChanged");
			}			
			else if(boughItem is CoinBooster)
			{
				ScoreManager.Instance.RefreshCoinBooster();
			}
		}
		
		// Saved together with the granted items by the Save call that follows.
		ObscuredPrefs.SetBool("TinyPack", true);
		ObscuredPrefs.Save ();
		
		Evt.Dispatch("OnFeatureChanged");
		
		gameObject.SafeComponent<UIPlayTween>().Play (false);
		
		string title = string.Empty;
		// The product name is passed through Localization before it is shown.
		string text = "充值成功\n\n获得" + Localization.Get(request.productInfo.name);
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, text, true, false);
		
		GlobalTalkingDate.DateCount("Count","YiMaoLB",0,0);
	}
	
	void OnRequestFail( PMProductRequest request ){
		HideOperationInprogressNotification ();
		
		string title = string.Empty;
		string text = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, text, true, false);
	}
	
	void OnRequestCancel( PMProductRequest request ){
		HideOperationInprogressNotification ();
		
		string title = string.Empty;
		string text = "充值失败!\n\n请再试一次";
		Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", title, text, true, false);
	}
	
	void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	void OnDisable()
	{
	}
}
