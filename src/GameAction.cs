// Stands in for the game-server client library's GameAction (Scut). It lives beside the game's own ActionParam and
// ActionResult because its abstract members take them.
using System;
using System.Threading;

/// <summary>
/// One protocol action: Send drives SetActionHead, SendParameter, DecodePackage in that order, and the caller reads
/// GetResponseData afterwards.
/// </summary>
public abstract class GameAction
{
	static int lastMsgId;

	protected GameAction(int actionId)
	{
		ActionId = actionId;
		Head = new PackageHead();
		Head.ActionId = actionId;
	}

	public PackageHead Head { get; private set; }

	public int ActionId { get; private set; }

	/// <summary>0 sends the body as is, 1 compresses it with LZPSS.</summary>
	public int EncodeType { get; set; }

	protected abstract void SetActionHead(NetWriter writer);

	protected abstract void SendParameter(NetWriter writer, ActionParam actionParam);

	protected abstract void DecodePackage(NetReader reader);

	public abstract ActionResult GetResponseData();

	/// <summary>
	/// The action for an id is the class named Action and the id in four digits (Action5005); null when there is none.
	/// </summary>
	public static GameAction Create(int actionId)
	{
		Type type = typeof(GameAction).Assembly.GetType("Action" + actionId.ToString("0000"));
		return type != null ? (GameAction)Activator.CreateInstance(type) : null;
	}

	/// <summary>
	/// Sends the request and decodes the reply; returns the reply's status (0 on success),
	/// NetReader.NetworkError when the server cannot be reached, NetReader.PackageError when the reply is malformed.
	/// </summary>
	public int Send(ActionParam actionParam)
	{
		// MsgId stays below 2^24: the reply head keeps only those bits.
		Head.MsgId = Interlocked.Increment(ref lastMsgId) & 0x00ffffff;
		NetWriter writer = new NetWriter();
		SetActionHead(writer);
		SendParameter(writer, actionParam);
		byte[] reply;
		try
		{
			reply = writer.Send();
		}
		catch (Exception e) when (e is System.IO.IOException || e is System.Net.Sockets.SocketException || e is AggregateException)
		{
			Head.StatusCode = NetReader.NetworkError;
			Head.Description = e.Message;
			return Head.StatusCode;
		}
		NetReader reader = new NetReader();
		if (!reader.pushNetStream(reply))
		{
			Head.StatusCode = NetReader.PackageError;
			return Head.StatusCode;
		}
		Head.StatusCode = reader.StatusCode;
		Head.Description = reader.Description;
		DecodePackage(reader);
		return Head.StatusCode;
	}
}
