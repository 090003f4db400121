using UnityEngine;

namespace UnityHelpers {
	public class Repeat : ActionInterval
	{
		private ActionInterval innerAction;
		private float previousInterval;
		private int count;
		
		/// <summary>
		/// Total duration is the inner duration times the count, e.g. 0.5 s repeated 4 times is 2
		/// s.
		/// </summary>
		public Repeat( ActionInterval action, int num) : base(action.duration * num)
		{
			innerAction = action;
			amount = num;
		}
		
		public int amount {get; private set;}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			base.Step(dt);
			if( !CheckIntegrity() ) return;
			previousInterval = innerAction.interval;
			innerAction.Step(dt);
			while( innerAction.isDone )
			{
				// Subtract only the time the inner action consumed this pass, so leftover time
				// carries into the next repetition. Example: previous 0.9, inner duration 1.0, dt
				// 0.3 leaves 0.2.
				dt -= innerAction.interval - previousInterval;
				innerAction.OnExit();
				count++;
				// if we've hit our quota, don't do any more updates; leave innerAction finished
				if (count >= amount) break;
				innerAction.OnEnter(target);
				// Record the restarted action's interval so the next overflow calculation measures
				// from this repetition's start.
				previousInterval = innerAction.interval;
				if( dt > 0.0f) innerAction.Step( dt );
			}
		}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			innerAction.OnEnter(newTarget);
			previousInterval = innerAction.interval;
			count = 0;
		}
		
		// CALLBACK: Called when the action has completed.
		public override void OnExit()
		{
			base.OnExit();
			innerAction.OnExit();
		}
	}
}
