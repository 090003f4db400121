/*
 * Moves an enemy to its next waypoint at its run speed through the walk command's movement, with
 * the run animation. The estimate divides the distance between consecutive path points by the same
 * speed.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandRun : EnemyCommandWalk 
{
	public static string CommandName() { return "Run"; }
	
	public override void StartCommand(Enemy enemy)
	{
		this.targetOriginalVelocity = enemy.velocityRun;
		this.targetVelocity = enemy.VelocityRun;
		this.targetMovingState = "run";
		base.StartCommand(enemy);
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
		
		if(curPoint != null && nextPoint != null) {
			// For example, points 10 units apart at run speed 5 estimate 2 seconds. Missing points
			// keep the previous value.
			estimatedDuration = (nextPoint.position - curPoint.position).magnitude / enemy.VelocityRun;
		}
		return estimatedDuration;
	}
}
