using UnityEngine;

/// <summary>
/// Chain of kills for tasks: like KillInTimeTester, but measured from the time of each kill, so
/// no per-frame update is needed.
/// </summary>
public class KillInTimeTesterEX
{
	// Seconds allowed between two kills of a chain.
	public float timeLimit = 3f;

	// Kills chained onto the first one; 0 after a single kill or a broken chain.
	public int killCount;

	private float lastKillTime = -1f;

	public void init()
	{
		killCount = 0;
		lastKillTime = -1f;
	}

	public void onKillEnemy(Enemy enemy, bool headShoot, bool barrel)
	{
		bool inTime = lastKillTime >= 0f && Time.time - lastKillTime <= timeLimit;
		killCount = inTime ? killCount + 1 : 0;
		lastKillTime = Time.time;
	}
}
