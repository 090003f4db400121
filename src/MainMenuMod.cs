/*
 * Drives the main menu: Start wires button clicks to panel tweens or activation, then sets button
 * visibility from platform, channel and saved purchase state. OnFeatureChanged holds the
 * visibility rules and runs at Start, on each enable and on every "OnFeatureChanged" event, so the
 * registration in Start is paired with the removal in OnDestroy. Two coroutines poll once a second
 * for data that arrives later.
 */
using System;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using ExtensionMethods;

public class MainMenuMod : MonoBehaviour
{
	public GameObject benefitsButton;
	public GameObject benefitsPanel;
	public GameObject destructionButton;
	public GameObject destructionPanel;

	public GameObject MoreGamesBtn;

	public GameObject noticeButton;
	public GameObject noticePanel;

	public GameObject tinyPackButton;
	public GameObject tinyPackPanel;

	public GameObject BtnSettings;

	public GameObject PanelSettings;	

	public string TinyProductID;

	public string TinyProductID4MI;

	public UILabel Label_DaQuName;

	public GameObject btnRedeemCode;
	public GameObject panelRedeemCode;

	public GameObject btnAboutUS;
	public GameObject PanelAboutUS;

	public GameObject Btn_RankList;

	public void OpenKfFanKui()
	{
		UI_KfFanKui.Instance.OpenKfFanKui();		
	}

	public void OpenMoreGames()
	{		
		Platform.Instance.CallMoreGames();
	}

	void SetMoreGamesBtn()
	{
		MoreGamesBtn.SetActive(Platform.Instance.IsShowMoreGame());
	}

	public void ChangeRankList()
	{
		UI_RankList.Instance.SwitchRankList();
	}

	public void CloseKfFanKui()
	{
		UI_KfFanKui.Instance.CloseKfFanKui();
	}

	public void Start()
	{
		benefitsButton.SafeComponent<UIButtonDelegate>().onClickHandler = () => { 
			benefitsPanel.GetComponent<UIPlayTween>().Play(true); 
		};

		noticeButton.SafeComponent<UIButtonDelegate>().onClickHandler = () => { 
			noticePanel.GetComponent<UIPlayTween>().Play(true); 
		};
		
		// Run at once so the menu is right before any event arrives; on first activation OnEnable,
		// which Unity calls before Start, has already run it too.
		OnFeatureChanged();
		Evt.Register("OnFeatureChanged", OnFeatureChanged);

		SetMoreGamesBtn();
		
		StartCoroutine(IEShowRegionShowName());
		StartCoroutine(IEShowChangeRankListBtn());

		// The settings, redeem and about-us buttons are optional, and each is wired only when its
		// objects are assigned in the inspector.
		if (BtnSettings && PanelSettings)
		{
			BtnSettings.SafeComponent<UIButtonDelegate>().onClickHandler = () => { 
				PanelSettings.SetActive(true);
			};
		}

		if (btnRedeemCode) {
			UIButtonDelegate ugb = btnRedeemCode.SafeComponent<UIButtonDelegate>();
			if(ugb) {
				ugb.onClickHandler = _onClickRedeemButton;
			}
		}		

		if (btnAboutUS) {
			UIButtonDelegate ugb = btnAboutUS.SafeComponent<UIButtonDelegate>();
			if(ugb) {
				ugb.onClickHandler = _onClickAboutUS;
			}
		}
		
	}

	IEnumerator IEShowChangeRankListBtn()
	{
		// Checks once per second until the channel identity is a non-empty string; the coroutine
		// then makes a single decision and ends, so a later channel change is not reflected.
		while(true)
		{
			if(Platform.ChannelIdentity != null && 
			   Platform.ChannelIdentity != String.Empty && 
			   Platform.ChannelIdentity.Length > 0) break;

			yield return new WaitForSeconds(1f);
		}

		// Only CHANNEL_IDENTITY_YIXIN shows the rank list button, and every other non-empty
		// channel hides it.
		if(Platform.CHANNEL_IDENTITY_YIXIN == Platform.ChannelIdentity)
		{
			Btn_RankList.SetActive(true);
		}
		else
		{
			Btn_RankList.SetActive(false);
		}
	}

	IEnumerator IEShowRegionShowName()
	{
		Label_DaQuName.text = String.Empty;
		while(true)
		{			
			if(Global.Instance.LocalPlayer.RegionShowName != null && 
			   Global.Instance.LocalPlayer.RegionShowName.ToString().Length > 0) break;			
			
			yield return new WaitForSeconds(1f);
		}

		Label_DaQuName.text = Global.Instance.LocalPlayer.RegionShowName;		
	}
	
	public void ShowTinyPackPanel()
	{
		tinyPackPanel.GetComponent<UIPlayTween>().Play(true);
	}
	
	public void OnDestroy()
	{
		Evt.Unregister("OnFeatureChanged", OnFeatureChanged);
	}
	
	public void OnEnable()
	{
		OnFeatureChanged();
	}
	
	public void OnDisable()
	{
	}
	
	public void OnFeatureChanged()
	{
		bool TinyPackIsEnable = Platform.Instance.IsShowMoneyUI(TinyProductID);
		if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI)
		{
			TinyPackIsEnable = Platform.Instance.IsShowMoneyUI(TinyProductID4MI);
		}		
		// The tiny pack button is hidden here unconditionally, whatever the platform reports.
		tinyPackButton.SetActive(false);
		bool benefitsPanelIsActive = false;
		// The benefits button shows only while the saved "NewBenefits" flag is false or absent,
		// since the default is false.
		if (ObscuredPrefs.GetBool("NewBenefits", false) == false)
		{
			benefitsButton.SetActive(true);
		}
		else
		{
			benefitsButton.SetActive(false);
			benefitsPanelIsActive = true;
		}
		
		// The destruction button is hidden only when both "dao12" and "minigun" are bought; if
		// either is not bought the method returns and leaves the button as it was.
		WeaponItem dao12 = EquipmentManager.Instance.GetWeaponItem("dao12");
		if (!PersistentDataAccessors.ItemIsBought(dao12))
			return;
		WeaponItem minigun = EquipmentManager.Instance.GetWeaponItem("minigun");
		if (!PersistentDataAccessors.ItemIsBought(minigun))
			return;
		destructionButton.SetActive(false);
	}
	
	void _onClickRedeemButton() {
		if(panelRedeemCode) {
			panelRedeemCode.SetActive(true);
		}
	}
	
	void _onClickAboutUS() {
		if(PanelAboutUS) {
			PanelAboutUS.SetActive(true);
		}
	}
}
