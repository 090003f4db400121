/*
 * Tweens a target's rotation over a fixed duration through four ActionInterval variants: a
 * relative Euler offset, absolute local or world Euler targets, and a quaternion slerp. Each
 * captures the starting rotation once in OnEnter, aborts when entered with no target, and in
 * Update maps the progress fraction timeRate to a new rotation. Update does nothing once the
 * target is gone.
 */
using UnityEngine;

namespace UnityHelpers {
	public class RotateBy : ActionInterval
	{
		public RotateBy( Vector3 rotation, float _duration ) : base(_duration)
		{
			totalRotation = rotation;
		}
		
		public Vector3 totalRotation {get; protected set;}
		public Vector3 originalRotation {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			// The start pose is captured once at entry, so Update always interpolates from it and
			// not from the rotation the previous frame wrote.
			originalRotation = target.transform.eulerAngles;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate )
		{
			base.Update(timeRate);
			if( target == null ) return;
			// The offset is scaled linearly: start (0,90,0), total (0,180,0) and timeRate 0.5 give
			// (0,180,0).
			target.transform.eulerAngles = originalRotation + totalRotation * timeRate;
		}
	}
	
	public class RotateLocalTo : ActionInterval
	{
		public RotateLocalTo( Vector3 rotation, float _duration ) : base(_duration)
		{
			targetRotation = rotation;
		}
		
		public Vector3 targetRotation {get; protected set;}
		public Vector3 originalRotation {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			originalRotation = target.transform.localEulerAngles;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate )
		{
			base.Update(timeRate);
			if( target == null ) return;
			// Vector3.Lerp treats each angle as a plain number, so going from 350 to 10 sweeps
			// back through 180 instead of wrapping past 0.
			target.transform.localEulerAngles = Vector3.Lerp( originalRotation, targetRotation, timeRate );
		}
	}
	
	public class RotateQuaternionSpherically : ActionInterval
	{
		/// <summary>
		/// Chooses whether the start value is read from, and written back to, localRotation or
		/// world rotation.
		/// </summary>
		private bool local;
		public RotateQuaternionSpherically( Quaternion rotation, float _duration, bool _local = false ) : base(_duration)
		{
			targetRotation = rotation;
			local = _local;
		}
		
		public Quaternion targetRotation {get; protected set;}
		public Quaternion originalRotation {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			originalRotation = local ? target.transform.localRotation : target.transform.rotation;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate )
		{
			base.Update(timeRate);
			if( target == null ) return;
			// Slerp interpolates the quaternions, so the turn follows the arc between the start
			// and target orientations instead of interpolating each Euler angle.
			if( local ) target.transform.localRotation = Quaternion.Slerp( originalRotation, targetRotation, timeRate );
			else		target.transform.rotation = Quaternion.Slerp( originalRotation, targetRotation, timeRate );
		}
	}

	public class RotateTo : ActionInterval
	{
		public RotateTo( Vector3 rotation, float _duration ) : base(_duration)
		{
			targetRotation = rotation;
		}
		
		public Vector3 targetRotation {get; protected set;}
		public Vector3 originalRotation {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			originalRotation = target.transform.eulerAngles;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate )
		{
			base.Update(timeRate);
			if( target == null ) return;
			// World Euler angles read from a transform lie in the 0 to 360 range, so a target
			// outside that range is reached numerically and not by the shortest turn.
			target.transform.eulerAngles = Vector3.Lerp( originalRotation, targetRotation, timeRate );
		}
	}
}
