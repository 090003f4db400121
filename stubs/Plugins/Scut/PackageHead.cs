// Stands in for the game-server client library (Scut): the parsed head of one reply.
public class PackageHead
{
	public int MsgId { get; set; }
	public int ActionId { get; set; }
	public int StatusCode { get; set; }
	public string Description { get; set; }
	public string StrTime { get; set; }
}
