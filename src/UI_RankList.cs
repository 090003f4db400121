using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaderboard list: one slot per entry of the server rank list, or of the local rank list after
/// SwitchRankList. The local player's slot is marked and selected.
/// </summary>
public class UI_RankList : MonoBehaviour
{
	public SlotLevelSummary slotPrototype;
	public Transform listRoot;
	public float slotOffset = 90;

	private bool showLocal;
	private readonly List<SlotLevelSummary> slots = new List<SlotLevelSummary>();
	private SlotLevelSummary selfSlot;

	private static UI_RankList _instance;
	public static UI_RankList Instance
	{
		get
		{
			if (_instance == null) {
				_instance = (UI_RankList) FindObjectOfType(typeof(UI_RankList));
			}
			return _instance;
		}
	}

	/// <summary>
	/// Shows the server list as stored, then again when a fresh copy arrives.
	/// </summary>
	public void FirstRefreshUI()
	{
		showLocal = false;
		RefreshUI();
		NetLogic.Instance.SendGameRankListNewRequest((int errorCode) => {
			if (errorCode == NetConsts.NO_ERROR && !showLocal)
			{
				RefreshUI();
			}
		});
	}

	public void SwitchRankList()
	{
		showLocal = !showLocal;
		RefreshUI();
		SelectSlot();
	}

	public void SelectSlot()
	{
		if (selfSlot != null)
		{
			UIKeyboardCtrlManager.setSelectButton(selfSlot.gameObject);
		}
		else
		{
			UIKeyboardCtrlManager.selectDefaultButton(0.1f);
		}
	}

	public void RefreshUI()
	{
		if (showLocal)
		{
			selfSlot = FillSlots(slotPrototype, listRoot, slotOffset, slots, LocalRankList.mLocalRankList,
				(RankUser user) => user.StateName == LocalRankList.LocalUserID);
		}
		else
		{
			int selfID = Global.Instance.LocalPlayer.ID;
			selfSlot = FillSlots(slotPrototype, listRoot, slotOffset, slots, Global.Instance.LocalPlayer.RankAttrib.GGunStageScoreRankData,
				(RankUser user) => user.ID == selfID);
		}
	}

	/// <summary>
	/// Makes one slot per user under root, offsetDown apart, reusing the slots made before and
	/// hiding the spare ones. Returns the slot of the user isSelf picks, if any.
	/// </summary>
	public static SlotLevelSummary FillSlots(SlotLevelSummary prototype, Transform root, float offsetDown,
		List<SlotLevelSummary> slots, List<RankUser> users, System.Func<RankUser, bool> isSelf)
	{
		SlotLevelSummary self = null;
		int count = users != null ? users.Count : 0;
		for (int i = 0; i < count; i++)
		{
			if (i == slots.Count)
			{
				GameObject go = (GameObject)Instantiate(prototype.gameObject);
				go.transform.parent = root;
				go.transform.localScale = Vector3.one;
				slots.Add(go.GetComponent<SlotLevelSummary>());
			}
			RankUser user = users[i];
			SlotLevelSummary slot = slots[i];
			bool you = isSelf(user);
			slot.gameObject.SetActive(true);
			slot.transform.localPosition = new Vector3(0, -offsetDown * i, 0);
			slot.number.text = (user.RankNumber > 0 ? (int)user.RankNumber : i + 1).ToString();
			slot.userName.text = user.NickName;
			slot.highscore.text = user.RankValue.ToString();
			slot.backgroundYou.SetActive(you);
			slot.backgroundFriend.SetActive(!you);
			if (you)
			{
				self = slot;
			}
		}
		for (int i = count; i < slots.Count; i++)
		{
			slots[i].gameObject.SetActive(false);
		}
		return self;
	}
}
