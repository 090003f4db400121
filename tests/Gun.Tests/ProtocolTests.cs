/*
 * Tests how CustomHeadFormater splits a server reply. Reply builds one the way the parser expects:
 * a 4-byte head length in the machine's byte order, then the serialized ResponsePack head, then
 * the body. The tests check that bad lengths are refused, that a compressed body is unpacked while
 * the head's fields are mapped, and that an empty body comes back as an empty array.
 */
using System;
using Gun.MessagePack;
using Xunit;
using ZyGames.Framework.Common.Serialization;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>CustomHeadFormater's rules for splitting a reply.</summary>
public class ProtocolTests
{
	static byte[] Reply(ResponsePack head, byte[] body)
	{
		byte[] bin = ProtoBufUtils.Serialize(head, true);
		byte[] data = new byte[4 + bin.Length + body.Length];
		BitConverter.GetBytes(bin.Length).CopyTo(data, 0);
		bin.CopyTo(data, 4);
		body.CopyTo(data, 4 + bin.Length);
		return data;
	}

	[Fact]
	public void ShortBufferOrBadLengthIsRefused()
	{
		PackageHead head;
		byte[] body;
		var formater = new CustomHeadFormater();
		// Three bytes cannot even hold the 4-byte length.
		Assert.False(formater.TryParse(new byte[3], out head, out body));
		byte[] data = Reply(new ResponsePack { MsgId = 1 }, new byte[0]);
		// A head length equal to the whole buffer claims more bytes than the 4-byte prefix leaves.
		BitConverter.GetBytes(data.Length).CopyTo(data, 0);
		Assert.False(formater.TryParse(data, out head, out body));
		BitConverter.GetBytes(-1).CopyTo(data, 0);
		Assert.False(formater.TryParse(data, out head, out body));
	}

	[Fact]
	public void EncodeType1BodyIsDecompressedAndMsgIdMasked()
	{
		byte[] plain = ProtoBufUtils.Serialize(new Response2002Pack { AfficheMsg = "notice" }, true);
		// Body type 1 is sent compressed, and MsgId has a high bit set alongside 5.
		byte[] data = Reply(new ResponsePack { MsgId = 0x40000005, ActionId = 2002, ErrorCode = 7, ErrorInfo = "x" }, LZPSS.compress(plain, 1));
		PackageHead head;
		byte[] body;
		Assert.True(new CustomHeadFormater().TryParse(data, out head, out body));
		// The parser keeps only the low bits, so 0x40000005 becomes 5; ErrorCode shows up as
		// StatusCode.
		Assert.Equal(5, head.MsgId);
		Assert.Equal(7, head.StatusCode);
		Assert.Equal("notice", ProtoBufUtils.Deserialize<Response2002Pack>(body).AfficheMsg);
	}

	[Fact]
	public void EmptyBodyGivesEmptyArray()
	{
		PackageHead head;
		byte[] body;
		Assert.True(new CustomHeadFormater().TryParse(Reply(new ResponsePack { MsgId = 3 }, new byte[0]), out head, out body));
		Assert.NotNull(body);
		Assert.Empty(body);
	}
}
