using System;

namespace Gun.MessagePack
{
	/// <summary>
	/// 活动（趣味模式）信息
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class ActivityInf
	{
		/// <summary>
		/// 活动ID(-1表示无)
		/// </summary>
		[ProtoBuf.ProtoMember(101)]
		public int ActivityID { get; set; }
		/// <summary>
		/// 开始时间
		/// </summary>
		[ProtoBuf.ProtoMember(102)]
		public DateTime BeginTime { get; set; }
		/// <summary>
		/// 结束时间
		/// </summary>
		[ProtoBuf.ProtoMember(103)]
		public DateTime EndTime { get; set; }
		/// <summary>
		/// 下一轮开始时间
		/// </summary>
		[ProtoBuf.ProtoMember(104)]
		public DateTime NextRoundTime { get; set; }
		/// <summary>
		/// 奖励道具key
		/// </summary>
		[ProtoBuf.ProtoMember(105)]
		public string ItemKey { get; set; }
		/// <summary>
		/// 奖励道具数量
		/// </summary>
		[ProtoBuf.ProtoMember(106)]
		public int ItemCount { get; set; }
		/// <summary>
		/// 是否有实物奖励
		/// </summary>
		[ProtoBuf.ProtoMember(107)]
		public bool EntityReward { get; set; }
		/// <summary>
		/// 实物奖励描述
		/// </summary>
		[ProtoBuf.ProtoMember(108)]
		public string EntityDesc { get; set; }
		/// <summary>
		/// 需要的累计分数
		/// </summary>
		[ProtoBuf.ProtoMember(110)]
		public int AccumStageScoreNeed { get; set; }
		/// <summary>
		/// 需要的累计击杀僵尸数量
		/// </summary>
		[ProtoBuf.ProtoMember(111)]
		public int AccumStageKillNeed { get; set; }
		/// <summary>
		/// 需要的累计金币数量
		/// </summary>
		[ProtoBuf.ProtoMember(112)]
		public int AccumStageCoinNeed { get; set; }
		/// <summary>
		/// 需要的累计BOSS数量
		/// </summary>
		[ProtoBuf.ProtoMember(113)]
		public int AccumStageBossNeed { get; set; }
		/// <summary>
		/// 需要的累计道具数量
		/// </summary>
		[ProtoBuf.ProtoMember(114)]
		public int AccumStageItemNeed { get; set; }
		/// <summary>
		/// 需要的累计投雷炸死数量
		/// </summary>
		[ProtoBuf.ProtoMember(115)]
		public int AccumStageGrenadeNeed { get; set; }
		/// <summary>
		/// 需要的累计导弹炸死数量
		/// </summary>
		[ProtoBuf.ProtoMember(116)]
		public int AccumStageMissileNeed { get; set; }
	}
}
