using System;
using System.Collections.Generic;
using Gun.MessagePack;
using UnityEngine;
using ZyGames.Framework.Common.Serialization;

/// <summary>
/// The screens' way to the game server. Each request is sent through the Action class for its id, the reply is
/// stored where the screens read it (mostly Global.Instance.LocalPlayer), and on the next frame, as a reply from the
/// network would come, the callback gets the error code: NetConsts.NO_ERROR on success, the server's code on a
/// refusal, NetReader.NetworkError when the server cannot be reached.
/// </summary>
public class NetLogic
{
	private static NetLogic _instance;

	public static NetLogic Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NetLogic();
			}
			return _instance;
		}
	}

	private NetLogic()
	{
		NetReader.HeadFormater = new CustomHeadFormater();
	}

	/// <summary>
	/// Asks the server with action 1, which carries nothing; true when it answers.
	/// </summary>
	public bool NetworkAvailable
	{
		get { return new Action0001().Send(new ActionParam()) == NetConsts.NO_ERROR; }
	}

	private ReplyQueue replies;

	/// <summary>
	/// Runs the callback on the next frame, from an object kept across scene loads (made again after an engine reset).
	/// </summary>
	private void Reply(System.Action call)
	{
		if (replies == null)
		{
			GameObject go = new GameObject("NetLogic");
			UnityEngine.Object.DontDestroyOnLoad(go);
			replies = go.AddComponent<ReplyQueue>();
		}
		replies.calls.Add(call);
	}

	private class ReplyQueue : MonoBehaviour
	{
		public readonly List<System.Action> calls = new List<System.Action>();

		private void Update()
		{
			System.Action[] due = calls.ToArray();
			calls.Clear();
			foreach (System.Action call in due)
			{
				call();
			}
		}
	}

	private Player LocalPlayer
	{
		get { return Global.Instance.LocalPlayer; }
	}

	private string UID
	{
		get { return LocalPlayer.UID != null ? LocalPlayer.UID.ToString() : string.Empty; }
	}

	private int PlayerID
	{
		get { return (int)LocalPlayer.ID; }
	}

	/// <summary>
	/// Sends the request pack through the action for its id; the reply is null unless the error code is NO_ERROR.
	/// </summary>
	private int Send<TResponse>(ActionType type, object request, out TResponse response) where TResponse : class
	{
		GameAction action = GameAction.Create((int)type);
		int errorCode = action.Send(new ActionParam(request));
		ActionResult result = action.GetResponseData();
		response = errorCode == NetConsts.NO_ERROR && result != null ? result.GetValue() as TResponse : null;
		if (errorCode == NetConsts.NO_ERROR && response == null)
		{
			errorCode = NetReader.PackageError;
		}
		return errorCode;
	}

	/// <summary>
	/// Seconds the server's misc settings stay current; until they first come in this launch, they are asked at once.
	/// </summary>
	private float updateMiscTimeInterval;

	/// <summary>
	/// At the game's start: the login when the player has no identity yet, the misc settings when they are due, and
	/// the update data.
	/// </summary>
	public void SendStartRequests()
	{
		if (!LocalPlayer.Registed)
		{
			SendLoginRequest();
		}
		if ((DateTime.Now - Global.Instance.LocalMisc.LastUpdateMiscTime).TotalSeconds >= updateMiscTimeInterval)
		{
			SendUpdateMiscRequest();
		}
		SendUpdateDataRequest();
	}

	/// <summary>
	/// The server gives the player an identity and the check-in configuration.
	/// </summary>
	private void SendLoginRequest()
	{
		Response2003Pack response;
		if (Send(ActionType.Login, new Request2003Pack { UID = UID, ID = PlayerID }, out response) == NetConsts.NO_ERROR)
		{
			LocalPlayer.UID = response.UID;
			LocalPlayer.ID = response.ID;
			SetCheckin(response.CheckinID, response.LastCheckinTime, response.RewardItems);
		}
	}

	private void SendUpdateMiscRequest()
	{
		GunMisc misc = Global.Instance.LocalMisc;
		Response2010Pack response;
		if (Send(ActionType.UpdateMisc, new Request2010Pack { UID = UID, ID = PlayerID, ConfigID = misc.ConfigID }, out response) == NetConsts.NO_ERROR)
		{
			updateMiscTimeInterval = response.UpdateMiscTimeInterval;
			misc.ConfigID = response.ConfigID;
			misc.LastUpdateMiscTime = DateTime.Now;
			misc.LoadData(ProtoBufUtils.Deserialize<GunMiscData>(response.BinaryMiscData));
		}
	}

	public void SendUpdateDataRequest()
	{
		Response2001Pack response;
		if (Send(ActionType.UpdateData, new Request2001Pack { UID = UID, ID = PlayerID }, out response) == NetConsts.NO_ERROR)
		{
			Player player = LocalPlayer;
			if (!string.IsNullOrEmpty(response.NickName))
			{
				player.NickName = response.NickName;
			}
			player.ModifyUserInfGold = response.ModifyUserInfGold;
			player.CanRankReward = response.CanRankReward;
			player.LastUpdateDataTime = DateTime.Now;
			SetRankList(response.GGunStageScoreRankNum, response.GGunStageScoreRankData);
			player.Save();
			// The activities the player can join, fetched when the player's record holds another (-1: none).
			if (response.NationalActivityID != -1 && response.NationalActivityID != (int)player.NationalActivity.ActivityID)
			{
				SendGetNationalActivityRequest(response.NationalActivityID);
			}
			if (response.EliteActivityID != -1 && response.EliteActivityID != (int)player.EliteActivity.ActivityID)
			{
				SendGetEliteActivityRequest(response.EliteActivityID);
			}
		}
	}

	/// <summary>
	/// The national activity's dates, reward and targets, and the player's totals toward them.
	/// </summary>
	private void SendGetNationalActivityRequest(int activityId)
	{
		Response2011Pack response;
		if (Send(ActionType.GetNationalActivity, new Request2011Pack { UID = UID, ID = PlayerID, ActivityID = activityId }, out response) == NetConsts.NO_ERROR)
		{
			NationalActivityAttrib activity = LocalPlayer.NationalActivity;
			ActivityInf info = response.Activity;
			activity.ActivityID = info.ActivityID;
			activity.BeginTime = info.BeginTime;
			activity.EndTime = info.EndTime;
			activity.NextRoundTime = info.NextRoundTime;
			activity.ItemKey = info.ItemKey;
			activity.ItemCount = info.ItemCount;
			activity.EntityReward = info.EntityReward;
			activity.EntityDesc = info.EntityDesc;
			activity.AccumStageScoreNeed = info.AccumStageScoreNeed;
			activity.AccumStageKillNeed = info.AccumStageKillNeed;
			activity.AccumStageCoinNeed = info.AccumStageCoinNeed;
			activity.AccumStageBossNeed = info.AccumStageBossNeed;
			activity.AccumStageItemNeed = info.AccumStageItemNeed;
			activity.AccumStageGrenadeNeed = info.AccumStageGrenadeNeed;
			activity.AccumStageMissileNeed = info.AccumStageMissileNeed;
			activity.AccumStageScore = response.AccumStageScore;
			activity.AccumStageKillNum = response.AccumStageKillNum;
			activity.AccumStageCoinNum = response.AccumStageCoinNum;
			activity.AccumStageBossNum = response.AccumStageBossNum;
			activity.AccumStageItemNum = response.AccumStageItemNum;
			activity.AccumStageGrenadeNum = response.AccumStageGrenadeNum;
			activity.AccumStageMissileNum = response.AccumStageMissileNum;
			LocalPlayer.Save();
		}
	}

	/// <summary>
	/// The same for the elite activity.
	/// </summary>
	private void SendGetEliteActivityRequest(int activityId)
	{
		Response2012Pack response;
		if (Send(ActionType.GetEliteActivity, new Request2012Pack { UID = UID, ID = PlayerID, ActivityID = activityId }, out response) == NetConsts.NO_ERROR)
		{
			EliteActivityAttrib activity = LocalPlayer.EliteActivity;
			ActivityInf info = response.Activity;
			activity.ActivityID = info.ActivityID;
			activity.BeginTime = info.BeginTime;
			activity.EndTime = info.EndTime;
			activity.NextRoundTime = info.NextRoundTime;
			activity.ItemKey = info.ItemKey;
			activity.ItemCount = info.ItemCount;
			activity.EntityReward = info.EntityReward;
			activity.EntityDesc = info.EntityDesc;
			activity.AccumStageScoreNeed = info.AccumStageScoreNeed;
			activity.AccumStageKillNeed = info.AccumStageKillNeed;
			activity.AccumStageCoinNeed = info.AccumStageCoinNeed;
			activity.AccumStageBossNeed = info.AccumStageBossNeed;
			activity.AccumStageItemNeed = info.AccumStageItemNeed;
			activity.AccumStageGrenadeNeed = info.AccumStageGrenadeNeed;
			activity.AccumStageMissileNeed = info.AccumStageMissileNeed;
			activity.AccumStageScore = response.AccumStageScore;
			activity.AccumStageKillNum = response.AccumStageKillNum;
			activity.AccumStageCoinNum = response.AccumStageCoinNum;
			activity.AccumStageBossNum = response.AccumStageBossNum;
			activity.AccumStageItemNum = response.AccumStageItemNum;
			activity.AccumStageGrenadeNum = response.AccumStageGrenadeNum;
			activity.AccumStageMissileNum = response.AccumStageMissileNum;
			LocalPlayer.Save();
		}
	}

	/// <summary>
	/// A finished run's counts; the reply holds the player's totals toward both activities. Deaths, eagles, items and
	/// the like that the run does not count go as 0.
	/// </summary>
	public void SendStageResultRequest(ScoreManager score)
	{
		Request2013Pack request = new Request2013Pack { UID = UID, ID = PlayerID, GunStageScore = (int)score.GetStageScore,
			StageKillNum = score.KillCount, StageHeadshotNum = score.HeadshotNum, StageCoinNum = score.CoinsHit,
			StageEagleNum = score.EaglesCollected, StageBossNum = score.BossKilledCount, StageItemNum = score.ItemsCollected,
			StageGrenadaNum = score.GrenadeCount, StageMissileNum = score.MissileCount,
			StageHeadshotKillNum = score.HeadshotKillNum, StageCoinCollectedNum = score.CoinsCollected };
		Response2013Pack response;
		if (Send(ActionType.SendStageResult, request, out response) == NetConsts.NO_ERROR)
		{
			NationalActivityAttrib national = LocalPlayer.NationalActivity;
			national.AccumStageScore = response.NationalAccumStageScore;
			national.AccumStageKillNum = response.NationalAccumKillNum;
			national.AccumStageCoinNum = response.NationalAccumCoinNum;
			national.AccumStageBossNum = response.NationalBossNum;
			national.AccumStageItemNum = response.NationalItemNum;
			national.AccumStageGrenadeNum = response.NationalGrenadeNum;
			national.AccumStageMissileNum = response.NationalMissileNum;
			EliteActivityAttrib elite = LocalPlayer.EliteActivity;
			elite.AccumStageScore = response.EliteAccumStageScore;
			elite.AccumStageKillNum = response.EliteAccumKillNum;
			elite.AccumStageCoinNum = response.EliteAccumCoinNum;
			elite.AccumStageBossNum = response.EliteBossNum;
			elite.AccumStageItemNum = response.EliteItemNum;
			elite.AccumStageGrenadeNum = response.EliteGrenadeNum;
			elite.AccumStageMissileNum = response.EliteMissileNum;
			LocalPlayer.Save();
		}
	}

	public void SendGameRankListNewRequest(Action<int> callback)
	{
		Response2006Pack response;
		int errorCode = Send(ActionType.GameRankListNew, new Request2006Pack { UID = UID, ID = PlayerID }, out response);
		if (errorCode == NetConsts.NO_ERROR)
		{
			SetRankList(response.GGunStageScoreRankNum, response.GGunStageScoreRankData);
			LocalPlayer.Save();
		}
		if (callback != null) Reply(() => callback(errorCode));
	}

	/// <summary>
	/// The rank rows travel as a serialized list of RankItem; the list is refilled in place, since screens hold it.
	/// </summary>
	private void SetRankList(int rankNum, byte[] rankData)
	{
		RankAttrib rank = LocalPlayer.RankAttrib;
		rank.GGunStageScoreRankNum = rankNum;
		rank.GGunStageScoreRankData.Clear();
		if (rankData == null) return;
		foreach (RankItem item in ProtoBufUtils.Deserialize<List<RankItem>>(rankData))
		{
			RankUser user = new RankUser();
			user.ID = item.ID;
			user.NickName = item.NickName;
			user.StateName = item.StateName;
			user.CityName = item.CityName;
			user.RankNumber = item.RankNumber;
			user.RankValue = item.RankValue;
			user.MulitaryRank = item.MulitaryRank;
			rank.GGunStageScoreRankData.Add(user);
		}
	}

	public void SendGetGiftCodeRequest(string giftCode, Action<int, List<Gun.MessagePack.GearItem>> callback)
	{
		Response5005Pack response;
		int errorCode = Send(ActionType.GetGiftCode, new Request5005Pack { UID = UID, ID = PlayerID, GiftCode = giftCode }, out response);
		Reply(() => callback(errorCode, response != null ? response.Items : new List<Gun.MessagePack.GearItem>()));
	}

	/// <summary>
	/// The check-in state is updated in place, since the check-in screen holds it.
	/// </summary>
	public void SendCheckinRequest(Action<int> callback)
	{
		Response2008Pack response;
		int errorCode = Send(ActionType.Checkin, new Request2008Pack { UID = UID, ID = PlayerID }, out response);
		if (errorCode == NetConsts.NO_ERROR)
		{
			LocalPlayer.CheckinAttrib.CheckinDays = response.CheckinDays;
			SetCheckin(response.CheckinID, response.LastCheckinTime, response.RewardItems);
		}
		if (callback != null) Reply(() => callback(errorCode));
	}

	private void SetCheckin(int checkinID, DateTime lastCheckinTime, List<CheckinRewardItem> rewardItems)
	{
		CheckinAttrib checkin = LocalPlayer.CheckinAttrib;
		checkin.CheckinID = checkinID;
		checkin.LastCheckinTime = lastCheckinTime;
		if (rewardItems != null)
		{
			checkin.CheckinItems.Clear();
			foreach (CheckinRewardItem reward in rewardItems)
			{
				CheckinItem item = new CheckinItem();
				item.Day = reward.Day;
				item.ItemKey = reward.ItemKey;
				item.Count = reward.Count;
				checkin.CheckinItems.Add(item);
			}
		}
		LocalPlayer.LastGetCheckinDataTime = DateTime.Now;
		LocalPlayer.Save();
	}

	public void SendBestScoreRequest(int score, int militaryRank)
	{
		Response2016Pack response;
		if (Send(ActionType.SendBestScore, new Request2016Pack { UID = UID, ID = PlayerID, GunStageScore = score, MulitaryRank = militaryRank }, out response) == NetConsts.NO_ERROR)
		{
			LocalPlayer.RankAttrib.GunStageScore = score;
			LocalPlayer.Save();
		}
	}

	/// <summary>
	/// Uploads every level's finished task count, as the level screen does.
	/// </summary>
	public void SendUploadLevelStarRequest(Action<int> callback)
	{
		List<int> finishCountList = new List<int>();
		foreach (var item in Global.Instance.levelManager.levelCfgInfoTable)
		{
			int curFinishCount = 0;
			int totleCount = 0;
			item.Value.getTotalTaskCount(out curFinishCount, out totleCount);
			finishCountList.Add(curFinishCount);
		}
		SendRefreshLevelTaskRequest(finishCountList, delegate(int errorCode, int rank) {
			if (callback != null) callback(errorCode);
		});
	}

	/// <summary>
	/// The callback gets the player's star rank.
	/// </summary>
	public void SendRefreshLevelTaskRequest(List<int> finishCountList, Action<int, int> callback)
	{
		Response7001Pack response;
		int errorCode = Send(ActionType.RefreshLevelTaskFinish, new Request7001Pack { UID = UID, ID = PlayerID, levelTaskFinshCount = finishCountList }, out response);
		if (callback != null) Reply(() => callback(errorCode, response != null ? response.Rank : 0));
	}

	public void SendGetAfficheRequest(Action<int> callback)
	{
		Response2002Pack response;
		int errorCode = Send(ActionType.GetAffiche, new Request2002Pack { UID = UID, ID = PlayerID }, out response);
		if (errorCode == NetConsts.NO_ERROR)
		{
			LocalPlayer.AfficheMsg = response.AfficheMsg;
			LocalPlayer.LastAfficheMsgTime = DateTime.Now;
			LocalPlayer.Save();
		}
		if (callback != null) Reply(() => callback(errorCode));
	}

	public void SendJoinNationalWithPhoneRequest(int activityId, string phoneNum, Action<int> callback)
	{
		Response2019Pack response;
		int errorCode = Send(ActionType.JoinNationalWithPhone, new Request2019Pack { UID = UID, ID = PlayerID, ActivityID = activityId, PhoneNum = phoneNum }, out response);
		if (callback != null) Reply(() => callback(errorCode));
	}

	public void SendJoinEliteWithPhoneRequest(int activityId, string phoneNum, Action<int> callback)
	{
		Response2018Pack response;
		int errorCode = Send(ActionType.JoinEliteWithPhone, new Request2018Pack { UID = UID, ID = PlayerID, ActivityID = activityId, PhoneNum = phoneNum }, out response);
		if (callback != null) Reply(() => callback(errorCode));
	}

	/// <summary>
	/// The callback gets the reward's item key, count and activity id; the claim time is kept so the award is not
	/// claimed twice.
	/// </summary>
	public void SendGetNationalRewardRequest(Action<int, string, int, int> callback)
	{
		Response2014Pack response;
		int errorCode = Send(ActionType.GetNationalReward, new Request2014Pack { UID = UID, ID = PlayerID }, out response);
		if (errorCode == NetConsts.NO_ERROR)
		{
			LocalPlayer.NationalActivity.LastRewardTime = new DateTime(response.LastRewardTime);
			LocalPlayer.Save();
			Reply(() => callback(errorCode, response.ItemKey, response.ItemCount, response.ActivityID));
		}
		else
		{
			Reply(() => callback(errorCode, null, 0, -1));
		}
	}

	public void SendGetEliteRewardRequest(Action<int, string, int, int> callback)
	{
		Response2015Pack response;
		int errorCode = Send(ActionType.GetEliteReward, new Request2015Pack { UID = UID, ID = PlayerID }, out response);
		if (errorCode == NetConsts.NO_ERROR)
		{
			LocalPlayer.EliteActivity.LastRewardTime = new DateTime(response.LastRewardTime);
			LocalPlayer.Save();
			Reply(() => callback(errorCode, response.ItemKey, response.ItemCount, response.ActivityID));
		}
		else
		{
			Reply(() => callback(errorCode, null, 0, -1));
		}
	}

	public void SendRechargeInfRequest(string orderKey, string productID, float price, bool succeed)
	{
		Response2020Pack response;
		Send(ActionType.RechargeInf, new Request2020Pack { UID = UID, ID = PlayerID, OrderKey = orderKey, ProductID = productID, Price = price, Succeed = succeed }, out response);
	}

	/// <summary>
	/// Refreshes Global.Instance.LocalMisc.CurBuyCurrencyMulti before a currency purchase.
	/// </summary>
	public void DoSendGetCurrentBuyCurrencyMulti(Action<int> callback)
	{
		Response2021Pack response;
		int errorCode = Send(ActionType.UpdateBuyCurrencyMulti, new Request2021Pack { UID = UID, ID = PlayerID }, out response);
		if (errorCode == NetConsts.NO_ERROR)
		{
			Global.Instance.LocalMisc.CurBuyCurrencyMulti = response.CurrentBuyCurrencyMulti;
		}
		if (callback != null) Reply(() => callback(errorCode));
	}
}
