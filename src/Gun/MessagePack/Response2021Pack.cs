namespace Gun.MessagePack
{
	/// <summary>
	/// 2021返回数据包,当前购买货币的倍率
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class Response2021Pack
	{
		/// <summary>
		/// 用户的唯一身份标识
		/// </summary>
		[ProtoBuf.ProtoMember(102)]
		public string UID { get; set; }
		/// <summary>
		/// 消息ID
		/// </summary>
		[ProtoBuf.ProtoMember(103)]
		public int ID { get; set; }
		/// <summary>
		/// 当前购买货币的倍率
		/// </summary>
		[ProtoBuf.ProtoMember(104)]
		public float CurrentBuyCurrencyMulti { get; set; }
	}
}
