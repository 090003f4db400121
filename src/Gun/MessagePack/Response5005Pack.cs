using System;
using System.Collections.Generic;

namespace Gun.MessagePack
{
	/// <summary>
	/// 5005返回数据包,礼包码换得的道具
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class Response5005Pack
	{
		public Response5005Pack()
		{
			// protobuf-net appends to this list, so a reply without items reads as an empty list.
			Items = new List<GearItem>();
		}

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
		/// 礼包码
		/// </summary>
		[ProtoBuf.ProtoMember(103)]
		public string GiftCode { get; set; }
		/// <summary>
		/// 换得的道具
		/// </summary>
		[ProtoBuf.ProtoMember(104)]
		public List<GearItem> Items { get; set; }
	}
}
