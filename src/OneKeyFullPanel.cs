/*
 * Shows a two-button panel with a short fade. PushPanel stores the confirm and cancel callbacks
 * and fades the panel in. Either button starts a fade-out that ends by deactivating the panel,
 * then runs the matching callback. Keyboard focus returns to the default button whenever the panel
 * is enabled or disabled.
 */
using UnityEngine;
using ExtensionMethods;

public class OneKeyFullPanel : MonoBehaviour
{
	private EvtDelegate onConfirm;
	private EvtDelegate onCancel;
	private UIPanel uiPanel;
	
	public GameObject confirmButton;
	public GameObject cancelButton;
	
	void Awake()
	{
		uiPanel = GetComponent<UIPanel>();
		confirmButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnConfirm;
		cancelButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnCancel;
	}
	
	public void PushPanel(EvtDelegate cbConfirm, EvtDelegate cbCancel)
	{
		
		onConfirm = cbConfirm;
		onCancel = cbCancel;
		// A fade-out still running from the last pop is stopped, so it cannot hide the panel again.
		UnityHelpers.ActionManager.AbortTarget(gameObject);
		
		gameObject.SetActive(true);
		
		if (uiPanel != null)
		{
			// Alpha starts at 0 and rises to 1 over 0.25 seconds; without a UIPanel the panel
			// simply appears.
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
	}
	
	void OnConfirm()
	{
		// PopPanel only starts the fade, so the callback runs while the panel is still fading,
		// before it is deactivated.
		PopPanel();
		
		if (onConfirm != null)
			onConfirm();
	}
	
	void OnCancel()
	{
		PopPanel();
		
		if (onCancel != null)
			onCancel();
	}
	
	void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton();
	}
	
	void OnDisable()
	{
		UIKeyboardCtrlManager.selectDefaultButton();
	}
}
