using UnityEngine;

public class PurchasePopup : MonoBehaviour {
	
	private int neededTypeCurrency;

	private EvtDelegate onOkButton = null;
	private EvtDelegate onSuccess = null;
	private UIPanel uiPanel = null;
	
	public GameObject titleNotEnoughCoins;
	public GameObject titleNotEnoughEagles;
	public GameObject buyButton;
	public GameObject exitButton;
	public CurrencyIcon[] currencyIcons;
	public GearLogic gearPanel;
	
	public UIText labelNeededCurrency;

	public GameObject operationInProgressNotification;

	private bool currencyTypeIsSoft = true;	

	void Awake() { 
		uiPanel = GetComponent<UIPanel>();
	}

	public void PushPanel(GearItem item, EvtDelegate cbSuccess) {
		int price = item.Price - (item.CurrencyTypeIsSoft 
		                          ? (int)UserPreferences.SoftCurrency 
		                          : (int)UserPreferences.HardCurrency);

		if (price > 0)
		{
			PushPanel(item.Price, item.CurrencyTypeIsSoft, cbSuccess, null);
		}
	}

	public void PushPanel(WeaponItem item, EvtDelegate cbSuccess) {
		int price = item.Price - (item.CurrencyTypeIsSoft 
		                          ? (int)UserPreferences.SoftCurrency 
		                          : (int)UserPreferences.HardCurrency);

		if (price > 0)
		{
			PushPanel(item.Price, item.CurrencyTypeIsSoft, cbSuccess, null);
		}
	}

	public void PushPanel(WeaponSkin item, EvtDelegate cbSuccess) {
		int price = item.Price - (item.CurrencyTypeIsSoft 
		                          ? (int)UserPreferences.SoftCurrency 
		                          : (int)UserPreferences.HardCurrency);

		if (price > 0)
		{
			PushPanel(item.Price, item.CurrencyTypeIsSoft, cbSuccess, null);
		}
	}

	public void PushPanel(GearItemUpgrade item, EvtDelegate cbSuccess) {
		int price = item.Price - (item.CurrencyTypeIsSoft 
		                          ? (int)UserPreferences.SoftCurrency 
		                          : (int)UserPreferences.HardCurrency);

		if (price > 0)
		{
			PushPanel(item.Price, item.CurrencyTypeIsSoft, cbSuccess, null);
		}
	}

	public void PushPanel(int neededCurrency, bool currencyIsSoft, EvtDelegate cbSuccess, EvtDelegate cbOkButton = null) {
		neededTypeCurrency = neededCurrency;
		currencyTypeIsSoft = currencyIsSoft;
		onSuccess = cbSuccess;
		onOkButton = cbOkButton;


		gameObject.SetActive(true);

#if TARGET_PC
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
#endif
		if(!UpdateView()) {
			gameObject.SetActive(false);
			return;
		}
		if (uiPanel != null) {
			uiPanel.alpha = 0.0f;
			(new UnityHelpers.FadeUIPanelTo(1.0f, 0.25f)).Start(gameObject);
		}	
	}

	public void PopPanel() {
		if (uiPanel != null) {
			uiPanel.alpha = 1.0f;

			// this sequence waits until the fade is finished and then deactivates the panel 
			// to show panel I used SetActive(true) instead of this
			(new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[]{
				new UnityHelpers.FadeUIPanelTo(0.0f, 0.25f),
				new UnityHelpers.Call(() => {gameObject.SetActive(false);})
			}))
			.Start(gameObject);
		} else {
			gameObject.SetActive(false);
		}
#if TARGET_PC
		UIKeyboardCtrlManager.selectDefaultButton(0.3f);
#endif
	}

	private bool UpdateView() {
		buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickBuy;
		exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickExit;

		foreach (CurrencyIcon currencyIcon in currencyIcons) {
			if (currencyIcon != null) {
				currencyIcon.SetSoft (currencyTypeIsSoft);
			}
		}

		PMProductInfo[] items = PMPurchaseController.Instance.GetAllDefinedProducts();

		if(items == null || items.Length == 0) {
			return false;
		}

		labelNeededCurrency.text = neededTypeCurrency.ToString();

		titleNotEnoughCoins.SetActive(currencyTypeIsSoft);
		titleNotEnoughEagles.SetActive(!currencyTypeIsSoft);

		return true;
	}

	private void ShowOperationInProgressNotification() {
		if(operationInProgressNotification != null) {
			operationInProgressNotification.SetActive(true);
			NGUIHelpers.RefreshPanelForGameObject(operationInProgressNotification);
		}
	}

	private void HideOperationInprogressNotification() {
		if(operationInProgressNotification != null) {
			operationInProgressNotification.SetActive(false);
			NGUIHelpers.RefreshPanelForGameObject(operationInProgressNotification);
		}
	}

	void OnClickBuy()
	{
		PopPanel();

		if(onOkButton != null) {
			onOkButton();
		}

		if (gearPanel != null)
			gearPanel.requestTabIndex = 3;

	}

	void OnClickExit()
	{
		PopPanel ();
	}

	void onDisable() {
	}
}
