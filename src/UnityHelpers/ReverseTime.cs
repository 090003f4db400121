using UnityEngine;

namespace UnityHelpers {
	public class ReverseTime : ActionInterval
	{
		private ActionInterval innerAction;
		
		public ReverseTime( ActionInterval action ): base(action.duration)
		{
			innerAction = action;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate ) 
		{
			base.Update(timeRate);
			// The inner action receives the mirrored progress, so 0.25 here drives it at 0.75 and
			// it plays backwards.
			innerAction.Update( 1.0f - timeRate );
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
