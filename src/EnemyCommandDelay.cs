/*
 * Finishes a fixed duration after it starts. The wait runs in a Sequence rather than in
 * FixedUpdate, and the estimate equals that duration.
 */
using UnityEngine;
using System;
using UnityHelpers;

[Serializable]
public class EnemyCommandDelay : EnemyCommand
{
	public float duration = 1f;

	public override bool cloneable
	{
		get { return true; }
	}

	public static string CommandName()
	{
		return "Delay";
	}

	/// <summary>
	/// Copies duration so the clone waits as long as the asset does.
	/// </summary>
	protected override EnemyCommand InitClone(EnemyCommand other)
	{
		(other as EnemyCommandDelay).clone = true;
		(other as EnemyCommandDelay).duration = duration;

		return other;
	}

	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		var sequence = new Sequence (
			new DelayTime(duration),
			new Call(delegate() {
				isDone = true;
			})
		);
		sequence.Start(null);
	}

	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		estimatedDuration = duration;
		return duration;
	}

	public override void FixedUpdate()
	{
		
	}
}
