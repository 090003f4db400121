/*
 * Tweens a target's localScale over a fixed duration, either relative (ScaleBy) or toward an
 * absolute value (ScaleTo). Both capture the starting scale in OnEnter, abort when entered with no
 * target, and write an interpolated scale in each Update.
 */
using UnityEngine;

namespace UnityHelpers {
	public class ScaleBy : ActionInterval
	{
		/// <summary>
		/// When true, the offset is a per-axis multiplier; when false, it is added to the start
		/// scale.
		/// </summary>
		private bool mult;
		
		public ScaleBy( Vector3 scale, float _duration, bool _mult = false ) : base(_duration)
		{
			offsetScale = scale;
			mult = _mult;
		}
		
		public Vector3 offsetScale {get; protected set;}
		public Vector3 originalScale {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			originalScale = target.transform.localScale;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate )
		{
			base.Update(timeRate);
			if( target == null ) return;
			if( mult )
			{
				Vector3 scale = originalScale;
				scale.Scale(offsetScale);
				// With start (1,1,1) and offset (2,2,2), the multiplied end scale is (2,2,2) and
				// timeRate 0.5 gives (1.5,1.5,1.5); the additive branch would end at (3,3,3).
				target.transform.localScale = Vector3.Lerp( originalScale, scale, timeRate);
			}
			else 
				target.transform.localScale = originalScale + offsetScale * timeRate;
		}
	}
	
	public class ScaleTo : ActionInterval
	{
		private bool ngui;
		public ScaleTo( Vector3 scale, float _duration, bool _ngui = false ) : base(_duration)
		{
			targetScale = scale;
			ngui = _ngui;
		}
		
		public Vector3 targetScale {get; protected set;}
		public Vector3 originalScale {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			originalScale = target.transform.localScale;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate )
		{
			base.Update(timeRate);
			if( target == null ) return;
			target.transform.localScale = Vector3.Lerp( originalScale, targetScale, timeRate);
			// When the flag is set, MarkAsChangedRecursive is called on the target after every
			// scale write.
			if( ngui ) ActionInterval.MarkAsChangedRecursive(target);
		}
	}
}
