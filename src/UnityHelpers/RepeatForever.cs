using System;
using UnityEngine;
#if !UNITY_EDITOR
#endif

namespace UnityHelpers {
	public class RepeatForever : Action
	{
		private readonly ActionInterval innerAction;
		private float previousInterval;   
		
		public RepeatForever( ActionInterval action )
		{
			innerAction = action;
		}
		
		// UNITY: Returns false, because the action should never been done, as planned.
		public override bool isDone
		{
			get { return false; }
		}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			innerAction.OnEnter(newTarget);
			previousInterval = innerAction.interval;
		}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			if( !CheckIntegrity() ) return;
			if( pause ) return;
			previousInterval = innerAction.interval;
			innerAction.Step(dt);
			while( innerAction.isDone )
			{
				dt -= innerAction.interval - previousInterval;
				innerAction.OnExit();
				innerAction.OnEnter(target);
				previousInterval = innerAction.interval;
				if( dt > 0.0f) innerAction.Step(dt);
			}
		}
		
		// CALLBACK: Called when the action has completed.
		public override void OnExit()
		{
			base.OnExit();
			innerAction.OnExit();
		}
	}
}
