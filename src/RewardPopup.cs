/*
 * Shows a reward popup with a title, a reason text and a coin amount, fading it in and out over a
 * quarter second. Callers reach it through Instance. Show fills the labels and fades in. Both
 * buttons call Hide, which fades out and then deactivates the object, and that in turn switches
 * toDisable off.
 */
using UnityEngine;


public class RewardPopup : MonoBehaviour {

	private static RewardPopup instance = null;
	public static RewardPopup Instance {
		get {
			if (instance != null)
				return instance;

			// FindObjectsOfTypeAll also returns inactive objects and prefab assets. The scene
			// validity check drops the assets, so a popup that was never activated, and so never
			// ran Awake, is still found by its name.
			foreach (RewardPopup p in Resources.FindObjectsOfTypeAll<RewardPopup>()) {
				if (p.gameObject.name == "Popup - Reward" && p.gameObject.scene.IsValid()) {
					instance = p;
					return instance;
				}
			}

			TestFlightUnity.PassCheckpointWithLogError("No reward popup on the scene!");
			return null;
		}
	}

	public GameObject okButton;
	public GameObject exitButton;
	public CurrencyIcon[] currencyIcons;
	public UIText labelNeededCurency;
	public GameObject rewardTextLabel;
	public GameObject rewardTitleLabel;

	public GameObject toDisable;

	// privates
	private UIPanel panel = null;
	
	EvtDelegate _onSuccess = null;
	
	int rewardResources = 0;
	
	private bool _currencyIsSoft = true;
	
	void Awake() {
		// Awake hides the root but switches every direct child on, so showing the popup later
		// needs only the root activated.
		instance = this;
		gameObject.SetActive(false);

		foreach (Transform child in gameObject.transform) {
			child.gameObject.SetActive(true);
		}

		panel = GetComponent<UIPanel>();
	}

	/// <summary>
	/// Any deactivation of the popup, through Hide or otherwise, also switches toDisable off.
	/// </summary>
	void OnDisable() {
		if (toDisable != null) {
			toDisable.SetActive(false);
		}
	}

	public void Show (string title, string rewardFor, int coinsCount) {
		rewardResources = coinsCount;
		
		gameObject.SetActive(true);
		
		if(!UpdateView()) {
			gameObject.SetActive(false);
			return;
		}
		// Alpha is reset to zero first so the 0.25 second fade always starts from fully
		// transparent.
		if (panel) {
			panel.alpha = 0.0f;
			(new UnityHelpers.FadeUIPanelTo(1.0f, 0.25f)).Start(gameObject);
		}

		rewardTextLabel.GetComponent<UIText>().text = rewardFor;
		rewardTitleLabel.GetComponent<UIText>().text = title;
	}


	public void Hide() {
		if (panel) {
			panel.alpha = 1.0f;
			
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
	}
	
	private bool UpdateView() {
		okButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickExit;
		exitButton.SafeComponent<UIButtonDelegate>().onClickHandler = OnClickExit;
		
		foreach (CurrencyIcon currencyIcon in currencyIcons) {
			if (currencyIcon != null) {
				currencyIcon.SetSoft (_currencyIsSoft);
			}
		}
		
		labelNeededCurency.text = rewardResources.ToString();
		rewardTextLabel.SetActive(true);
		
		return true;
	}
	
	private void OnClickExit()
	{
		Hide ();
	}
	
	private void Clean() {
		_onSuccess = null;
		
		rewardResources = 0;
		
		_currencyIsSoft = true;
	}
	
}
