// Stands in for the game-server client library (Scut): reads one reply through the head formater and hands back its status and body.
public class NetReader
{
	/// <summary>Status when the server could not be reached.</summary>
	public const int NetworkError = -1;
	/// <summary>Status when the reply could not be split into head and body.</summary>
	public const int PackageError = -2;

	/// <summary>The formater every reply is parsed with; the game sets its own.</summary>
	public static IHeadFormater HeadFormater { get; set; }

	public PackageHead Head { get; private set; }
	public byte[] Buffer { get; private set; }

	public int StatusCode { get { return Head != null ? Head.StatusCode : PackageError; } }
	public string Description { get { return Head != null ? Head.Description : null; } }

	public bool pushNetStream(byte[] data)
	{
		PackageHead head;
		byte[] body;
		if (HeadFormater == null || !HeadFormater.TryParse(data, out head, out body))
		{
			return false;
		}
		Head = head;
		Buffer = body;
		return true;
	}
}
