/*
 * Moves an enemy to its next waypoint at a fixed falling speed with eased motion, reusing the walk
 * command's setup and completion. StartCommand sets the fall speed and moving state, builds its
 * own eased move and hands it to the walk overload that takes an action. With no next point it
 * falls back to the walk command's own start.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandFall : EnemyCommandWalk 
{
	public static readonly float fallingVelocity = 6f;
	public static string CommandName() { return "Fall"; }
	
	public override void StartCommand(Enemy enemy)
	{
		this.targetOriginalVelocity = fallingVelocity;
		this.targetVelocity = fallingVelocity;
		this.targetMovingState = "fall";
		
		WayPoint curPoint = enemy.GetNextPoint();
		if(curPoint != null) {
			Vector3 posdiff = curPoint.Position - enemy.transform.position;
		
			// This ease is a quarter sine: 0 at timeRate 0 and 1 at timeRate 1, fast at first and
			// slowing at the end.
			var eased1 = new UnityHelpers.MoveBy.EaseDelegate(timeRate => {
				return Mathf.Sin (timeRate * 0.5f * Mathf.PI);
			});
		
			// At timeRate 0 this gives 1 + sin(1.6π)/-sin(1.6π) = 0, and at 1 it gives 1 +
			// sin(2π)/-sin(1.6π) = 1, with the slope growing, so it starts slow and speeds up.
			var eased2 = new UnityHelpers.MoveBy.EaseDelegate(timeRate => {
				return 1 + Mathf.Sin((1.6f + 0.4f * timeRate) * Mathf.PI) / -Mathf.Sin(1.6f * Mathf.PI);
			});
		
			// Duration is distance over speed, e.g. 12 units at 6 per second takes 2 seconds;
			// SetIsDone runs only after the move ends.
			var moveBy1 = new UnityHelpers.MoveBy(posdiff, posdiff.magnitude / targetVelocity, eased1, eased2, eased1);
			var call = new UnityHelpers.Call( () => { 
				SetIsDone();
			});
			var sequence = new UnityHelpers.Sequence(new FiniteTimeAction[]{moveBy1, call });
			StartCommand(enemy, sequence);
		}
		else
		{
			base.StartCommand(enemy);
		}
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
		
		if(curPoint != null && nextPoint != null) {
			// The estimate uses the fixed falling speed, not the enemy's. If either point is
			// missing, the previous estimatedDuration is returned unchanged.
			estimatedDuration = (nextPoint.position - curPoint.position).magnitude / fallingVelocity;
		}
		return estimatedDuration;
	}
}
