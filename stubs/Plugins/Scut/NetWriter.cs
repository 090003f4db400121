// Stands in for the game-server client library (Scut): collects a request's head and body and posts them over TCP
// to the server named by the GAME_SERVER setting ("host:port"), returning the reply.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

public class NetWriter
{
	static string sessionId = string.Empty;
	static long userId;
	static string serverAddress;

	/// <summary>"host:port"; unset, it comes from the GAME_SERVER environment variable.</summary>
	public static string ServerAddress
	{
		get { return serverAddress ?? Environment.GetEnvironmentVariable("GAME_SERVER"); }
		set { serverAddress = value; }
	}

	/// <summary>Connect, send and receive timeout in milliseconds.</summary>
	public static int Timeout = 3000;

	byte[] headBuffer;
	byte[] bodyData;
	readonly StringBuilder fields = new StringBuilder();

	public static string getSessionID() { return sessionId; }
	public static long getUseID() { return userId; }

	public void SetHeadBuffer(byte[] head) { headBuffer = head; }
	public void SetBodyData(byte[] body) { bodyData = body; }

	/// <summary>Key/value body, sent as key=value pairs joined with '&amp;' when no body data is set.</summary>
	public void writeString(string key, string value)
	{
		if (fields.Length > 0) fields.Append('&');
		fields.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(value));
	}

	/// <summary>The request: a 4-byte head length, the head, then the body.</summary>
	public byte[] PostData()
	{
		byte[] head = headBuffer ?? new byte[0];
		byte[] body = bodyData ?? Encoding.UTF8.GetBytes(fields.ToString());
		byte[] data = new byte[4 + head.Length + body.Length];
		BitConverter.GetBytes(head.Length).CopyTo(data, 0);
		head.CopyTo(data, 4);
		body.CopyTo(data, 4 + head.Length);
		return data;
	}

	/// <summary>Sends the request framed by its length and reads the reply framed the same way. Throws IOException or
	/// SocketException when the server cannot be reached.</summary>
	public byte[] Send()
	{
		string address = ServerAddress;
		if (string.IsNullOrEmpty(address)) throw new IOException("GAME_SERVER is not set");
		int colon = address.LastIndexOf(':');
		string host = address.Substring(0, colon);
		int port = int.Parse(address.Substring(colon + 1));
		using (var client = new TcpClient())
		{
			if (!client.ConnectAsync(host, port).Wait(Timeout)) throw new IOException("connect timed out: " + address);
			client.SendTimeout = Timeout;
			client.ReceiveTimeout = Timeout;
			NetworkStream stream = client.GetStream();
			WriteFrame(stream, PostData());
			return ReadFrame(stream);
		}
	}

	public static void WriteFrame(Stream stream, byte[] data)
	{
		stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
		stream.Write(data, 0, data.Length);
		stream.Flush();
	}

	public static byte[] ReadFrame(Stream stream)
	{
		byte[] len = ReadExactly(stream, 4);
		return ReadExactly(stream, BitConverter.ToInt32(len, 0));
	}

	static byte[] ReadExactly(Stream stream, int count)
	{
		byte[] data = new byte[count];
		stream.ReadExactly(data, 0, count);
		return data;
	}
}
