/// <summary>
/// Plain data holder pairing integer min and max with a type string.
/// </summary>
public class EnemyBalanceRange
{
	public int max;
	public int min;
	public string type = string.Empty;

	public EnemyBalanceRange ()
	{
	}
}
