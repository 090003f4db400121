/*
 * Strafes like the base command while shooting. StartCommand flags the enemy as strafing and
 * starts its shooting component. SetIsDone clears the flag and stops shooting before the base
 * marks the command done and sets the final posture.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandStrafeAndShoot : EnemyCommandStrafe 
{
	public static string CommandName() { return "StrafeAndShoot"; }	
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		// The flag and shooting start only after the base start, which has already begun the move.
		this.target.isStrafeing = true;
		EnemyShooting shooting = this.target.GetComponent<EnemyShooting>();	

		if (shooting != null) {
			shooting.StartShooting();
		}
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
		
		if(curPoint != null && nextPoint != null) {
			// Same estimate as the strafe command, using the strafe speed.
			estimatedDuration = (nextPoint.position - curPoint.position).magnitude / enemy.VelocityRunStrafe;
		}
		return estimatedDuration;
	}
	
	protected override void SetIsDone ()
	{
		// Cleanup runs before base SetIsDone, so the command is only reported done after shooting
		// has been told to stop.
		this.target.isStrafeing = false;
		EnemyShooting shooting = this.target.GetComponent<EnemyShooting>();

		if(shooting != null) {
			shooting.StopShooting();
		}
		
		base.SetIsDone ();
	}
}
