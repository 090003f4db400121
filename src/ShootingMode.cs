/// <summary>
/// How an enemy fires: in series broken by a delay, or in bursts.
/// </summary>
public enum ShootingMode
{
	series,
	burst
}
