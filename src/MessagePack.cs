namespace Gun.MessagePack
{
	/// <summary>
	/// 请求消息头. The top two bits of MsgId carry the body's EncodeType.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class MessagePack
	{
		[ProtoBuf.ProtoMember(1)]
		public int MsgId { get; set; }
		[ProtoBuf.ProtoMember(2)]
		public int ActionId { get; set; }
		[ProtoBuf.ProtoMember(3)]
		public string SessionId { get; set; }
		[ProtoBuf.ProtoMember(4)]
		public int UserId { get; set; }
	}
}
