using System;
using System.Collections.Generic;

namespace Gun.MessagePack
{
	/// <summary>
	/// 2003消息,登陆初始化（常规模式）
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class Request2003Pack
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
		/// 数据验证码
		/// </summary>
		[ProtoBuf.ProtoMember(111)]
		public string VCode { get; set; }
		/// <summary>
		/// 传输验证码
		/// </summary>
		[ProtoBuf.ProtoMember(120)]
		public string TCode { get; set; }
	}
}
