using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gun.MessagePack;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>The server jobs, through NetLogic as the screens call it, against the server stand-in on a free loopback port.</summary>
[Collection("Engine")]
public class NetTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();

	public NetTests()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "gun-net-tests");
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		server.Start(0);
		NetWriter.ServerAddress = "127.0.0.1:" + server.Port;
	}

	public void Dispose()
	{
		server.Stop();
	}

	[Fact]
	public void NetworkAvailableFollowsTheServer()
	{
		Assert.True(NetLogic.Instance.NetworkAvailable);
		server.Stop();
		Assert.False(NetLogic.Instance.NetworkAvailable);
		int errorCode = NetConsts.NO_ERROR;
		NetLogic.Instance.SendGetAfficheRequest(code => errorCode = code);
		Assert.NotEqual(NetConsts.NO_ERROR, errorCode);
		server.Start(0);
		NetWriter.ServerAddress = "127.0.0.1:" + server.Port;
	}

	[Fact]
	public void GiftCodeKnownGivesItsGearUnknownAnError()
	{
		int errorCode = -1;
		List<Gun.MessagePack.GearItem> items = null;
		NetLogic.Instance.SendGetGiftCodeRequest("WELCOME2015", (code, list) => { errorCode = code; items = list; });
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
		Assert.Equal(server.Config.GiftCodes["WELCOME2015"].Select(i => i.ItemKey + i.Count), items.Select(i => i.ItemKey + i.Count));
		NetLogic.Instance.SendGetGiftCodeRequest("NO-SUCH-CODE", (code, list) => { errorCode = code; items = list; });
		Assert.NotEqual(NetConsts.NO_ERROR, errorCode);
		Assert.Empty(items);
	}

	[Fact]
	public void CheckinOncePerDay()
	{
		int errorCode = -1;
		NetLogic.Instance.SendCheckinRequest(code => errorCode = code);
		CheckinAttrib checkin = Global.Instance.LocalPlayer.CheckinAttrib;
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
		Assert.Equal(1, (int)checkin.CheckinDays);
		Assert.Equal(7, checkin.CheckinItems.Count);
		Assert.False(checkin.CanCheckin);
		NetLogic.Instance.SendCheckinRequest(code => errorCode = code);
		Assert.NotEqual(NetConsts.NO_ERROR, errorCode);
	}

	[Fact]
	public void BestScoreShowsInTheRankLists()
	{
		NetLogic.Instance.SendBestScoreRequest(1234, 3);
		int errorCode = -1;
		NetLogic.Instance.SendGameRankListNewRequest(code => errorCode = code);
		RankAttrib rank = Global.Instance.LocalPlayer.RankAttrib;
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
		Assert.Equal(1, (int)rank.GGunStageScoreRankNum);
		Assert.Equal(1234L, (long)rank.GGunStageScoreRankData.Single().RankValue);
		rank.GGunStageScoreRankData.Clear();
		NetLogic.Instance.SendUpdateDataRequest();
		Assert.Equal(3, (int)rank.GGunStageScoreRankData.Single().MulitaryRank);
	}

	[Fact]
	public void LevelStarsAndTaskRefreshGiveTheStarRank()
	{
		int errorCode = -1, rank = 0;
		NetLogic.Instance.SendRefreshLevelTaskRequest(new List<int> { 3, 2, 1 }, (code, r) => { errorCode = code; rank = r; });
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
		Assert.Equal(1, rank);
		errorCode = -1;
		NetLogic.Instance.SendUploadLevelStarRequest(code => errorCode = code);
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
	}

	[Fact]
	public void NoticeReachesThePlayer()
	{
		int errorCode = -1;
		NetLogic.Instance.SendGetAfficheRequest(code => errorCode = code);
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
		Assert.Equal(server.Config.Affiche, Global.Instance.LocalPlayer.AfficheMsg);
	}

	[Fact]
	public void ActivitiesJoinAndRewardOnce()
	{
		int joined = -1;
		NetLogic.Instance.SendJoinNationalWithPhoneRequest(11, "13800000000", code => joined = code);
		Assert.Equal(NetConsts.NO_ERROR, joined);
		joined = -1;
		NetLogic.Instance.SendJoinEliteWithPhoneRequest(21, "13800000000", code => joined = code);
		Assert.Equal(NetConsts.NO_ERROR, joined);

		var rewards = new List<string>();
		Action<int, string, int, int> collect = (code, key, count, id) => rewards.Add(code + ":" + key + ":" + count + ":" + id);
		NetLogic.Instance.SendGetNationalRewardRequest(collect);
		NetLogic.Instance.SendGetEliteRewardRequest(collect);
		NetLogic.Instance.SendGetEliteRewardRequest(collect);
		Assert.Equal("0:coin:1000:11", rewards[0]);
		Assert.Equal("0:eagle:10:21", rewards[1]);
		Assert.NotEqual("0", rewards[2].Split(':')[0]);
		Assert.NotEqual(DateTime.MinValue, Global.Instance.LocalPlayer.NationalActivity.LastRewardTime);
	}

	[Fact]
	public void RechargeAndBuyMultiplierReachTheServer()
	{
		NetLogic.Instance.SendRechargeInfRequest("ORDER1", "coins_small", 6f, true);
		Assert.Equal("ORDER1", server.Recharges.Single().OrderKey);
		int errorCode = -1;
		NetLogic.Instance.DoSendGetCurrentBuyCurrencyMulti(code => errorCode = code);
		Assert.Equal(NetConsts.NO_ERROR, errorCode);
		Assert.Equal(server.Config.CurrentBuyCurrencyMulti, (float)Global.Instance.LocalMisc.CurBuyCurrencyMulti);
	}
}
