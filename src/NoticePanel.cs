/*
 * Fills a notice label from the local player's AfficheMsg, requesting it from the server first
 * when empty. The close button plays the panel's tween backward; disabling marks the message as
 * shown and dispatches onCloseOnePanel.
 */
using ExtensionMethods;
using UnityEngine;

public class NoticePanel : MonoBehaviour
{
	private static NoticePanel _instance = null;

	public static NoticePanel Instance {
		get {
			if (_instance == null) {
				// Found once and cached; stays null if no NoticePanel is in the scene.
				_instance = GameObject.FindObjectOfType<NoticePanel>();
			}
			
			return _instance;
		}
	}

	public Transform noticePanel;
	public UILabel label_body;
	public GameObject closeButton;

	public void Start ()
	{
		closeButton.SafeComponent<UIButtonDelegate> ().onClickHandler = delegate {
			gameObject.GetComponent<UIPlayTween> ().Play (false);
		};
		if (string.IsNullOrEmpty(Global.Instance.LocalPlayer.AfficheMsg)) {
			NetLogic.Instance.SendGetAfficheRequest(delegate(int errorCode) {
				// On a nonzero error code the label keeps its existing text.
				if (errorCode == 0)
				{
					SetNoticeText (Global.Instance.LocalPlayer.AfficheMsg);
				}
			});
		}
		else {
			SetNoticeText (Global.Instance.LocalPlayer.AfficheMsg);
		}
		
	}

	private void SetNoticeText(string noticeBody)
	{
		label_body.text = noticeBody;
	}

	void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

	void OnDisable()
	{
		Global.Instance.hasShowMessage = true;
		Evt.Dispatch("onCloseOnePanel");
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
}
