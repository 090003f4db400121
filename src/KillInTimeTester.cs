using UnityEngine;

/// <summary>
/// Counts a chain of kills: each kill must come before the time left from the previous one runs
/// out. The time is counted down by update(), called every frame by the player.
/// </summary>
public class KillInTimeTester
{
	// Seconds allowed between two kills of a chain.
	public float timeLimit = 3f;

	// Kills chained onto the first one; 0 after a single kill or a broken chain.
	public int killCount;

	private float timeLeft;

	public void init()
	{
		killCount = 0;
		timeLeft = 0f;
	}

	public void update()
	{
		if (timeLeft <= 0f)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		// The chain breaks once the time runs out.
		if (timeLeft <= 0f)
		{
			timeLeft = 0f;
			killCount = 0;
		}
	}

	public void onKillEnemy(Enemy enemy, bool headShoot, bool barrel)
	{
		killCount = timeLeft > 0f ? killCount + 1 : 0;
		timeLeft = timeLimit;
	}

	/// <summary>
	/// Time left for the next kill, in percent of timeLimit; -1 when no chain is running.
	/// </summary>
	public float getLastTimePercent()
	{
		if (timeLeft <= 0f)
		{
			return -1f;
		}
		return timeLeft / timeLimit * 100f;
	}
}
