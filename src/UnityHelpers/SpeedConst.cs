using UnityEngine;

namespace UnityHelpers {
	public class SpeedConst : ActionInterval
	{
		private ActionInterval innerAction;
		/// <summary>
		/// Outer duration shrinks by the speed factor, e.g. 2 s at speed 4 lasts 0.5 s; a speed of
		/// zero gives an infinite duration.
		/// </summary>
		public SpeedConst( ActionInterval action, float newSpeed ) : base(action.duration / newSpeed)
		{
			innerAction = action;
			speed = newSpeed;
		}
		
		public float speed {get; private set;}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			base.Step(dt);
			if( !CheckIntegrity() ) return;
			// The inner action receives scaled time, matching the shortened outer duration.
			innerAction.Step(dt * speed);
		}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			innerAction.OnEnter(newTarget);
		}
		
		// CALLBACK: Called when the action has completed.
		public override void OnExit()
		{
			base.OnExit();
			innerAction.OnExit();
		}
	}
}
