/*
 * Splits received bytes into a head and a body. The first 4 bytes hold the head length, read with
 * BitConverter in the platform's byte order. That many bytes follow as a protobuf ResponsePack,
 * and the rest is the body. It returns false on a short buffer or an out-of-range length. Protobuf
 * errors are not caught.
 */
using Gun.MessagePack;
using ZyGames.Framework.Common.Serialization;

public class CustomHeadFormater : IHeadFormater
{
    public CustomHeadFormater()
    {
    }

    public bool TryParse(byte[] data, out PackageHead head, out byte[] bodyBytes)
    {
        bodyBytes = null;
        head = null;
        int position = 0;
        if (data == null || data.Length < 4) return false;
        int headLen = GetInt(data, ref position);
        // With 10 bytes of data, position is 4, so headLen may be at most 6.
        if (headLen < 0 || headLen > data.Length - position) return false;
        byte[] bin = new byte[headLen];
        System.Buffer.BlockCopy(data, position, bin, 0, bin.Length);
        position += headLen;

        ResponsePack pack = ZyGames.Framework.Common.Serialization.ProtoBufUtils.Deserialize<ResponsePack>(bin);

        head = new PackageHead(); head.StatusCode = pack.ErrorCode;
        head.MsgId = pack.MsgId;
        head.Description = pack.ErrorInfo;
        head.ActionId = pack.ActionId;
        head.StrTime = pack.St;

        // Reads the encode type from bits 30 and up, as BaseAction writes it. The mask keeps only
        // the low 24 bits, so 0x40000007 gives type 1 and MsgId 7.
        int packEncodeType = head.MsgId >> 30;
        head.MsgId = head.MsgId & 0x00ffffff;

        int len = data.Length - position;
        if (len > 0)
        {
            bodyBytes = new byte[len];
            System.Buffer.BlockCopy(data, position, bodyBytes, 0, len);
            if (packEncodeType == 1)
            {
                bodyBytes = LZPSS.decompress(bodyBytes);
            }
        }
        else
        {
            // An empty body is returned as a zero-length array, not null.
            bodyBytes = new byte[0];
        }

        return true;
    }
    private int GetInt(byte[] data, ref int pos)
    {
        var value = System.BitConverter.ToInt32(data, pos);
        pos += 4;
        return value;
    }
}
