/*
 * Shows a seven-day check-in reward row built from the local player's check-in data, and grants
 * the current day's reward after a server check-in succeeds. ShowWindow shows only a "log" child
 * when offline. Otherwise it rebuilds the row through Init when needed, then marks past, current
 * and future days through RefreshUI. AchieveReward sends the request, and OnCallback credits the
 * reward and hands a "key:count" string to UI_MessageBox, which also reads AchieveList from this
 * panel.
 */
using ExtensionMethods;
using System;
using System.Collections.Generic;
using UnityEngine;


public class UI_EverdayAchieve : MonoBehaviour {
    public UIPlayTween PlayTween;
    public GameObject Mask;
    /// <summary>
    /// Maps reward ItemKey values to prefabs; UI_MessageBox searches this list too, so keys must
    /// match the check-in data's ItemKey strings.
    /// </summary>
    public List<EverdayAchieveData> AchieveList = new List<EverdayAchieveData>();
    public Transform EverdayItemListParent;
    public GameObject BtnAchieveReward;
    private CheckinAttrib checkAttrib;
    private int countDays;
    /// <summary>
    /// ShowWindow rebuilds the row only while this is false or the check-in data is not valid.
    /// </summary>
    private bool IsInit = false;
    private List<Transform> EverdayItemList = new List<Transform>();

    private static UI_EverdayAchieve _instance;
    public static UI_EverdayAchieve Instance {
        get {
            if (_instance == null) {
                _instance = (UI_EverdayAchieve)FindObjectOfType(typeof(UI_EverdayAchieve));
            }
            return _instance;
        }
    }

    void Start() {
        checkAttrib = Global.Instance.LocalPlayer.CheckinAttrib;
    }

    private void Init() {
        // Destroys any earlier row so a rebuild does not stack duplicate items.
        for (int i = 0; i < EverdayItemList.Count; i++) {
            Destroy(EverdayItemList[i].gameObject);
        }
        EverdayItemList.Clear();
        int count = 0;
        // An item is cloned only for check-in entries whose ItemKey has a prefab in AchieveList;
        // unmatched entries add nothing, shifting later days to lower indexes.
        foreach (CheckinItem item in checkAttrib.CheckinItems) {
            for (int j = 0; j < AchieveList.Count; j++) {
                if (item.ItemKey == AchieveList[j].ItemKey) {
                    GameObject itemObj = (GameObject)(Instantiate(AchieveList[j].Prefab) as GameObject);
                    itemObj.SetActive(true);
                    itemObj.transform.parent = EverdayItemListParent;
                    itemObj.transform.localScale = Vector3.one;
                    itemObj.transform.localPosition = AchieveList[count].Prefab.transform.localPosition;
                    // Child 1's first child shows the amount, e.g. Count 500 gives "x500";
                    // RefreshUI uses children 0, 2 and 3 of the same prefab.
                    itemObj.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().text = "x" + item.Count;
                    EverdayItemList.Add(itemObj.transform);
                    break;
                }
            }
            count++;
        }
        IsInit = true;
    }

    private bool IsNetWorking {
        get {
            return NetLogic.Instance.NetworkAvailable;
        }
    }

    public void ShowWindow() {
        // Offline, only the sibling named "log" is shown, and the method returns before reading
        // check-in data.
        EverdayItemListParent.parent.FindChild("log").gameObject.SetActive(!IsNetWorking);
        EverdayItemListParent.gameObject.SetActive(IsNetWorking);
        BtnAchieveReward.SetActive(IsNetWorking);
        PlayTween.Play(true);
        Mask.SetActive(true);
        if (!IsNetWorking) return;
        if (!checkAttrib.IsValid || !IsInit) {
            Init();
        }
        RefreshUI();
    }

    private void RefreshUI() {
        // Days wrap in weeks of seven. With CheckinDays 9, countDays is 2, so the current index is
        // 1 if today is already claimed, else 2. With 14 and already claimed, 0 maps to 7, so
        // index 6 is current.
        countDays = (int)checkAttrib.CheckinDays % 7;
        int countDay = 0;
        if (!checkAttrib.CanCheckin) {
            countDay = (countDays == 0 ? 7 : countDays) - 1;
        }else{
            countDay = countDays;
        }

        for (int i = 0; i < EverdayItemList.Count; i++) {
            // The current day shows child 2 (the claimed mark) once claimed; the claim button is
            // shown only while CanCheckin is true.
            if (i == countDay) {
                if (!checkAttrib.CanCheckin) {
                    EverdayItemList[i].GetChild(2).gameObject.SetActive(true);
                    BtnAchieveReward.SetActive(false);
                }else {
                    EverdayItemList[i].GetChild(2).gameObject.SetActive(false);
                    BtnAchieveReward.SetActive(true);
                }
                EverdayItemList[i].GetChild(3).GetComponent<UILabel>().text = "今天";
                EverdayItemList[i].GetChild(0).GetComponent<UISprite>().spriteName = "chooseBoost/boostSplash";
                EverdayItemList[i].GetChild(0).eulerAngles = Vector3.zero;
            }else {
                // Earlier days show the claimed mark, later days hide it, and each gets a flipped
                // splash and a numbered label.
                if (i < countDay) {
                    EverdayItemList[i].GetChild(2).gameObject.SetActive(true);
                }else {
                    EverdayItemList[i].GetChild(2).gameObject.SetActive(false);
                }
                EverdayItemList[i].GetChild(3).GetComponent<UILabel>().text = "第" + ReturnChineseNum(i) + "天";
                EverdayItemList[i].GetChild(0).GetComponent<UISprite>().spriteName = "pauseScreen/splash";
                EverdayItemList[i].GetChild(0).eulerAngles = new Vector3(0, 180f, 0f);
            }
        }
        // Keyboard focus goes to an active child named btn_buy, else to btn_close if one exists.
        UnityEngine.GameObject consumeGameObject = GameObjectExtensions.FindGameObjectWithNameInChilds(this.gameObject, "btn_buy");
        if (consumeGameObject != null && consumeGameObject.active == true) {
            UIKeyboardCtrlManager.setSelectButton(consumeGameObject);
        } else {
            //改成活动关闭按钮的选择
            UnityEngine.GameObject goClose = GameObjectExtensions.FindGameObjectWithNameInChilds(this.gameObject, "btn_close");
            if (goClose) {
                UIKeyboardCtrlManager.setSelectButton(goClose);
            }
        }
    }

    public void CloseWindow() {
        PlayTween.Play(false);
        Mask.SetActive(false);
        Evt.Dispatch("onCloseOnePanel");
        UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }

    public void AchieveReward() {
        // Nothing is sent when check-in data is not valid; the waiting window stays open until
        // OnCallback runs.
        if (checkAttrib.IsValid) {
            UI_Waitting.Instance.OpenWindow();
            NetLogic.Instance.SendCheckinRequest(OnCallback);
        }
    }

    private void OnCallback(int errorcode) {
        // The waiting window closes for any error code, but a reward is granted only for 0.
        UI_Waitting.Instance.CloseWindow();
        if (errorcode == 0) {
            countDays = (int)checkAttrib.CheckinDays % 7;
            // Days here run 1..7: CheckinDays 14 gives 0, mapped to 7, so the entry whose Day is 7
            // is granted.
            countDays = countDays == 0 ? 7 : countDays;
            CheckinItem item = NowDayAchieveItem(countDays);
            if (item != null) {
                // coin and bagofcoins go to soft currency, and chestofcoins and eagle go to hard
                // currency, both logged with GlobalTalkingDate; other keys add Count to an
                // ObscuredPrefs integer stored under the ItemKey.
                if (item.ItemKey == "coin" || item.ItemKey == "bagofcoins") {
                    UserPreferences.SoftCurrency += (int)item.Count;
                    GlobalTalkingDate.DateCount("Send", "MeiRiJL", (int)item.Count, 0);
                }else if (item.ItemKey == "chestofcoins" || item.ItemKey == "eagle") {
                    UserPreferences.HardCurrency += (int)item.Count;
                    GlobalTalkingDate.DateCount("Send", "MeiRiJL", 0, (int)item.Count);
                }else {
                    int itemsCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(item.ItemKey, 0);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(item.ItemKey, itemsCount + (int)item.Count);
                }
                // UI_MessageBox.RefreshUI splits this on ':' and uses the key to pick the icon.
                UI_MessageBox.Instance.OpenWindow("每日奖励", item.ItemKey + ":" + item.Count);
                RefreshUI();
            }else {
                Debug.LogError("item is null!");
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose Day equals indexday, or null.
    /// </summary>
    private CheckinItem NowDayAchieveItem(int indexday) {
        foreach (CheckinItem item in checkAttrib.CheckinItems) {
            if ((int)item.Day == indexday)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Maps 0..6 to the numerals one to seven; any other value yields an empty string.
    /// </summary>
    private string ReturnChineseNum(int number) {
        string numeral = string.Empty;
        switch (number) {
            case 0:
                numeral = "一";
                break;
            case 1:
                numeral = "二";
                break; 
            case 2:
                numeral = "三";
                break;
            case 3:
                numeral = "四";
                break;
            case 4:
                numeral = "五";
                break;
            case 5:
                numeral = "六";
                break;
            case 6:
                numeral = "七";
                break;
            default: break;
        }
        return numeral;
    }

    void OnEnable() {

    }

    void OnDisable() {

    }
}
