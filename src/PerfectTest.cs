/// <summary>
/// Tells whether a wave was cleared perfectly: from start() to end() every kill chained onto the
/// previous one in time. The player updates tester each frame.
/// </summary>
public class PerfectTest
{
	public KillInTimeTester tester = new KillInTimeTester();

	private bool working;
	private int kills;

	/// <summary>
	/// True while a wave is tested, at least one enemy was killed and the chain never broke.
	/// </summary>
	public bool isWorking
	{
		get { return working && kills > 0; }
	}

	public void init()
	{
		tester.init();
		working = false;
		kills = 0;
	}

	public void start()
	{
		tester.init();
		working = true;
		kills = 0;
	}

	public void end()
	{
		working = false;
	}

	public void onKillEnemy(Enemy enemy, bool headShoot, bool barrel)
	{
		if (!working)
		{
			return;
		}
		tester.onKillEnemy(enemy, headShoot, barrel);
		// After the first kill of the wave, a count back at 0 means the chain broke.
		if (kills > 0 && tester.killCount == 0)
		{
			working = false;
		}
		kills++;
	}
}
