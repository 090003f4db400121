/*
 * Runs the about page of settings. The about button opens a detail panel and focuses its close
 * button, the close button hides that panel, and the label text comes from DataManager for the
 * current channel. Enabling shows the about button; disabling hides it and moves focus to callBtn.
 */
using UnityEngine;
using ExtensionMethods;

public class PanelSettingAbout : MonoBehaviour
{
	public GameObject aboutButton;
	public GameObject aboutPanel;
	public UILabel aboutLabel;
	
	public GameObject callBtn;
	
	void Awake()
	{
		if (aboutButton != null)
		{
			aboutButton.SafeComponent<UIButtonDelegate>().onClickHandler = () => {
				if (aboutPanel != null)
				{
					aboutPanel.SetActive(true);
					GameObject closeBtn = aboutPanel.FindGameObjectWithNameInChilds("btn_close");
					if(closeBtn)
					{
						UIKeyboardCtrlManager.setSelectButton(closeBtn);
					}
				}
			};
		}
		
		if (aboutPanel != null)
		{
			aboutPanel.FindGameObjectWithNameInChilds("btn_close").SafeComponent<UIButtonDelegate>().onClickHandler = () => {
				aboutPanel.SetActive(false);
			};
		}
		
		if (aboutLabel != null)
		{
			aboutLabel.text = DataManager.Instance.GetAboutUs(Platform.ChannelIdentity);
		}
	}
	
	float mEnterTime;
	bool mIsWait;
	void Update()
	{
		// mIsWait is set in OnEnable, so the default button is selected once, on the first frame
		// that comes more than 0.5 seconds later.
		if(mIsWait)
		{
			float c_CurrentTime = Time.time;			
			if( c_CurrentTime - mEnterTime > 0.5f)
			{
				mIsWait = false;
				mEnterTime= 0;
				UIKeyboardCtrlManager.selectDefaultButton();
			}
		}
		
		if(UIKeyboardCtrlManager.isGameObjectInTopWindow(aboutButton))
		{
			//esc back
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Joystick1Button13))
			{
				// Escape is ignored while AddModify.Instance.isLeadPurchase is true; otherwise the
				// whole settings object hides itself.
				if(AddModify.Instance && AddModify.Instance.isLeadPurchase)
					return;
				base.gameObject.SetActive(false);
			}
		}
	}
	void OnEnable()
	{		
		if (aboutButton != null)
		{
			aboutButton.SetActive(true);
		}
		
		mIsWait = true;
		mEnterTime = Time.time;
		
		UIKeyboardCtrlManager.hideUIPointer();
	}
	
	void OnDisable()
	{
		if (aboutButton != null)
		{
			aboutButton.SetActive(false);
		}

		if(callBtn)
		{
			UIKeyboardCtrlManager.setSelectButton(callBtn);
		}
		
		UIKeyboardCtrlManager.hideUIPointer();
	}
}
