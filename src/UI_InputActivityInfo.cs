/*
 * Opens and closes an info panel by playing its tween forward or backward and toggling the mask;
 * sending the info only closes the panel.
 */
using UnityEngine;

public class UI_InputActivityInfo : MonoBehaviour {

	public UIPlayTween PlayTween;
	public GameObject Mask;
	public UIInput UIInput;

	private static UI_InputActivityInfo _instance;
	
	public static UI_InputActivityInfo Instance
	{
		get
		{
			if (_instance == null) {
				_instance = (UI_InputActivityInfo) FindObjectOfType(typeof(UI_InputActivityInfo));
			}
			return _instance;
		}
	}
	
	public void OpenWindow() {
		PlayTween.Play (true);
		Mask.SetActive (true);
	}
	public void CloseWindow() {
		PlayTween.Play (false);
		Mask.SetActive (false);
	}
	public void onClickSendInfo() {
		CloseWindow();
	}
}
