/// <summary>
/// Offers a bundle at a fixed price of 250. Buying spends that through BuyItem and grants the
/// configured currency and items. It then equips weapons other than desert_eagle, refreshes coin
/// boosters, plays a sound, closes the panel and shows a localized success box. If BuyItem fails, a
/// purchase popup opens for the shortfall, and that popup's callback only closes this panel.
/// </summary>
public class DestructionPanel : UnityEngine.MonoBehaviour
{
	private readonly int neededCurrency = 250;
	public int addHardCurrency;
	public int addSoftCurrency;
	public UnityEngine.GameObject buyButton;
	public UnityEngine.GameObject exitButton;
	public UnityEngine.AudioClip itemBoughtSound;
	public System.Collections.Generic.List<GearItem> boughtItems = new System.Collections.Generic.List<GearItem>();
	public PurchasePopup purchasePopup;
	public void Start()
	{
		this.exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickExit);
		this.buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickBuy);
	}
	private void OnClickBuy()
	{
		if (!PersistentDataAccessors.BuyItem(0, this.neededCurrency, this.addSoftCurrency, this.addHardCurrency, this.boughtItems.ToArray()))
		{
			// The shortfall is 250 minus the held hard currency, e.g. 250 - 100 = 150.
			// purchasePopup is used here without a null check.
			this.purchasePopup.PushPanel(this.neededCurrency - (int)UserPreferences.HardCurrency, false, null, delegate
			{
				base.gameObject.GetComponent<UIPlayTween>().Play(false);
			});
		}
		else
		{
			// As in the store-bought bundle, every weapon other than desert_eagle is equipped in
			// turn, so the last one stays in the slot.
			foreach (GearItem current in this.boughtItems)
			{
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
			if (this.itemBoughtSound != null)
			{
				NGUITools.PlaySound(this.itemBoughtSound);
			}
			Evt.Dispatch("OnFeatureChanged");
			base.gameObject.GetComponent<UIPlayTween>().Play(false);
			string message = Localization.Get("buy success");
			string message2 = Localization.Get("buy successful");
			Evt<string, string, bool, bool>.Dispatch("ShowMessageBox", message, message2, true, false);
			// Records the fixed 250 as a consume event after the message box is dispatched.
			GlobalTalkingDate.DateCount("Consume", "HuiMeiTZ", 0, this.neededCurrency);
		}
	}
	private void OnClickExit()
	{
		base.gameObject.GetComponent<UIPlayTween>().Play(false);
	}
	private void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	private void OnDisable()
	{
	}
}
