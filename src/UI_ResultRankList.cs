using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rank list on the level summary: the server rank list with the local player's slot marked,
/// and the player's own rank number.
/// </summary>
public class UI_ResultRankList : MonoBehaviour
{
	public SlotLevelSummary slotPrototype;
	public Transform listRoot;
	public float slotOffset = 90;
	public UILabel myRank;

	private readonly List<SlotLevelSummary> slots = new List<SlotLevelSummary>();

	private static UI_ResultRankList _instance;
	public static UI_ResultRankList Instance
	{
		get
		{
			if (_instance == null) {
				_instance = (UI_ResultRankList) FindObjectOfType(typeof(UI_ResultRankList));
			}
			return _instance;
		}
	}

	public void RefreshUI()
	{
		int selfID = Global.Instance.LocalPlayer.ID;
		RankAttrib rank = Global.Instance.LocalPlayer.RankAttrib;
		UI_RankList.FillSlots(slotPrototype, listRoot, slotOffset, slots, rank.GGunStageScoreRankData,
			(RankUser user) => user.ID == selfID);
		if (myRank != null)
		{
			myRank.text = ((int)rank.GGunStageScoreRankNum).ToString();
		}
	}
}
