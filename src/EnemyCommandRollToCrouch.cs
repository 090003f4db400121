/*
 * Rolls an enemy to its next waypoint at its roll speed using the walk movement. The enemy is in a
 * crouching posture while moving and settles to crouch when the move ends.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandRollToCrouch : EnemyCommandWalk 
{
	public static string CommandName() { return "Roll To Crouch"; }
	
	public override void StartCommand(Enemy enemy)
	{
		// The field is the reference speed and the property the current one. Walk divides current
		// by reference to set the animation speed.
		this.targetOriginalVelocity = enemy.velocityRoll;
		this.targetVelocity = enemy.VelocityRoll;
		this.targetMovingState = "run";
		base.StartCommand(enemy);
		// This is set after the base start because that start is what looks up animController.
		animController.statePosture = "crouching";
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
		
		if(curPoint != null && nextPoint != null) {
			estimatedDuration = (nextPoint.position - curPoint.position).magnitude / enemy.VelocityRoll;
		}
		return estimatedDuration;
	}
	
	protected override void SetIsDone ()
	{
		base.SetIsDone ();
		animController.statePosture = "crouch";
	}
}
