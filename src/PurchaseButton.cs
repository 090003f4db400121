/*
 * Starts a purchase of one product when clicked and reports the result through four callbacks that
 * the owner assigns. Real-money products go through PMPurchaseController; currency packs first ask
 * NetLogic for the current buy multiplier and purchase only once that reply arrives. Products
 * priced in soft or hard currency are paid for locally with UserPreferences.PurchaseItem, and
 * success or failure is reported at once. productRequest is set while a purchase is pending and
 * cleared by every result handler, and a click while it is set is logged and ignored.
 */
using System;
using UnityEngine;

public class PurchaseButton : MonoBehaviour
{
	public CurrencyIcon currencyIcon;
	public Transform decorationContainer;
	[HideInInspector]
	public Action<PMProductInfo> onPurchaseBegin;
	[HideInInspector]
	public Action<PMProductInfo> onPurchaseCancelled;
	[HideInInspector]
	public Action<PMProductInfo> onPurchaseFail;
	[HideInInspector]
	public Action<PMProductInfo> onPurchaseSuccess;
	public UILabel priceLabel;
	[HideInInspector]
	public PMProductInfo productInfo;
	/// <summary>
	/// Acts as the busy flag for this button: non-null from the start of a purchase until a
	/// success, fail or cancel handler runs.
	/// </summary>
	private PMProductRequest productRequest;
	public UIText titleLabel;
	public UIText valueLabel;
    public UILabel labelDiscount;
    public GameObject DiscountUI;
	public GameObject firstBuyMulti;
	public GameObject buyMulti;

	public void Awake()
	{

	}

	public void OnClick()
	{
		if (productInfo.costCurrencyType == CostCurrencyType.RealMoney)
		{
			_processRealMoney();
		}
		else
		{
			_processOtherCurrency();
		}
	}

	private void _processRealMoney()
	{
		if (productRequest != null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Button should be locked preventing click more than once in this same time.");
			return;
		}

		if (onPurchaseBegin != null)
		{
			onPurchaseBegin(productInfo);
		}

		productRequest = new PMProductRequest(productInfo);
		productRequest.productPurchaseSuccess = OnRequestSuccess;
		productRequest.productPurchaseFail = OnRequestFail;
		productRequest.productPurchaseCancelled = OnRequestCancelled;

		// Currency packs are not purchased here; the request waits for the multiplier reply, and
		// _onBuyCurrencyMultiBeforeBuy starts it then.
		if(productInfo.productType == PMProductType.HardCurrency || productInfo.productType == PMProductType.SoftCurrency)
		{
			NetLogic.Instance.DoSendGetCurrentBuyCurrencyMulti(_onBuyCurrencyMultiBeforeBuy);
		}
		else
		{
			PMPurchaseController.Instance.PurchaseProduct(productRequest);
		}
	}

	private void _processOtherCurrency()
	{
		if (productRequest != null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Button should be locked preventing click more than once in this same time.");
			return;
		}

		bool isPurchaseSucc = false;

		// The price goes into the soft slot with 0 hard, or the reverse for hard currency; any
		// other cost type leaves isPurchaseSucc false and takes the fail path.
		if (productInfo.costCurrencyType == CostCurrencyType.SoftCurrency)
		{
			if (UserPreferences.PurchaseItem((int)productInfo.displayPrice,0))
			{
				isPurchaseSucc = true;
			}
		}
		else if (productInfo.costCurrencyType == CostCurrencyType.HardCurrency)
		{
			if (UserPreferences.PurchaseItem(0,(int)productInfo.displayPrice))
			{
				isPurchaseSucc = true;
			}
		}

		if (isPurchaseSucc)
		{
			if (onPurchaseBegin != null)
			{
				onPurchaseBegin(productInfo);
			}


			// The request exists only so the handlers receive one; OnRequestSuccess runs
			// synchronously, so productRequest is null again before OnClick returns.
			productRequest = new PMProductRequest(productInfo);
			productRequest.productPurchaseSuccess = OnRequestSuccess;
			productRequest.productPurchaseFail = OnRequestFail;
			productRequest.productPurchaseCancelled = OnRequestCancelled;

			OnRequestSuccess (productRequest);
		}
		else
		{
			if (onPurchaseBegin != null)
			{
				onPurchaseBegin(productInfo);
			}


			productRequest = new PMProductRequest(productInfo);
			productRequest.productPurchaseSuccess = OnRequestSuccess;
			productRequest.productPurchaseFail = OnRequestFail;
			productRequest.productPurchaseCancelled = OnRequestCancelled;

			OnRequestFail(productRequest);
		}
	}

	private void OnRequestSuccess(PMProductRequest request)
	{
		// Cleared before the callback runs, so a callback that starts another purchase is not
		// blocked by the busy check.
		productRequest = null;
		if (onPurchaseSuccess != null)
		{
			onPurchaseSuccess(productInfo);
		}
		else
		{
			DDebug.Log("Purchase success but handler was released or not attached.");
		}
	}

	private void OnRequestFail(PMProductRequest request)
	{
		productRequest = null;
		if (onPurchaseFail != null)
		{
			onPurchaseFail(productInfo);
		}
		else
		{
			DDebug.Log("Purchase fail but handler was released or not attached.");
		}
	}

	private void OnRequestCancelled(PMProductRequest request)
	{
		productRequest = null;
		if (onPurchaseCancelled != null)
		{
			onPurchaseCancelled(productInfo);
		}
		else
		{
			DDebug.Log("Purchase was cancelled but handler was released or not attached.");
		}
	}

	/// <summary>
	/// buyMulti shows whenever the multiplier is positive; firstBuyMulti shows only for no previous
	/// purchases and a multiplier of exactly zero. For example, (0, 0f) shows firstBuyMulti only,
	/// and (3, 1.5f) shows buyMulti only.
	/// </summary>
	public void refreshBuyMulti(int buyCount,float curMulti)
	{
		if (buyMulti) 
		{
			buyMulti.SetActive(curMulti > 0f);
		}

		if (firstBuyMulti) 
		{
			firstBuyMulti.SetActive (buyCount == 0 && curMulti.Equals(0f));
		}
	}

	protected void _onBuyCurrencyMultiBeforeBuy(int result)
	{
		// Does nothing if no request is pending when the multiplier reply arrives.
		if (productRequest != null) 
		{
			PMPurchaseController.Instance.PurchaseProduct (productRequest);
		}
	}
}
