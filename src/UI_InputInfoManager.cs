/*
 * Shows one of several phone-number panels, picked by child index under the tween target. It
 * submits an 11-character number to a national or an elite join request, chosen by ActivityType.
 * Progress and results are written to Label_Log.
 */
using UnityEngine;

public class UI_InputInfoManager : MonoBehaviour {

	public UIPlayTween PlayTween;
	public GameObject Mask;
	public UIInput TelePhoneInput;
	public UILabel Label_Log;
	public int activityId;
	public int ActivityType;
	/// <summary>
	/// One open flag is shared by all child panels; ToggleWindow flips it whatever the index, and
	/// CloseCurWindow reuses curIndex to close the open one.
	/// </summary>
	private bool isOpen = false;
	private int curIndex;

	private static UI_InputInfoManager _instance;
	
	public static UI_InputInfoManager Instance
	{
		get
		{
			if (_instance == null) {
				_instance = (UI_InputInfoManager) FindObjectOfType(typeof(UI_InputInfoManager));
			}
			return _instance;
		}
	}

	public void CloseCurWindow() {
		if (isOpen) {
			ToggleWindow(curIndex);
		}
	}

	public void ToggleWindowTeleOhone () {
		ToggleWindow(0);
	} 

	public void ToggleWindow(int index) {
		curIndex = index;
		isOpen = !isOpen;
		PlayTween.tweenTarget.transform.GetChild(index).gameObject.SetActive(isOpen);
		PlayTween.Play (isOpen);
		Mask.SetActive (isOpen);
		Label_Log.text = string.Empty;
		TelePhoneInput.label.text = string.Empty;
	}
	public void SendTelePhoneNumber() {
		// Only the length of the input label's text is checked before sending.
		if(TelePhoneInput.label.text.Length != 11) {
			Label_Log.text = "输入不合法，不是一个完整的电话号码！";
		}else{
			if(ActivityType == 1)
				NetLogic.Instance.SendJoinNationalWithPhoneRequest(activityId, TelePhoneInput.label.text, CallBackSendTelePhoneNumber);
			else if(ActivityType == 2)
				NetLogic.Instance.SendJoinEliteWithPhoneRequest(activityId, TelePhoneInput.label.text, CallBackSendTelePhoneNumber);
			Label_Log.text = "请等待......";
		}
	}
	private void CallBackSendTelePhoneNumber(int errorCode) {
		if (errorCode == 0) {
			Label_Log.text = "发送成功！";
		}else{
			Label_Log.text = "发送失败！";
		}
	}
}
