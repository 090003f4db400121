namespace Gun.MessagePack
{
	/// <summary>
	/// 7001返回数据包,星级排名
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class Response7001Pack
	{
		/// <summary>
		/// 用户的唯一身份标识
		/// </summary>
		[ProtoBuf.ProtoMember(101)]
		public string UID { get; set; }
		/// <summary>
		/// 消息ID
		/// </summary>
		[ProtoBuf.ProtoMember(102)]
		public int ID { get; set; }
		/// <summary>
		/// 星级排名
		/// </summary>
		[ProtoBuf.ProtoMember(103)]
		public int Rank { get; set; }
	}
}
