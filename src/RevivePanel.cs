/*
 * Revive screen shown after the player dies. On enable it counts the rebirth items the player owns
 * and shows either the free revive button or the paid one. The paid path looks up ProductID in
 * PMPurchaseController, pauses the QuickReviveProgress countdown and shows ui_progress until a
 * success, failure or cancel callback arrives. Success grants the product's currencies and items
 * and revives the player. Failure or cancel resumes the countdown and flashes the failure message.
 * NotEnoughCoins and reviveFailed share one popup object and one pending hide action.
 */
using UnityEngine;

public class RevivePanel : MonoBehaviour
{
	public GameObject notEnoughCoins;
	public UIText currentRebirthCount;
	public GameObject btnRevive;

	public GameObject btnReviveMoney;

	/// <summary>
	/// Pending hide of the notEnoughCoins popup, held so that a new flash can abort the old one
	/// instead of letting it hide the popup early.
	/// </summary>
	private UnityHelpers.Action notEnoughCoinsAction;

	/// <summary>
	/// Key passed to PMPurchaseController.ProductInfoForID twice: when buying, and again when
	/// granting the rewards on success.
	/// </summary>
	public string ProductID;
	public GameObject ui_progress;

	public QuickReviveProgress progress;

	public GameObject label_reviveFailed;
	public GameObject label_notenoughHard;
	public GameObject icon_eagle;

	private void Awake()
	{
		if (notEnoughCoins != null)
		{
			notEnoughCoins.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the popup in its not-enough-currency form and hides it 0.5 s later. A second call
	/// within that time aborts the first timer, so the popup stays up a full 0.5 s after the latest
	/// call. The three labels are switched only when all three are assigned.
	/// </summary>
	public void NotEnoughCoins()
	{
		if (notEnoughCoins != null)
		{
			if (notEnoughCoinsAction != null)
			{
				notEnoughCoinsAction.Abort();
				notEnoughCoinsAction = null;
			}

			notEnoughCoins.SetActive(true);
			if (label_notenoughHard && label_reviveFailed && icon_eagle)
			{
				label_reviveFailed.SetActive(false);
				label_notenoughHard.SetActive(true);
				icon_eagle.SetActive(true);
			}
			notEnoughCoinsAction = new UnityHelpers.Sequence(
				                   new UnityHelpers.DelayTime(0.5f),
				                   new UnityHelpers.Call(() => {
				                       notEnoughCoinsAction = null;
				                       notEnoughCoins.SetActive(false);
				                   })
			                   );
			notEnoughCoinsAction.Start(notEnoughCoins);
		}
	}

	/// <summary>
	/// Same timed popup as NotEnoughCoins, but with the failure label shown and the hard-currency
	/// label and icon hidden.
	/// </summary>
	public void reviveFailed()
	{
		if (notEnoughCoins != null)
		{
			if (notEnoughCoinsAction != null)
			{
				notEnoughCoinsAction.Abort();
				notEnoughCoinsAction = null;
			}

			notEnoughCoins.SetActive(true);
			if (label_notenoughHard && label_reviveFailed && icon_eagle)
			{
				label_reviveFailed.SetActive(true);
				label_notenoughHard.SetActive(false);
				icon_eagle.SetActive(false);
			}
			notEnoughCoinsAction = new UnityHelpers.Sequence(
				new UnityHelpers.DelayTime(0.5f),
				new UnityHelpers.Call(() => {
					notEnoughCoinsAction = null;
					notEnoughCoins.SetActive(false);
				})
			);
			notEnoughCoinsAction.Start(notEnoughCoins);
		}
	}
	
	void OnEnable()
	{
		// When no RebirthItem is found, count stays 0, which selects the paid button below.
		RebirthItem r = EquipmentManager.Instance.GetPowerupItem<RebirthItem>();
		int count = 0;
		if (r)
		{
			// player has gear item of class RebirthItem
			count = PersistentDataAccessors.AmountOfItem(r);
		}
		if (currentRebirthCount)
		{
			currentRebirthCount.text = count.ToString();
		}
		
		if (btnReviveMoney)
		{
			// Exactly one of the two buttons ends up active: a count of 0 shows the paid button,
			// and 1 or more shows the free one.
			btnReviveMoney.SetActive(count <= 0 );
		}

		if (btnRevive)
		{
			btnRevive.SetActive(count > 0 );
		}		
		if(progress)
			progress.progressPaused = false;

		UIKeyboardCtrlManager.selectDefaultButton(0.5f);
	}
	
	void OnDisable()
	{

	}
	
	void onReviveByMoney()
	{
	}

	public void OnClickBuy()
	{
		// The countdown stays paused while the purchase is open; the fail and cancel handlers
		// resume it.
		progress.progressPaused = true;
		PMProductInfo pinfo = PMPurchaseController.Instance.ProductInfoForID(ProductID);
		if(pinfo == null)
			return;
		PMProductRequest req = new PMProductRequest(pinfo);
		
		req.productPurchaseSuccess += OnRequestSuccess;
		req.productPurchaseFail += OnRequestFail;
		req.productPurchaseCancelled += OnRequestCancel;

		PMPurchaseController.Instance.PurchaseProduct(req);
		
		ShowOperationInProgressNotification();
	}
	
	private void ShowOperationInProgressNotification()
	{
		if (ui_progress != null)
		{
			ui_progress.SetActive(true);
		}
	}
	
	private void HideOperationInprogressNotification()
	{
		if (ui_progress != null)
		{
			ui_progress.SetActive(false);
		}
	}
	
	private void OnRequestSuccess(PMProductRequest request)
	{
		HideOperationInprogressNotification();
		PMProductInfo pinfo = PMPurchaseController.Instance.ProductInfoForID(ProductID);
		
		// The first two arguments are zero, and the product's soft and hard currency amounts are
		// cast to int.
		PersistentDataAccessors.BuyItem(0, 0, (int)pinfo.goodbags_addSoft, (int)pinfo.goodbags_addHard, pinfo.goodbags_addItem.ToArray());
		foreach(GearItem item in pinfo.goodbags_addItem)
		{
			// Bought weapons are equipped to the "weapon" slot at once, except one with key
			// "desert_eagle". Each equip dispatches OnWeaponChanged.
			if(item is WeaponItem && item.itemKey != "desert_eagle")
			{
				PersistentDataAccessors.EquipItemToSlot("weapon", item.itemKey);
				Evt.Dispatch("OnWeaponChanged");
			}
			else if (item is CoinBooster)
			{
				ScoreManager.Instance.RefreshCoinBooster();
			}
		}
		
		UIKeyboardCtrlManager.hideUIPointer();
		UnityHelpers.MonoSingleton<PlayerManager>.instance.InternalRevivePlayer();
	}
	
	private void OnRequestFail(PMProductRequest request)
	{
		progress.progressPaused = false;
		HideOperationInprogressNotification();
		reviveFailed();
	}
	
	private void OnRequestCancel(PMProductRequest request)
	{
		progress.progressPaused = false;
		HideOperationInprogressNotification();
		reviveFailed();
	}
}
