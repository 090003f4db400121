// Stands in for the game server: listens on loopback, reads each request with the game's own packs (4-byte head
// length, MessagePack head, body; EncodeType 1 in the top bits of MsgId means an LZPSS body) and answers with a
// ResponsePack head and the reply pack. Gift codes, notices, the activities and the misc settings come from data.json;
// scores and stars sent by earlier requests make up the rank lists, and run reports the activities' totals; each new
// install is given its own identity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Gun.MessagePack;
using ZyGames.Framework.Common.Serialization;

namespace GameServer
{
	public class Server
	{
		public class Data
		{
			public string Affiche { get; set; }
			public int CheckinID { get; set; }
			public List<CheckinRewardItem> CheckinItems { get; set; }
			public Dictionary<string, List<Gun.MessagePack.GearItem>> GiftCodes { get; set; }
			public ActivityInf NationalActivity { get; set; }
			public ActivityInf EliteActivity { get; set; }
			public float CurrentBuyCurrencyMulti { get; set; }
			public int MiscConfigID { get; set; }
			public float UpdateMiscTimeInterval { get; set; }
			public GunMiscData Misc { get; set; }
		}

		class Score
		{
			public int ID;
			public long Value;
			public int MulitaryRank;
		}

		/// <summary>A player's totals toward an activity, added up from the run reports.</summary>
		class Totals
		{
			public int Score, Kill, Die, Coin, Boss, Item, Grenade, Missile;
		}

		/// <summary>A refusal: the reply carries this code and text and no body.</summary>
		class Refusal : Exception
		{
			public readonly int Code;
			public Refusal(int code, string message) : base(message) { Code = code; }
		}

		readonly object gate = new object();
		readonly Dictionary<string, Score> bestScores = new Dictionary<string, Score>();
		readonly Dictionary<string, int> stars = new Dictionary<string, int>();
		readonly Dictionary<string, DateTime> lastCheckin = new Dictionary<string, DateTime>();
		readonly Dictionary<string, int> checkinDays = new Dictionary<string, int>();
		readonly HashSet<string> claimed = new HashSet<string>();
		readonly Dictionary<string, int> playerIds = new Dictionary<string, int>();
		readonly Dictionary<string, Totals> totals = new Dictionary<string, Totals>();
		public readonly Dictionary<string, string> Phones = new Dictionary<string, string>();
		public readonly List<Request2020Pack> Recharges = new List<Request2020Pack>();

		TcpListener listener;
		Thread thread;

		public Data Config { get; private set; }
		public int Port { get; private set; }

		public Server() : this(Path.Combine(AppContext.BaseDirectory, "data.json"))
		{
		}

		public Server(string dataFile)
		{
			Config = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile));
		}

		/// <summary>Listens on the loopback address at port; port 0 takes a free one, read back from Port.</summary>
		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			thread = new Thread(AcceptLoop) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
			thread.Join();
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception e) when (e is SocketException || e is InvalidOperationException || e is ObjectDisposedException)
				{
					// Stop closed the listener.
					return;
				}
				using (client)
				{
					try
					{
						NetworkStream stream = client.GetStream();
						NetWriter.WriteFrame(stream, Handle(NetWriter.ReadFrame(stream)));
					}
					catch (IOException)
					{
					}
				}
			}
		}

		/// <summary>One request in, one reply out.</summary>
		public byte[] Handle(byte[] request)
		{
			int headLen = BitConverter.ToInt32(request, 0);
			byte[] headBytes = new byte[headLen];
			Buffer.BlockCopy(request, 4, headBytes, 0, headLen);
			MessagePack head = ProtoBufUtils.Deserialize<MessagePack>(headBytes);
			byte[] body = new byte[request.Length - 4 - headLen];
			Buffer.BlockCopy(request, 4 + headLen, body, 0, body.Length);
			if (head.MsgId >> 30 == 1)
			{
				body = LZPSS.decompress(body);
			}

			ResponsePack reply = new ResponsePack { MsgId = head.MsgId & 0x00ffffff, ActionId = head.ActionId, St = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
			byte[] replyBody;
			try
			{
				lock (gate)
				{
					object pack = Answer(head.ActionId, body);
					replyBody = pack != null ? ProtoBufUtils.Serialize(pack, true) : new byte[0];
				}
			}
			catch (Refusal refusal)
			{
				reply.ErrorCode = refusal.Code;
				reply.ErrorInfo = refusal.Message;
				replyBody = new byte[0];
			}
			byte[] replyHead = ProtoBufUtils.Serialize(reply, true);
			byte[] data = new byte[4 + replyHead.Length + replyBody.Length];
			BitConverter.GetBytes(replyHead.Length).CopyTo(data, 0);
			replyHead.CopyTo(data, 4);
			replyBody.CopyTo(data, 4 + replyHead.Length);
			return data;
		}

		static string Key(string uid, int id)
		{
			return string.IsNullOrEmpty(uid) ? "#" + id : uid;
		}

		object Answer(int actionId, byte[] body)
		{
			switch (actionId)
			{
				case 1:
					return null;
				case 2001:
				{
					var req = ProtoBufUtils.Deserialize<Request2001Pack>(body);
					byte[] rankData;
					int rankNum = RankList(Key(req.UID, req.ID), out rankData);
					return new Response2001Pack { ID = req.ID, UID = req.UID, GGunStageScoreRankNum = rankNum, GGunStageScoreRankData = rankData,
						NationalActivityID = Config.NationalActivity.ActivityID, EliteActivityID = Config.EliteActivity.ActivityID };
				}
				case 2002:
				{
					var req = ProtoBufUtils.Deserialize<Request2002Pack>(body);
					return new Response2002Pack { ID = req.ID, UID = req.UID, AfficheMsg = Config.Affiche };
				}
				case 2003:
				{
					// A new identity for an install that has none; a known one gets its own back, with its check-in state.
					var req = ProtoBufUtils.Deserialize<Request2003Pack>(body);
					string uid = string.IsNullOrEmpty(req.UID) ? Guid.NewGuid().ToString("N") : req.UID;
					int id;
					if (!playerIds.TryGetValue(uid, out id)) playerIds[uid] = id = 10001 + playerIds.Count;
					DateTime last;
					lastCheckin.TryGetValue(uid, out last);
					return new Response2003Pack { UID = uid, ID = id, CheckinID = Config.CheckinID, LastCheckinTime = last, RewardItems = Config.CheckinItems };
				}
				case 2006:
				{
					var req = ProtoBufUtils.Deserialize<Request2006Pack>(body);
					byte[] rankData;
					int rankNum = RankList(Key(req.UID, req.ID), out rankData);
					return new Response2006Pack { GGunStageScoreRankNum = rankNum, GGunStageScoreRankData = rankData };
				}
				case 2008:
				{
					var req = ProtoBufUtils.Deserialize<Request2008Pack>(body);
					string key = Key(req.UID, req.ID);
					DateTime now = DateTime.Now;
					DateTime last;
					bool hasLast = lastCheckin.TryGetValue(key, out last);
					if (hasLast && last.Date == now.Date) throw new Refusal(1, "already checked in today");
					int days = hasLast && last.Date == now.Date.AddDays(-1) ? checkinDays[key] + 1 : 1;
					checkinDays[key] = days;
					lastCheckin[key] = now;
					return new Response2008Pack { ID = req.ID, UID = req.UID, CheckinID = Config.CheckinID, CheckinDays = days, LastCheckinTime = now, RewardItems = Config.CheckinItems };
				}
				case 2010:
				{
					var req = ProtoBufUtils.Deserialize<Request2010Pack>(body);
					return new Response2010Pack { ID = req.ID, UID = req.UID, ConfigID = Config.MiscConfigID, UpdateMiscTimeInterval = Config.UpdateMiscTimeInterval, BinaryMiscData = ProtoBufUtils.Serialize(Config.Misc, true) };
				}
				case 2011:
				{
					var req = ProtoBufUtils.Deserialize<Request2011Pack>(body);
					Totals t = TotalsOf(Key(req.UID, req.ID), Config.NationalActivity);
					return new Response2011Pack { ID = req.ID, UID = req.UID, Activity = Config.NationalActivity, AccumStageScore = t.Score, AccumStageKillNum = t.Kill,
						AccumStageCoinNum = t.Coin, AccumStageBossNum = t.Boss, AccumStageItemNum = t.Item, AccumStageGrenadeNum = t.Grenade, AccumStageMissileNum = t.Missile };
				}
				case 2012:
				{
					var req = ProtoBufUtils.Deserialize<Request2012Pack>(body);
					Totals t = TotalsOf(Key(req.UID, req.ID), Config.EliteActivity);
					return new Response2012Pack { ID = req.ID, UID = req.UID, Activity = Config.EliteActivity, AccumStageScore = t.Score, AccumStageKillNum = t.Kill,
						AccumStageCoinNum = t.Coin, AccumStageBossNum = t.Boss, AccumStageItemNum = t.Item, AccumStageGrenadeNum = t.Grenade, AccumStageMissileNum = t.Missile };
				}
				case 2013:
				{
					var req = ProtoBufUtils.Deserialize<Request2013Pack>(body);
					string key = Key(req.UID, req.ID);
					foreach (ActivityInf activity in new[] { Config.NationalActivity, Config.EliteActivity })
					{
						Totals t = TotalsOf(key, activity);
						t.Score += req.GunStageScore;
						t.Kill += req.StageKillNum;
						t.Die += req.StageDieNum;
						t.Coin += req.StageCoinNum;
						t.Boss += req.StageBossNum;
						t.Item += req.StageItemNum;
						t.Grenade += req.StageGrenadaNum;
						t.Missile += req.StageMissileNum;
					}
					Totals n = TotalsOf(key, Config.NationalActivity), e = TotalsOf(key, Config.EliteActivity);
					return new Response2013Pack { ID = req.ID, UID = req.UID,
						NationalActivityID = Config.NationalActivity.ActivityID, NationalAccumStageScore = n.Score, NationalAccumKillNum = n.Kill, NationalAccumDieNum = n.Die,
						NationalAccumCoinNum = n.Coin, NationalBossNum = n.Boss, NationalItemNum = n.Item, NationalGrenadeNum = n.Grenade, NationalMissileNum = n.Missile,
						EliteActivityID = Config.EliteActivity.ActivityID, EliteAccumStageScore = e.Score, EliteAccumKillNum = e.Kill, EliteAccumDieNum = e.Die,
						EliteAccumCoinNum = e.Coin, EliteBossNum = e.Boss, EliteItemNum = e.Item, EliteGrenadeNum = e.Grenade, EliteMissileNum = e.Missile };
				}
				case 2014:
				{
					var req = ProtoBufUtils.Deserialize<Request2014Pack>(body);
					ActivityInf reward = Claim(Key(req.UID, req.ID), Config.NationalActivity);
					return new Response2014Pack { ID = req.ID, UID = req.UID, ItemKey = reward.ItemKey, ItemCount = reward.ItemCount, ActivityID = reward.ActivityID, LastRewardTime = DateTime.Now.Ticks };
				}
				case 2015:
				{
					var req = ProtoBufUtils.Deserialize<Request2015Pack>(body);
					ActivityInf reward = Claim(Key(req.UID, req.ID), Config.EliteActivity);
					return new Response2015Pack { ID = req.ID, UID = req.UID, ItemKey = reward.ItemKey, ItemCount = reward.ItemCount, ActivityID = reward.ActivityID, LastRewardTime = DateTime.Now.Ticks };
				}
				case 2016:
				{
					var req = ProtoBufUtils.Deserialize<Request2016Pack>(body);
					string key = Key(req.UID, req.ID);
					Score score;
					if (!bestScores.TryGetValue(key, out score) || score.Value < req.GunStageScore)
					{
						bestScores[key] = new Score { ID = req.ID, Value = req.GunStageScore, MulitaryRank = req.MulitaryRank };
					}
					return new Response2016Pack { ID = req.ID, UID = req.UID };
				}
				case 2018:
				{
					var req = ProtoBufUtils.Deserialize<Request2018Pack>(body);
					Join("elite", Key(req.UID, req.ID), req.ActivityID, req.PhoneNum);
					return new Response2018Pack { ID = req.ID, UID = req.UID };
				}
				case 2019:
				{
					var req = ProtoBufUtils.Deserialize<Request2019Pack>(body);
					Join("national", Key(req.UID, req.ID), req.ActivityID, req.PhoneNum);
					return new Response2019Pack { ID = req.ID, UID = req.UID };
				}
				case 2020:
				{
					var req = ProtoBufUtils.Deserialize<Request2020Pack>(body);
					Recharges.Add(req);
					return new Response2020Pack { ID = req.ID, UID = req.UID };
				}
				case 2021:
				{
					var req = ProtoBufUtils.Deserialize<Request2021Pack>(body);
					return new Response2021Pack { ID = req.ID, UID = req.UID, CurrentBuyCurrencyMulti = Config.CurrentBuyCurrencyMulti };
				}
				case 5005:
				{
					var req = ProtoBufUtils.Deserialize<Request5005Pack>(body);
					List<Gun.MessagePack.GearItem> items;
					if (req.GiftCode == null || !Config.GiftCodes.TryGetValue(req.GiftCode, out items)) throw new Refusal(2, "unknown gift code");
					if (!claimed.Add("gift:" + req.GiftCode + ":" + Key(req.UID, req.ID))) throw new Refusal(3, "gift code already used");
					return new Response5005Pack { ID = req.ID, UID = req.UID, GiftCode = req.GiftCode, Items = items };
				}
				case 7001:
				{
					var req = ProtoBufUtils.Deserialize<Request7001Pack>(body);
					string key = Key(req.UID, req.ID);
					int total = req.levelTaskFinshCount != null ? req.levelTaskFinshCount.Sum() : 0;
					stars[key] = total;
					int rank = 1 + stars.Count(kv => kv.Key != key && kv.Value > total);
					return new Response7001Pack { ID = req.ID, UID = req.UID, Rank = rank };
				}
				default:
					throw new Refusal(404, "unknown action " + actionId);
			}
		}

		/// <summary>Rows of every best score, highest first; returns the requester's place (0 without a score).</summary>
		int RankList(string key, out byte[] rankData)
		{
			var ordered = bestScores.OrderByDescending(kv => kv.Value.Value).ToList();
			var rows = new List<RankItem>();
			int own = 0;
			for (int i = 0; i < ordered.Count; i++)
			{
				Score s = ordered[i].Value;
				rows.Add(new RankItem { ID = s.ID, NickName = "Player" + s.ID, RankNumber = i + 1, RankValue = s.Value, MulitaryRank = s.MulitaryRank });
				if (ordered[i].Key == key) own = i + 1;
			}
			rankData = ProtoBufUtils.Serialize(rows, true);
			return own;
		}

		Totals TotalsOf(string key, ActivityInf activity)
		{
			Totals t;
			if (!totals.TryGetValue(activity.ActivityID + ":" + key, out t)) totals[activity.ActivityID + ":" + key] = t = new Totals();
			return t;
		}

		/// <summary>The activity's reward, once the player's totals reach each of its targets.</summary>
		ActivityInf Claim(string key, ActivityInf activity)
		{
			Totals t = TotalsOf(key, activity);
			if (t.Score < activity.AccumStageScoreNeed || t.Kill < activity.AccumStageKillNeed || t.Coin < activity.AccumStageCoinNeed
				|| t.Boss < activity.AccumStageBossNeed || t.Item < activity.AccumStageItemNeed || t.Grenade < activity.AccumStageGrenadeNeed
				|| t.Missile < activity.AccumStageMissileNeed) throw new Refusal(6, "activity target not reached");
			if (!claimed.Add("activity:" + activity.ActivityID + ":" + key)) throw new Refusal(4, "reward already claimed");
			return activity;
		}

		void Join(string kind, string key, int activityId, string phone)
		{
			if (string.IsNullOrEmpty(phone)) throw new Refusal(5, "no phone number");
			Phones[kind + ":" + activityId + ":" + key] = phone;
		}
	}
}
