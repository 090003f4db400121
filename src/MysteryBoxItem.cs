using System;
using UnityEngine;

/// <summary>
/// A box opened in MysteryBoxScreen. Each opening draws one of its rewards by their probabilities.
/// </summary>
public class MysteryBoxItem : GearItem
{
	[Serializable]
	public class Reward
	{
		public GearItem item;
		public int amount = 1;
		// Weight of the reward; the chance is probability / sum of all probabilities.
		public float probability;
	}

	public Reward[] rewards;

	/// <summary>
	/// Draws a reward: e.g. probabilities 70, 20 and 10 give the first reward for a roll below 70,
	/// the second below 90, the third otherwise. Returns null with nothing to draw.
	/// </summary>
	public GearItem RandomObject(out int amount)
	{
		amount = 0;
		if (rewards == null || rewards.Length == 0)
		{
			return null;
		}

		float total = 0f;
		foreach (Reward reward in rewards)
		{
			total += reward.probability;
		}

		float roll = UnityEngine.Random.Range(0f, total);
		float sum = 0f;
		foreach (Reward reward in rewards)
		{
			sum += reward.probability;
			if (roll < sum)
			{
				amount = reward.amount;
				return reward.item;
			}
		}

		// A roll equal to the total falls past the last entry.
		Reward last = rewards[rewards.Length - 1];
		amount = last.amount;
		return last.item;
	}
}
