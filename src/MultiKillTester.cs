using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts multi-kills: killsNeeded kills within timeWindow seconds make one event. The player reads
/// eventCount and calls init() once it has handled it.
/// </summary>
public class MultiKillTester
{
	public int killsNeeded = 3;
	public float timeWindow = 1f;

	public int eventCount;

	private readonly List<float> killTimes = new List<float>();

	public void init()
	{
		eventCount = 0;
		killTimes.Clear();
	}

	public void onKillEnemy(Enemy enemy, bool headShoot, bool barrel)
	{
		float now = Time.time;
		// Kills older than the window no longer count toward this one.
		killTimes.RemoveAll(t => now - t > timeWindow);
		killTimes.Add(now);
		if (killTimes.Count >= killsNeeded)
		{
			eventCount++;
			killTimes.Clear();
		}
	}
}
