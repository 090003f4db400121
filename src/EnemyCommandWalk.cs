/*
 * Moves an enemy in a straight line to its next waypoint and is the base for the run, roll, strafe
 * and fall commands. Subclasses set the current velocity, reference velocity and moving state
 * before calling StartCommand; if none were set, the enemy's walk values are used. StartCommand
 * runs either its own linear move or an action supplied by a subclass and sets the animation speed
 * from the ratio of the two velocities. SetIsDone marks completion and returns the animation to
 * idle.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandWalk : EnemyCommand 
{
	public bool patrol;
	public EnemyCommandCustom patrolCommand;
	protected AnimationStateController animController;
	public bool Patrol {
		get {
			return patrol;
		}
	}
	public static string CommandName() { return "Walk"; }
		
	public override void Destroy()
	{
		// Releases the patrol command before the base cleanup.
		if ((bool)this.patrolCommand) {
			this.patrolCommand.Destroy();
			this.patrolCommand = null;
		}
		this.animController = null;

		base.Destroy();
	}
	
	/// <summary>
	/// Each copy gets the patrol command's own Clone result, or null when there is none.
	/// </summary>
	protected override EnemyCommand InitClone(EnemyCommand other) {
		(other as EnemyCommandWalk).patrol = this.patrol;
		(other as EnemyCommandWalk).patrolCommand = (patrolCommand == null) ? null : (patrolCommand.Clone() as EnemyCommandCustom);
		return other;
	}
	
	/// <summary>
	/// Current speed, used for the move duration and the animation speed.
	/// </summary>
	protected float targetVelocity = 0;
	/// <summary>
	/// Reference speed. A value at or below 0.001 means no subclass set one, and the walk defaults
	/// are used.
	/// </summary>
	protected float targetOriginalVelocity = 0;
	protected string targetMovingState;
	
	public override void StartCommand(Enemy enemy)
	{
		StartCommand(enemy, null);
	}
	
	public void StartCommand(Enemy enemy, UnityHelpers.Action action)
	{
		base.StartCommand(enemy);
		
		animController = enemy.gameObject.GetComponent<AnimationStateController>();
		if(animController == null) {
			animController = enemy.gameObject.GetComponentInChildren<AnimationStateController>();
		}
		
		// The 0.001 threshold treats unset or near-zero speeds as unset. For example, Fall's 6
		// stays, while a plain walk takes velocityWalk.
		if(targetOriginalVelocity <= 0.001f) {
			this.targetOriginalVelocity = target.velocityWalk;
			this.targetVelocity = target.VelocityWalk;	
			this.targetMovingState = "walk";			
		}
		
		WayPoint curPoint = enemy.GetNextPoint();
		
		if(curPoint != null) {
			if(action == null) {
				Vector3 posdiff = curPoint.Position - this.target.transform.position;
				// Duration is distance over current speed, e.g. 8 units at 4 per second takes 2
				// seconds; SetIsDone runs after the move.
				MoveBy moveBy = new UnityHelpers.MoveBy(posdiff, posdiff.magnitude / targetVelocity, null, null, null);
				var call = new UnityHelpers.Call( () => { 
					SetIsDone();
				});
				var sequence = new UnityHelpers.Sequence(new FiniteTimeAction[]{moveBy, call});
				sequence.Start(target.gameObject);
			}
			else {
				// FixedUpdate does no work, so a supplied action must end by calling SetIsDone
				// itself, as the Fall command's sequence does.
				action.Start(this.target.gameObject);
			}
			animController.stateMoving = targetMovingState;
			// For example, a current speed of 3 over a reference of 2 plays the animation at 1.5
			// times speed.
			animController.SetCurrentSpeed(targetVelocity/targetOriginalVelocity);
		}
		else
		{
			// With no next point there is no move, so the command ends at once.
			SetIsDone();
		}
	}
	
	public override void FixedUpdate()
	{
		// Movement is driven by the started sequence, so there is no per-tick work.
		return;
	}
	
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
		
		if(curPoint != null && nextPoint != null) {
			// The estimate uses walk speed over the distance between the points at pointOffset and
			// pointOffset + 1. Missing points keep the previous value.
			estimatedDuration = (nextPoint.position - curPoint.position).magnitude / enemy.VelocityWalk;
		}
		return estimatedDuration;
	}
	
	protected virtual void SetIsDone ()
	{
		isDone = true;
		// animController can be null if none was found or Destroy already cleared it.
		if((bool)animController) {
			animController.stateMoving = "idle";
		}	
	}
}
