/*
 * Drives the elite contest panel: on enable it checks the network and the local player's
 * EliteActivity data, fills the progress labels and reward icon, asks the server for the reward
 * when one can be claimed, and starts a once-a-second countdown. ActivityReachTarget carries the
 * progress numbers that are shown. The reward callback credits coins or eagles locally and opens a
 * message box, and the countdown re-runs Init when a new activity ID appears after the current one
 * has ended. The countdown is started and stopped by its string name so OnDisable can halt it.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// Progress figures for one contest; both panels clamp any negative value to 0 before display.
/// </summary>
public class ActivityReachTarget
{
    public string m_ActivityText;//"累计充值":"累计消耗";
    public int m_NeedTarget;//达到目标
    public int m_CurHave;//符合活动数据
    public int m_NeedYet;//需达到的目标
}
public class UI_EliteActivity : MonoBehaviour
{
    /// <summary>
    /// Init always leaves exactly one of ValidTran and NoValidTran active; NoValidTran's first
    /// child must carry the UILabel for the explanation text.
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
    /// Activated by Init when IsReachAchieve holds and IsHaveNotAchieved does not, and also after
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
        // Stopping by name works only because Init starts the coroutine with the same string.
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

            if (Global.Instance.LocalPlayer.EliteActivity.Valid)
            {
                ValidTran.gameObject.SetActive(true);
                NoValidTran.gameObject.SetActive(false);

                string itemKey = (string)Global.Instance.LocalPlayer.EliteActivity.ItemKey;
                int itemCount = (int)Global.Instance.LocalPlayer.EliteActivity.ItemCount;
                ActivityReachTarget Reachtarget = Global.Instance.LocalPlayer.EliteActivity.ReachTarget;
                // m_ActivityText gets a need, current or target prefix to form the three captions.
                Label_NeedText.text = "还需" + Reachtarget.m_ActivityText.ToString();
                Label_CurText.text = "当前" + Reachtarget.m_ActivityText.ToString();
                Label_TargetText.text = "目标" + Reachtarget.m_ActivityText.ToString();

                // Negative values are displayed as 0.
                Label_TargetAccumulateScore.text = (Reachtarget.m_NeedTarget >= 0 ? Reachtarget.m_NeedTarget : 0).ToString();
                Label_CurAccumulateScore.text = (Reachtarget.m_CurHave >= 0 ? Reachtarget.m_CurHave : 0).ToString();
                Label_NeedScore.text = (Reachtarget.m_NeedYet >= 0 ? Reachtarget.m_NeedYet : 0).ToString();
                if (Global.Instance.LocalPlayer.EliteActivity.EntityReward)
                {
                    Label_BodyGift.text = Global.Instance.LocalPlayer.EliteActivity.EntityDesc;
                }
                else
                {
                    Label_BodyGift.text = string.Empty;
                }
                // The response handler CallBackAddAchieve also switches AchieveItemCanBeDone on,
                // independently of the check made below.
                AchieveActivityAward();
                if (itemKey != null)
                {

                    // Only these four keys change the icon and text; any other key leaves whatever
                    // the sprite and label held before.
                    if (itemKey == "coin" || itemKey == "bagofcoins")
                    {
                        Sprite_AchieveItem.spriteName = "fundsIcons/Bag_of_Coins";
                        Label_AchieveItem.text = "金币 " + itemCount;
                    }
                    else if (itemKey == "chestofcoins" || itemKey == "eagle")
                    {
                        Sprite_AchieveItem.spriteName = "fundsIcons/Bag_of_Eagles";
                        Label_AchieveItem.text = "金鹰 " + itemCount;
                    }
                }
                if (Global.Instance.LocalPlayer.EliteActivity.IsReachAchieve && !Global.Instance.LocalPlayer.EliteActivity.IsHaveNotAchieved)
                {
                    AchieveItemCanBeDone.gameObject.SetActive(true);
                }
                else
                {
                    AchieveItemCanBeDone.gameObject.SetActive(false);
                }
                // Each Init call starts another countdown; a countdown that calls Init breaks
                // right after, so one stays running.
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
    /// 领取每日竞赛奖励  精英竞赛：后台下发
    /// </summary>
    public void AchieveActivityAward()
    {
        // Sends the claim request only when the player data says a reward can be claimed.
        if (Global.Instance.LocalPlayer.EliteActivity.CanAchieveAward)
        {
            NetLogic.Instance.SendGetEliteRewardRequest(CallBackAddAchieve);
        }
    }

    /// <summary>
    /// On success credits the reward into UserPreferences and records it for analytics, soft
    /// currency in the third argument and hard currency in the fourth; a failure code changes
    /// nothing.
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
                    GlobalTalkingDate.DateCount("Send", "JinYingJS", itemCount, 0);
                }
                else if (itemKey == "chestofcoins" || itemKey == "eagle")
                {
                    UserPreferences.HardCurrency += itemCount;
                    GlobalTalkingDate.DateCount("Send", "JinYingJS", 0, itemCount);
                }
                if (Global.Instance.LocalPlayer.EliteActivity.EntityReward)
                {
                    // For a physical gift the input manager gets the activity ID and type 2, and
                    // the message box's callback opens its window.
                    UI_InputInfoManager.Instance.activityId = activityID;
                    UI_InputInfoManager.Instance.ActivityType = 2;
                    UI_MessageBox.Instance.OpenWindow("精英竞赛完成!", itemKey + ":" + itemCount, UI_InputInfoManager.Instance.ToggleWindowTeleOhone);
                }
                else
                {
                    UI_MessageBox.Instance.OpenWindow("精英竞赛完成!", itemKey + ":" + itemCount);
                }
            }
            // Runs even when itemKey is null.
            AchieveItemCanBeDone.gameObject.SetActive(true);
        }
    }
    IEnumerator RefreshRemainTime()
    {
        // The ID captured at start lets the loop notice when the player data moves on to a new
        // activity.
        int activeityID = (int)Global.Instance.LocalPlayer.EliteActivity.ActivityID;
        while (true)
        {
            DateTime EndTime = Global.Instance.LocalPlayer.EliteActivity.EndTime;
            DateTime NextRoundTime = Global.Instance.LocalPlayer.EliteActivity.NextRoundTime;
            // Recomputed every second from the live player data, so updated EndTime values are
            // picked up.
            TimeSpan remaintime = EndTime - DateTime.Now;
            if (remaintime < TimeSpan.Zero)
            {
                Label_RemainTime.text = "下次活动开始时间\n " + NextRoundTime;
                // Re-initialises only when the activity is valid and its ID differs; otherwise the
                // loop keeps showing the next start time.
                if (Global.Instance.LocalPlayer.EliteActivity.Valid
                    && activeityID != (int)Global.Instance.LocalPlayer.EliteActivity.ActivityID)
                {
                    Init();
                    break;
                }
            }
            else
            {
                string strremainTime = string.Empty;
                // Example: 3 h 4 min 5 s shows 03:04:05, while 1 day 5 h shows 1天, since the day
                // form drops hours.
                if (remaintime.Days == 0)
                {
                    strremainTime = string.Format("{0:D2}", remaintime.Hours) + ":"
                   + string.Format("{0:D2}", remaintime.Minutes) + ":"
                   + string.Format("{0:D2}", remaintime.Seconds);
                }
                else
                {
                    strremainTime = remaintime.Days + "天";
                }

                Label_RemainTime.text = "剩余时间 " + strremainTime;
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
