/*
 * Keeps one of several tabbed panels visible at a time, pairing each panel with a category button
 * by array index. Start sets each button's click handler to hide the current panel and show its
 * own. If no tab was requested, Start also asks each panel's GearCategory for a consumable item
 * and queues that tab. Update applies a queued tab on the next frame, passes the item key to that
 * panel's GearCategory, and clears the request. Swipe messages go to the current panel's
 * GearCategory.
 */
using UnityEngine;
using ExtensionMethods;

public class GearLogic : MonoBehaviour {
	public GameObject[] allPanels;
	public GameObject[] categoryButtons;
	
	GameObject currentPanel;
	[HideInInspector]
	public string requestItem;
	public int requestTabIndex = -1;
	
	public void Start () {
		int tabIndex = -1;
		string itemKey = null;
		// The consumable search runs only when no tab was requested in advance. A match sets
		// GearCategory.dontReroll and queues that tab and item for Update to apply.
		if (requestTabIndex == -1 && GetConsumeableItem(ref tabIndex, ref itemKey))
		{
			GearCategory.dontReroll = true;
			requestTabIndex = tabIndex;
			requestItem = itemKey;
		}
		// Panels and buttons are paired by index, so entries beyond the shorter array's length get
		// no click handler.
		int count = Mathf.Min (allPanels.Length, categoryButtons.Length);
		for (int i = 0; i < count; ++i)
		{
			// Copying the loop variable gives each click closure its own panel and button rather
			// than the final loop value.
			int index = i;
			GameObject panel = allPanels[index];
			GameObject button = categoryButtons[index];
			// The panel left active in the scene becomes the initial current panel; if several are
			// active, the last one in the array wins.
			if (panel.activeSelf)
			{
				currentPanel = panel;
			}
			UIButtonDelegate btnDelegate = button.SafeComponent<UIButtonDelegate>();
			btnDelegate.onClickHandler = ()=>
			{
				// The old panel is hidden before the new one is shown, and NGUI is refreshed for
				// each so both layouts redraw.
				if (currentPanel != panel)
				{
					if (currentPanel != null)
					{
						currentPanel.SetActive(false);
						NGUIHelpers.RefreshPanelForGameObject(currentPanel);
					}
					currentPanel = panel;
					currentPanel.SetActive(true);
					NGUIHelpers.RefreshPanelForGameObject(currentPanel);
				}
			};
		}
	}
	
	public void SetPanelTo(int index)
	{
		GameObject panel = allPanels[index];
		GameObject button = categoryButtons[index];
		// An already active target is adopted as current, so the switch below does nothing for it.
		if (panel.activeSelf)
		{
			currentPanel = panel;
		}
		if (currentPanel != panel)
		{
			// The double negation uses UnityEngine.Object's bool conversion, so a destroyed panel
			// counts as absent.
			if (!!currentPanel)
			{
				currentPanel.SetActive(false);
				NGUIHelpers.RefreshPanelForGameObject(currentPanel);
			}
			currentPanel = panel;
			currentPanel.SetActive(true);
			NGUIHelpers.RefreshPanelForGameObject(currentPanel);
		}
		UIKeyboardCtrlManager.selectDefaultButton();
	}
	
	void Update () {
		// A request of -1 means none pending; a pending request is applied once and then reset at
		// the end of this block.
		if (requestTabIndex >= 0)
		{
			GameObject panel = allPanels[requestTabIndex];
			if (currentPanel != panel)
			{
				if (currentPanel != null)
				{
					currentPanel.SetActive(false);
					NGUIHelpers.RefreshPanelForGameObject(currentPanel);
				}
				currentPanel = panel;
				GearCategory categoryCtrl = panel.GetComponent<GearCategory>();
				if (categoryCtrl != null)
				{
					categoryCtrl.requestItem = requestItem;
				}
				currentPanel.SetActive(true);
				NGUIHelpers.RefreshPanelForGameObject(currentPanel);
			}
			else
			{
				// When the requested tab is already showing, no panels are toggled and only the
				// item key is handed over.
				GearCategory categoryCtrl = currentPanel.GetComponent<GearCategory>();
				if (categoryCtrl != null)
				{
					categoryCtrl.requestItem = requestItem;
				}
			}
			requestItem = null;
			requestTabIndex = -1;
		}
		
		OnKeyIsUp();
	}
	
	void SwipeRight()
	{
		if (currentPanel == null) return;
		GearCategory categoryCtrl = currentPanel.GetComponent<GearCategory>();
		if(categoryCtrl != null) categoryCtrl.SwipeRightDetected(1);
	}
	
	void SwipeLeft()
	{
		if (currentPanel == null) return;
		GearCategory categoryCtrl = currentPanel.GetComponent<GearCategory>();
		if(categoryCtrl != null) categoryCtrl.SwipeLeftDetected(1);
	}
	
	/// <summary>
	/// Scans the panels from index 0 and returns true at the first GearCategory that reports a
	/// non-empty key, leaving tabIndex at that panel. If nothing matches, tabIndex ends at
	/// allPanels.Length and the method returns false. It also returns false without touching the
	/// refs when a tab request is already pending.
	/// </summary>
	public bool GetConsumeableItem(ref int tabIndex, ref string itemKey)
	{
		if (requestTabIndex == -1)
		{
			tabIndex = 0;
			while (tabIndex < allPanels.Length)
			{
				GearCategory categoryCtrl = allPanels[tabIndex].GetComponent<GearCategory>();
				if (categoryCtrl != null)
				{
					itemKey = categoryCtrl.GetConsumableItem();
					if (!string.IsNullOrEmpty(itemKey))
					{
						return true;
					}
				}
				++tabIndex;
			}
		}
		return false;
	}
	
	void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(0.3f);
	}

	void OnDisable()
	{
		UIKeyboardCtrlManager.selectDefaultButton();
	}
	
	void OnKeyIsUp()
	{
		
		GameObject startPopup = GameObject.Find("Popup - UseArmory-start");
		GameObject endPopup = GameObject.Find("Popup - UseArmory-end");
		
		if(UIKeyboardCtrlManager.isLockArrowKey || startPopup !=null || endPopup !=null)
		{
			return; 
		}
	}
}
