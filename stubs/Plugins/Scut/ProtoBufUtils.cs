// Stands in for the game-server client library (Scut): protobuf (de)serialization, handed on to protobuf-net.
using System;
using System.IO;

namespace ZyGames.Framework.Common.Serialization
{
	public static class ProtoBufUtils
	{
		/// <summary>With strict set a null value throws; otherwise it gives an empty buffer.</summary>
		public static byte[] Serialize(object value, bool strict)
		{
			if (value == null)
			{
				if (strict) throw new ArgumentNullException("value");
				return new byte[0];
			}
			using (var stream = new MemoryStream())
			{
				ProtoBuf.Serializer.NonGeneric.Serialize(stream, value);
				return stream.ToArray();
			}
		}

		public static T Deserialize<T>(byte[] data)
		{
			using (var stream = new MemoryStream(data ?? new byte[0]))
			{
				return ProtoBuf.Serializer.Deserialize<T>(stream);
			}
		}
	}
}
