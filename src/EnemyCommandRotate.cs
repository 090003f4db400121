/*
 * Turns an enemy on the horizontal plane to face either its next waypoint or the main camera, with
 * an optional yaw offset. StartCommand records the next waypoint and at once starts a spherical
 * rotation sequence on the enemy. In async mode the command is marked done right away; otherwise
 * the sequence's closing call marks it. EstimateDuration predicts turn times from waypoint
 * geometry and stores the last heading on the enemy, so successive estimates must be made in path
 * order.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public sealed class EnemyCommandRotate : EnemyCommand 
{	
	[SerializeField]
	public RotateTo mode = RotateTo.nextPoint;
	
	[SerializeField]
	public bool async = true;
	[SerializeField]
	public float offset = 0;
	
    /// <summary>
    /// Camera transform cache shared by all rotate commands, looked up by tag the first time it is
    /// needed.
    /// </summary>
    public static Transform playerTransform = null;
	
	public enum RotateTo {
		nextPoint,
		camera
	}
	
	private WayPoint nextPoint = null;
	
	/// <summary>
	/// Makes sure the rotation is set up at most once per instance.
	/// </summary>
	private bool alreadySetOnTheFloor = false;
	
	public override void Destroy()
	{
		// Only clones clear references. Clearing the shared camera cache makes the next use look
		// it up by tag again.
		if(!isClone) {
			return;
		}
		nextPoint = null;
		playerTransform = null;
		base.Destroy();
	}
	
	public static string CommandName() { return "Rotate"; }
	
	/// <summary>
	/// Copies only the configured settings: mode, async and offset.
	/// </summary>
	protected override EnemyCommand InitClone(EnemyCommand other) {
		(other as EnemyCommandRotate).mode = this.mode;
		(other as EnemyCommandRotate).async = this.async;
		(other as EnemyCommandRotate).offset = this.offset;
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		nextPoint = enemy.GetNextPoint();
		setIsOnFloor(null);
	}
	
	public override void FixedUpdate ()
	{
		// In async mode the command counts as done on the first tick, whatever the turn is doing.
		if(async) {
			isDone = true;
		}
	}
		
	private void SetIsDone ()
	{
		this.isDone = true;
		// Records that the enemy has turned once, so later rotations animate instead of snapping.
		target.rotatedFirstTime = true;
		FitTrigger trigger = target.gameObject.GetComponentInChildren<FitTrigger>();
		if(trigger != null) {
			trigger.UnscheduleTriggerByLayer(-1);
		}
	}
	
	private void setIsOnFloor(GameObject floor)
	{
		if(alreadySetOnTheFloor) {
			return;
		}
		alreadySetOnTheFloor = true;
		Vector3 direction;
		if(mode == RotateTo.nextPoint) {
			// With no next waypoint nothing rotates, and because the flag is already set, no later
			// call retries.
			if(nextPoint == null) {
				return;
			}
			direction = nextPoint.Position;
		}
		else {
			if(playerTransform == null) {
				playerTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
			}
			direction = playerTransform.position;
		}
		Vector3 dir = direction - this.target.gameObject.transform.position;
		// The vertical part is dropped so the enemy only yaws.
		dir.y = 0;
		Vector3 eulerRot = this.target.transform.rotation.eulerAngles;
		Quaternion startRotation = Quaternion.Euler(eulerRot);
		Quaternion toRotation = Quaternion.LookRotation(dir);

		if(this.offset != 0) {
			// The offset is applied in degrees around the up axis after facing the target, e.g. 90
			// adds a further quarter turn.
			toRotation *= Quaternion.Euler(Vector3.up * offset);
		}
		// The first rotation has duration 0. Later ones take angle over rotationSpeed, e.g. 90
		// degrees at 180 per second takes 0.5 seconds.
		float angle = Quaternion.Angle(startRotation, toRotation);
		
		Sequence sequence = new Sequence( new FiniteTimeAction[] {
			new RotateQuaternionSpherically(toRotation, target.rotatedFirstTime ? angle / target.rotationSpeed: 0, false),
			new Call( () => {                
				if(!async) {
					this.SetIsDone(); 
				}
			})
		});
		sequence.Start(target.gameObject);
		
		if(async) {
			// !!!: has to be set because there is no check for done!
			this.SetIsDone();
		}
	}
	
	/// <summary>
	/// Vector3.Angle is unsigned (0 to 180), so headings mirrored left and right of world forward
	/// give the same value. q1 is the shortest difference from the enemy's last estimated heading,
	/// e.g. last 170 and new 10 give 160.
	/// </summary>
	public override float EstimateDuration(Enemy enemy, int pointOffset, float accumulatedDuration)
	{
		Vector3 dir;
		WayPoint curPoint = enemy.GetCurrentPoint(pointOffset);
		
		if(mode == RotateTo.nextPoint) {
			WayPoint nextPoint = enemy.GetCurrentPoint(1 + pointOffset);
			if(curPoint != null && nextPoint != null) {
				dir = nextPoint.position - curPoint.position;
				dir.y = 0;
				float angleExtreme = Vector3.Angle(Vector3.forward, dir);
				float q1 = Mathf.Abs(Mathf.DeltaAngle(enemy.lastRotation, angleExtreme));
				enemy.lastRotation = angleExtreme;
				// The first estimated rotation for an enemy costs zero, matching the instant first
				// turn at runtime.
				if(!enemy.rotatedFirstTimeInEstimations) {
					enemy.rotatedFirstTimeInEstimations = true;
					estimatedDuration = 0;
					return 0;
				}
				if(async) {
					//NOTE must be zero!!!
					estimatedDuration = 0;
					return estimatedDuration;
				}
				// Turn time is degrees over rotationSpeed, e.g. 60 degrees at 120 per second is
				// 0.5 seconds.
				estimatedDuration = q1 / enemy.rotationSpeed;
			}
		} else {
			// Camera mode measures from the current point toward the camera. A missing point
			// returns the previous estimate.
			if(curPoint != null) {
				if(playerTransform == null) {
					playerTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
				}
				dir =  playerTransform.position - curPoint.position;
				dir.y = 0;
				float angleExtreme = Vector3.Angle(Vector3.forward, dir);
				float q1 = Mathf.Abs(Mathf.DeltaAngle(enemy.lastRotation, angleExtreme));
				enemy.lastRotation = angleExtreme;
				
				if(!enemy.rotatedFirstTimeInEstimations) {
					enemy.rotatedFirstTimeInEstimations = true;
					estimatedDuration = 0;
					return 0;
				}
				if(async) {
					//NOTE must be zero!!!
					estimatedDuration = 0;
					return estimatedDuration;
				}
				estimatedDuration = q1 / enemy.rotationSpeed;
			}
		}
		return estimatedDuration;
	}
}
