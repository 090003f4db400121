/*
 * Drives the national contest panel from the local player's NationalActivity data: Init checks the
 * network and activity validity, fills progress captions, clamped numbers and the reward icon,
 * requests the reward if it can be claimed, then starts a countdown coroutine by name. The reward
 * callback adds the coins or eagles to UserPreferences, logs them for analytics and opens a
 * message box, with a follow-up window when a physical gift is part of the reward. Once the
 * activity has ended and a new valid activity ID shows up, the countdown calls Init again and
 * stops itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class UI_NationalActivity : MonoBehaviour
{
    /// <summary>
    /// Init always leaves exactly one of these two active; NoValidTran's first child needs a
    /// UILabel for the message.
    /// </summary>
    public Transform ValidTran;
    public Transform NoValidTran;
    public UILabel Label_CurText;
    public UILabel Label_TargetText;
    public UILabel Label_NeedText;
    public UILabel Label_NeedScore;
    public UILabel Label_CurAccumulateScore;
    public UILabel Label_TargetAccumulateScore;
    public UILabel Label_AchieveItem;
    public UISprite Sprite_AchieveItem;
    /// <summary>
    /// Switched on by Init when IsReachAchieve is true and IsHaveNotAchieved is false, and after
    /// any successful reward response.
    /// </summary>
    public Transform AchieveItemCanBeDone;
    public UILabel Label_RemainTime;
    public UILabel Label_BodyGift;
    void OnEnable()
    {
        Init();
    }
    void OnDisable()
    {
        // Matches the string passed to StartCoroutine in Init; a name-based stop only ends
        // name-started coroutines.
        StopCoroutine("RefreshRemainTime");
    }

    void Init()
    {
        if (!NetLogic.Instance.NetworkAvailable)
        {
            ValidTran.gameObject.SetActive(false);
            NoValidTran.gameObject.SetActive(true);
            NoValidTran.GetChild(0).GetComponent<UILabel>().text = "\"活动竞赛\"需在联网状态进行。\n请打开您的网络连接";
        }
        else
        {
            ValidTran.gameObject.SetActive(true);
            NoValidTran.gameObject.SetActive(false);

            if (Global.Instance.LocalPlayer.NationalActivity.Valid)
            {
                ValidTran.gameObject.SetActive(true);
                NoValidTran.gameObject.SetActive(false);

                string itemKey = (string)Global.Instance.LocalPlayer.NationalActivity.ItemKey;
                int itemCount = (int)Global.Instance.LocalPlayer.NationalActivity.ItemCount;
                ActivityReachTarget Reachtarget = Global.Instance.LocalPlayer.NationalActivity.ReachTarget;
                // The shared m_ActivityText is combined with need, current and target prefixes.
                Label_NeedText.text = "还需" + Reachtarget.m_ActivityText.ToString();
                Label_CurText.text = "当前" + Reachtarget.m_ActivityText.ToString();
                Label_TargetText.text = "目标" + Reachtarget.m_ActivityText.ToString();


                // Negative progress numbers are displayed as 0.
                Label_TargetAccumulateScore.text = (Reachtarget.m_NeedTarget>=0?Reachtarget.m_NeedTarget:0).ToString();
                Label_CurAccumulateScore.text = (Reachtarget.m_CurHave>=0?Reachtarget.m_CurHave:0).ToString();
                Label_NeedScore.text = (Reachtarget.m_NeedYet>=0?Reachtarget.m_NeedYet:0).ToString();
                if (Global.Instance.LocalPlayer.NationalActivity.EntityReward)
                {
                    Label_BodyGift.text = Global.Instance.LocalPlayer.NationalActivity.EntityDesc;
                }
                else
                {
                    Label_BodyGift.text = string.Empty;
                }
                // Issued before the icon is set; its response handler turns AchieveItemCanBeDone
                // on regardless of the check below.
                AchieveActivityAward();
                if (itemKey != null)
                {
                        
                    // Keys other than these four leave the sprite and label as they were.
                    if (itemKey == "coin" || itemKey == "bagofcoins")
                    {
                        Sprite_AchieveItem.spriteName = "fundsIcons/Bag_of_Coins";
                        Label_AchieveItem.text = "金币 " + itemCount ;
                    }
                    else if (itemKey == "chestofcoins" || itemKey == "eagle")
                    {
                        Sprite_AchieveItem.spriteName = "fundsIcons/Bag_of_Eagles";
                        Label_AchieveItem.text = "金鹰 " + itemCount ;
                    }
                }
                if (Global.Instance.LocalPlayer.NationalActivity.IsReachAchieve && !Global.Instance.LocalPlayer.NationalActivity.IsHaveNotAchieved)
                {
                    AchieveItemCanBeDone.gameObject.SetActive(true);
                }else{
                    AchieveItemCanBeDone.gameObject.SetActive(false);
                }
                // Repeated Init calls each start a countdown; the countdown that calls Init breaks
                // immediately afterwards.
                StartCoroutine("RefreshRemainTime");
            }
            else
            {
                ValidTran.gameObject.SetActive(false);
                NoValidTran.gameObject.SetActive(true);
                NoValidTran.GetChild(0).GetComponent<UILabel>().text = "当前不在活动期间\n敬请期待下一期活动，谢谢。";
            }
        }
        
    }
    /// <summary>
    /// 领取每日竞赛奖励  全名竞赛：眼前来判断
    /// </summary>
    public void AchieveActivityAward() 
    {
        // Nothing is sent unless the player data reports the reward as claimable.
        if (Global.Instance.LocalPlayer.NationalActivity.CanAchieveAward)
        {
            NetLogic.Instance.SendGetNationalRewardRequest(CallBackAddAchieve);
        }
    }

    /// <summary>
    /// Success credits soft currency for coin keys and hard currency for eagle keys, passing the
    /// amount to analytics in the matching argument position; failure only writes a debug log.
    /// </summary>
    private void CallBackAddAchieve(int errorCode, string itemKey, int itemCount, int activityID)
    {
        if (errorCode == NetConsts.NO_ERROR)
        {
            if (itemKey != null)
            {
                if (itemKey == "coin" || itemKey == "bagofcoins")
                {
                    UserPreferences.SoftCurrency += itemCount;
                    // 全名竞赛
                    GlobalTalkingDate.DateCount("Send", "QuanMingJS", itemCount, 0);
                }
                else if (itemKey == "chestofcoins" || itemKey == "eagle")
                {
                    UserPreferences.HardCurrency += itemCount;
                    GlobalTalkingDate.DateCount("Send", "QuanMingJS", 0, itemCount);
                }
                if (Global.Instance.LocalPlayer.NationalActivity.EntityReward)
                {
                    // Type 1 together with the activity ID goes to the input manager before the
                    // message box, whose callback opens its window.
                    UI_InputInfoManager.Instance.activityId = activityID;
                    UI_InputInfoManager.Instance.ActivityType = 1;
                    UI_MessageBox.Instance.OpenWindow("全名竞赛完成!", itemKey + ":" + itemCount, UI_InputInfoManager.Instance.ToggleWindowTeleOhone);
                }
                else {
                    UI_MessageBox.Instance.OpenWindow("全民竞赛完成!", itemKey + ":" + itemCount);
                }
            }
            // Set even when itemKey is null.
            AchieveItemCanBeDone.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("领取是失败");
        }
    }
    IEnumerator RefreshRemainTime()
    {
        // Captured once so a later change of activity ID can be detected.
        int activeityID = (int)Global.Instance.LocalPlayer.NationalActivity.ActivityID;
        while (true)
        {
            DateTime EndTime = Global.Instance.LocalPlayer.NationalActivity.EndTime;
            DateTime NextRoundTime = Global.Instance.LocalPlayer.NationalActivity.NextRoundTime;
            // Read again every second, so updated end times take effect.
            TimeSpan remaintime = EndTime - DateTime.Now;
            if (remaintime < TimeSpan.Zero)
            {
                Label_RemainTime.text = "下次活动开始时间\n " + NextRoundTime;
                // A new valid activity ID triggers a fresh Init, which starts its own countdown,
                // so this loop exits.
                if (Global.Instance.LocalPlayer.NationalActivity.Valid
                    && activeityID != (int)Global.Instance.LocalPlayer.NationalActivity.ActivityID)
                {
                    Init();
                    break;
                }
            }
            else
            {
                string strremainTime = string.Empty;
                // Example: 2 h 0 min 9 s becomes 02:00:09; 2 days 3 h becomes 2天.
                if (remaintime.Days == 0)
                {
                    strremainTime = string.Format("{0:D2}", remaintime.Hours) + ":"
                   + string.Format("{0:D2}", remaintime.Minutes) + ":"
                   + string.Format("{0:D2}", remaintime.Seconds);
                }
                else
                {
                    strremainTime = remaintime.Days+"天";
                }

                Label_RemainTime.text = "剩余时间 " + strremainTime;
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
