namespace Gun.MessagePack
{
	/// <summary>
	/// 道具项：道具key和数量
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class GearItem
	{
		/// <summary>
		/// 道具key
		/// </summary>
		[ProtoBuf.ProtoMember(131)]
		public string ItemKey { get; set; }
		/// <summary>
		/// 道具数量
		/// </summary>
		[ProtoBuf.ProtoMember(132)]
		public int Count { get; set; }
	}
}
