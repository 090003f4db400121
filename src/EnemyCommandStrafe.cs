/*
 * Moves an enemy sideways to its next waypoint at its strafe speed, reusing the walk movement, and
 * drives posture and side through the animation controller. StartCommand picks the run or strafe
 * moving state, then sets a posture from the crouch flags and a left or right direction.
 * SetIsDone, called when the move ends, sets the final posture and blanks the direction.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandStrafe : EnemyCommandWalk 
{
	public bool fromCrouch = false;
	public bool toCrouch = false;
	public bool leftSide = false;
	public bool strafeRun = false;
	
	public static string CommandName() { return "Strafe"; }
	
	/// <summary>
	/// Copies the four flags that select the animation states.
	/// </summary>
	protected override EnemyCommand InitClone(EnemyCommand other) {
		EnemyCommandStrafe c = other as EnemyCommandStrafe;
		c.fromCrouch = this.fromCrouch;
		c.toCrouch = this.toCrouch;
		c.leftSide = this.leftSide;
		c.strafeRun = this.strafeRun;
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		// The field is the reference strafe speed and the property the current one; their ratio
		// sets the animation speed in the walk start.
		this.targetOriginalVelocity = enemy.velocityRunStrafe;
		this.targetVelocity = enemy.VelocityRunStrafe;
		this.targetMovingState = this.strafeRun ? "run" : "strafe";
		base.StartCommand(enemy);
		
		// While moving, ending crouched gives crouch, rising from a crouch gives standing, and
		// staying up gives stand.
		if (this.fromCrouch && this.toCrouch) {
			animController.statePosture = "crouch";
		} else if (!this.fromCrouch && this.toCrouch) {
			animController.statePosture = "crouch";
		} else if (this.fromCrouch && !this.toCrouch) {
			animController.statePosture = "standing";
		} else if (!this.fromCrouch && !this.toCrouch) {
			animController.statePosture = "stand";
		}
		// The direction is set after the posture and is reset in SetIsDone.
		animController.stateDirection = this.leftSide ? "left" : "right";
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
		
		if(curPoint != null && nextPoint != null) {
			estimatedDuration = (nextPoint.position - curPoint.position).magnitude / enemy.VelocityRunStrafe;
		}
		return estimatedDuration;
	}
	
	protected override void SetIsDone ()
	{
		base.SetIsDone ();
		
		// At the end only toCrouch matters: crouch when it is true, stand otherwise.
		if (this.fromCrouch && this.toCrouch) {
			animController.statePosture = "crouch";
		} else if (!this.fromCrouch && this.toCrouch) {
			animController.statePosture = "crouch";
		} else if (this.fromCrouch && !this.toCrouch) {
			animController.statePosture = "stand";
		} else if (!this.fromCrouch && !this.toCrouch) {
			animController.statePosture = "stand";
		}
		// A single space clears the direction, the same blank value ToggleLans uses for
		// stateAction.
		animController.stateDirection = " ";
	}
}
