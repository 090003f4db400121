/// <summary>
/// Error codes the server's replies carry.
/// </summary>
public static class NetConsts
{
	public const int NO_ERROR = 0;
}
