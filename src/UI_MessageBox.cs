/*
 * Shows a reward popup with a title, an amount line and an icon cloned from UI_EverdayAchieve's
 * AchieveList. Callers pass text shaped "key:amount". RefreshUI picks the icon by key and shows
 * the part after ':'. A callback given to OpenWindow runs once, on the next CloseWindow.
 */
using UnityEngine;
using ExtensionMethods;

public class UI_MessageBox : MonoBehaviour {

	public UIPlayTween CoinPlayTween;
	public GameObject Mask;
	public Transform SpriteBackGround;
	public UILabel Tittle;
	private static UI_MessageBox _instance;
	public static UI_MessageBox Instance
	{
		get
		{
			if (_instance == null) {
				_instance = (UI_MessageBox) FindObjectOfType(typeof(UI_MessageBox));
			}
			return _instance;
		}
	}
	
	public void OpenWindow() {
		OpenWindow("获得奖励",string.Empty);
	}
	
	public void OpenWindow(string tit,string str) {
		CoinPlayTween.Play (true);
		Mask.SetActive (true);
		RefreshUI(tit,str);

	}

    public delegate void MessageBoxOnOk();
    /// <summary>
    /// CloseWindow invokes and clears this; the two-argument OpenWindow leaves an earlier callback
    /// in place.
    /// </summary>
    private MessageBoxOnOk CallBackOnOK = null;


    public void OpenWindow(string tit, string str, MessageBoxOnOk Callback)
    {
        CallBackOnOK = Callback;
        CoinPlayTween.Play(true);
        Mask.SetActive(true);
        RefreshUI(tit, str);

    }


	public void RefreshUI(string tit,string str) {
		string[] aa = str.Split(new char[]{':'});
		// E.g. "coin:100" gives key coin and amount 100, while text with no ':' leaves the amount
		// empty. A key equal to the "无" marker shows the amount without the reward prefix.
		string amount = aa.Length > 1 ? aa[1] : string.Empty;
		Transform CoinLabel = CoinPlayTween.tweenTarget.transform.GetChild(1);
		if(aa[0] == "无") {
			CoinLabel.GetComponent<UILabel>().text = amount;
		}else{
			CoinLabel.GetComponent<UILabel>().text = "奖励 X "+ amount;
		}
		Tittle.text = tit;
		for(int i=0; i<SpriteBackGround.childCount; i++) {
			Destroy (SpriteBackGround.GetChild(i).gameObject);
		}
		
		for(int i=0; i<UI_EverdayAchieve.Instance.AchieveList.Count; i++) {
			if(aa[0] == UI_EverdayAchieve.Instance.AchieveList[i].ItemKey) {
				GameObject aaa = (GameObject)(Instantiate(UI_EverdayAchieve.Instance.AchieveList[i].Prefab) as GameObject);
				aaa.transform.parent = SpriteBackGround;
				aaa.transform.localPosition = Vector3.zero;
				aaa.transform.localScale = Vector3.one;
				// The cloned icon hides its amount label, claimed mark and day label.
				aaa.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
				aaa.transform.GetChild(2).gameObject.SetActive(false);
				aaa.transform.GetChild(3).gameObject.SetActive(false);
				aaa.transform.gameObject.SetActive(true);
				break;
			}
		}
        UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }
	
	public void CloseWindow() {
        if (CallBackOnOK != null)
        {
            CallBackOnOK();
            CallBackOnOK = null;
        }
		CoinPlayTween.Play (false);
		Mask.SetActive (false);
        UIKeyboardCtrlManager.selectDefaultButton(.5f);
	}


}
