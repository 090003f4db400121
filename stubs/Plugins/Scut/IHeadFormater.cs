// Stands in for the game-server client library (Scut): splits a reply into its head and body.
public interface IHeadFormater
{
	bool TryParse(byte[] data, out PackageHead head, out byte[] bodyBytes);
}
