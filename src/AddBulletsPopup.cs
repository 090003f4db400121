/*
 * Modal popup that charges a fixed amount of hard currency and reports the result through
 * callbacks. PushPanel wires the buy and exit buttons, stores both callbacks, fades the panel in
 * and moves keyboard focus to a default button. OnClickOK or OnClickCancel then runs the matching
 * callback, and PopPanel fades the panel out and hides it. When the balance is too low, the buy
 * button opens a purchase popup for the shortfall and leaves this panel open.
 */
using UnityEngine;
using ExtensionMethods;
using CodeStage.AntiCheat.ObscuredTypes;


public class AddBulletsPopup: MonoBehaviour
{
	public int neededCurrency = 1;
	public PurchasePopup purchasePopup;
	public GameObject buyButton;
	public GameObject exitButton;
	
	/// <summary>
	/// Set by each PushPanel call, so a later call replaces the callbacks of an earlier one.
	/// </summary>
	EvtDelegate onSuccess, onCancel;
	
    private UIPanel uiPanel;
	
	void Awake ()
	{
        uiPanel = GetComponent<UIPanel>();
	}
    
    public void PushPanel(EvtDelegate cbSuccess, EvtDelegate cbCancel)
    {
        // 增加回调
        buyButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickOK;
        exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickCancel;
        onSuccess = cbSuccess;
        onCancel = cbCancel;
        
        gameObject.SetActive(true);
        if (uiPanel != null)
        {
            // Starting from zero alpha makes the 0.25 second fade run from fully transparent to
            // opaque.
            uiPanel.alpha = 0;
            UnityHelpers.FadeUIPanelTo fadeToSeq = new UnityHelpers.FadeUIPanelTo(1.0f, 0.25f);
            fadeToSeq.Start(gameObject);
        }

        UIKeyboardCtrlManager.selectDefaultButton();
    }

    private void PopPanel()
    {
        if (uiPanel != null)
        {
            uiPanel.alpha = 1;
            UnityHelpers.FadeUIPanelTo fadeToSeq = new UnityHelpers.FadeUIPanelTo(0.0f, 0.25f);
            UnityHelpers.Sequence seq = new UnityHelpers.Sequence(fadeToSeq, new UnityHelpers.Call(() =>
            {
            // The object is deactivated only after the fade finishes, so the fade-out stays
            // visible.
            gameObject.SetActive(false);
        }));
            seq.Start(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

        UIKeyboardCtrlManager.selectDefaultButton(0.3f);
    }

    void OnClickOK()
	{
        if (UserPreferences.HardCurrency >= neededCurrency)
        {
			// The balance is reduced and saved before onSuccess runs, so the charge is stored even
			// if the callback throws.
			UserPreferences.HardCurrency -= neededCurrency;
			ObscuredPrefs.Save();

            if (onSuccess != null)
            {
                onSuccess();
            }

            PopPanel();
		}
		else if (purchasePopup != null)
		{
			// Asks only for the missing amount: 3 needed with 1 held asks for 2. The empty success
			// callback means a purchase does not close this panel or spend the currency.
			purchasePopup.PushPanel(neededCurrency-(int)UserPreferences.HardCurrency, false, () => {}, null);
		}
	}
    
    void OnClickCancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }

        PopPanel();
    }
}
