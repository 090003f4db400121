// Stands in for the body compression the protocol uses (EncodeType 1), backed by System.IO.Compression's deflate.
using System.IO;
using System.IO.Compression;

public static class LZPSS
{
	/// <summary>Level 1 is the fastest compression; any other level the smallest.</summary>
	public static byte[] compress(byte[] data, int level)
	{
		using (var output = new MemoryStream())
		{
			using (var deflate = new DeflateStream(output, level == 1 ? CompressionLevel.Fastest : CompressionLevel.Optimal))
			{
				deflate.Write(data, 0, data.Length);
			}
			return output.ToArray();
		}
	}

	public static byte[] decompress(byte[] data)
	{
		using (var input = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
		using (var output = new MemoryStream())
		{
			input.CopyTo(output);
			return output.ToArray();
		}
	}
}
