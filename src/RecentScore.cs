/*
 * Sets the text to the score of the entry just ahead of the local player in the stage rank list;
 * if the player is first or absent, or the list is empty, the text is left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecentScore : MonoBehaviour
{
	public UIText scoreText;
	
	void Start()
	{
		List<RankUser> rankList = Global.Instance.LocalPlayer.RankAttrib.GGunStageScoreRankData;
		if (rankList == null || rankList.Count == 0)
			return;
		
		for (int i = 0; i < rankList.Count - 1; i ++)
		{
			if (rankList[i + 1].ID == Global.Instance.LocalPlayer.ID)
			{
				scoreText.text = rankList[i].RankValue.ToString();
				break;
			}
		}
	}
}
