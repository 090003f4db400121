namespace Gun.MessagePack
{
	/// <summary>
	/// 返回消息头. ErrorCode 0 means success; the top two bits of MsgId carry the body's EncodeType.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class ResponsePack
	{
		[ProtoBuf.ProtoMember(1)]
		public int MsgId { get; set; }
		[ProtoBuf.ProtoMember(2)]
		public int ActionId { get; set; }
		[ProtoBuf.ProtoMember(3)]
		public int ErrorCode { get; set; }
		[ProtoBuf.ProtoMember(4)]
		public string ErrorInfo { get; set; }
		[ProtoBuf.ProtoMember(5)]
		public string St { get; set; }
	}
}
