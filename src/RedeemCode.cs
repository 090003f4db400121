/*
 * Shows a gift-code entry window. OK sends the entered code to the server behind a waiting window,
 * and the server callback closes that window, applies the returned items to stored balances or
 * item counts, and hides the code window. Update moves keyboard focus back to the default button
 * from time to time when the input field is not selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExtensionMethods;
using Gun.MessagePack;

public class RedeemCode : MonoBehaviour {
	
	public UIInputClick uiinput;

	public GameObject btnOK;
	public GameObject btnClose;
	
	public float timer;

	public UILabel debugOut;
	
	public void Start(){
		if(btnOK){
			var ok = btnOK.SafeComponent<UIButtonDelegate>();
			if(ok){
				ok.onClickHandler = OnClickOK;
			}
		}
		
		if(btnClose){
			var close = btnClose.SafeComponent<UIButtonDelegate>();
			if(btnClose){
				close.onClickHandler = CloseWindow;
			}
		}
	}
	
	public void OnDestroy(){

	}

	public void OnEnable(){
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	
	public void OnClickOK(){
		string curGiftCode = uiinput.value;
		UI_Waitting.Instance.OpenWindow();
		// On errorCode 0, items are applied in list order. Coin keys add to soft currency, the
		// chest and eagle keys add to hard currency, and any other key adds its count to the int
		// stored under that key, starting from 0. Any other errorCode closes the window and shows
		// a failure message box.
		NetLogic.Instance.SendGetGiftCodeRequest(curGiftCode, delegate(int errorCode, List< Gun.MessagePack.GearItem> resultVal) {
			UI_Waitting.Instance.CloseWindow();
			if(errorCode == 0)
			{
				for(int i = 0; i < resultVal.Count; i ++)
				{
					Gun.MessagePack.GearItem item = resultVal[i];
					if(item != null)
					{
						if(item.ItemKey == "coin" || item.ItemKey == "bagofcoins")
						{
							UserPreferences.SoftCurrency += item.Count;
						}
						else if(item.ItemKey == "chestofcoins" || item.ItemKey == "eagle")
						{
							UserPreferences.HardCurrency += item.Count;
						}
						else
						{
							int num = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(item.ItemKey, 0);
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(item.ItemKey, num + item.Count);
						}
					}
					else
					{
						Debug.LogError("item is null!");
					}
				}
				CloseWindow();
			}
			else
			{
				CloseWindow();
				UI_MessageBox.Instance.OpenWindow("领取兑换码", "无:兑换码无效!领取失败！");
			}
		});
	}
	
	/// <summary>
	/// Coroutine that shows one message box per non-null item and waits, checking once per frame,
	/// until that box's callback fires.
	/// </summary>
	IEnumerator StartRewardMessageBox(List< Gun.MessagePack.GearItem> resultVal)
	{
		for(int i = 0; i < resultVal.Count; i++)
		{
			Gun.MessagePack.GearItem item = resultVal[i];
			if(item != null)
			{
				bool gotoNext = false;
				UI_MessageBox.Instance.OpenWindow("兑换获得", item.ItemKey + ":" + item.Count, delegate() {
					gotoNext = true;
				});
				
				while(!gotoNext)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
	
	public void CloseWindow(){
		gameObject.SetActive(false);
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	
	public void Update(){
		timer+= Time.fixedDeltaTime;
		if(timer>2){
			if (uiinput) {
				if(!uiinput.isSelected){
					UIKeyboardCtrlManager.selectDefaultButton(0.1f);
				}
			}		
			timer = 0;
		}
	}
	
}
