/*
 * When enabled, requests the rank list from the server, then finds the ranked player just ahead of
 * the local stage score and shows that player's rank, name and score with the points still needed
 * to pass them; if the request fails or no such player is found, the panel under the first child
 * is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DeadRankList : MonoBehaviour {
    void OnEnable()
    {
        // On success ShowMyScore fills the panel or hides it; on failure the panel is hidden.
        NetLogic.Instance.SendGameRankListNewRequest((int errorCoded) =>
        {
            // Runs whether or not the rank request succeeded.
            NetLogic.Instance.SendUpdateDataRequest();
            if (errorCoded == NetConsts.NO_ERROR)
            {
                ShowMyScore();
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }



        });

    }
    /// <summary>
    /// 这是爽快的指针死亡计分排行榜
    /// </summary>
    void ShowMyScore()
    {
        // The stage score is truncated to int, so the gap shown below is in whole points.
        int MyScore = (int)ScoreManager.Instance.GetStageScore;
        RankUser LastPlayerTrans = ReturnLastPlayer(MyScore);
        if (LastPlayerTrans != null && LastPlayerTrans.RankValue - MyScore > 0)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            // Child path 0/0/0 holds the rank number, 0/1/0 and 0/1/1 the name and score, and
            // 0/2/1 the gap; reordering the prefab's children breaks these lookups.
            transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UILabel>().text = LastPlayerTrans.RankNumber + ".";
            transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<UILabel>().text = LastPlayerTrans.NickName;
            transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<UILabel>().text = LastPlayerTrans.RankValue.ToString();
            transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<UILabel>().text = (LastPlayerTrans.RankValue - MyScore).ToString();
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    ///获取下一个排名玩家
    /// </summary>
    /// <param name="score"></param>
    RankUser ReturnLastPlayer(int score)
    {
        // Returns the entry just before the first one that either scores at or below the given
        // score or has a rank number not below the local player's rank number; e.g. values 500,
        // 300, 200 with score 250 stop at 200 and return the 300 entry. If the first entry already
        // stops the scan, or no entry stops it, the result is null.
        List<RankUser> RankDataList = Global.Instance.LocalPlayer.RankAttrib.GGunStageScoreRankData;
        for (int i = 0; i < RankDataList.Count; i++)
        {
            if (RankDataList[i].RankNumber < Global.Instance.LocalPlayer.RankAttrib.GGunStageScoreRankNum)
            {
                if (RankDataList[i].RankValue > score)
                {
                    continue;
                }
                else
                {
                    if (i == 0)
                    {
                        return null;
                    }
                    return RankDataList[i - 1];
                }
            }
            else
            {
                if (i == 0)
                {
                    return null;
                }
                else
                {
                    return RankDataList[i - 1];
                }
            }
        }
        return null;
    }
}
