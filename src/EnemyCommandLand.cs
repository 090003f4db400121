/*
 * Plays a landing animation for a set time without moving the enemy, then returns it to idle.
 * StartCommand switches the animation state and starts a timer sequence with no target. The
 * sequence's last call marks the command done, and FixedUpdate does nothing, so only that callback
 * completes it.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandLand : EnemyCommand 
{
	public override bool cloneable {
		get {
			return true;
		}
	}

	public static string CommandName() { return "Land"; }
	
	public float duration = 1f;
	
	/// <summary>
	/// Copies the duration so a cloned land command keeps its timing.
	/// </summary>
	protected override EnemyCommand InitClone(EnemyCommand other) {
		(other as EnemyCommandLand).clone = true;
		(other as EnemyCommandLand).duration = duration;
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		AnimationStateController animController = enemy.gameObject.GetComponent<AnimationStateController>();
		if(animController == null) {
			// Falls back to a component found among the children when the enemy root has none.
			animController = enemy.gameObject.GetComponentInChildren<AnimationStateController>();
		}
		
		animController.stateMoving = "land";
		// The animation length is set to the same duration as the delay below, so the clip and the
		// timer end together.
		animController.SetCurrentLength(duration);
		
		Sequence sequence = new Sequence( new FiniteTimeAction[] {
			new DelayTime(duration),
			new Call( () => { 
				this.isDone = true;
				animController.stateMoving = "idle";
			}
		)});
		sequence.Start(null);
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		// The estimate is the configured duration and does not depend on waypoints.
		this.estimatedDuration = this.duration;
		
		return duration;
	}
	
	public override void FixedUpdate()
	{
	}
}
