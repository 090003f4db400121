using System;
using UnityEngine;
#if !UNITY_EDITOR
#endif

namespace UnityHelpers {
	public class Speed : Action
	{
		private ActionInterval innerAction;
		public Speed( ActionInterval action, float newSpeed )
		{
			innerAction = action;
			speed = newSpeed;
		}
		
		public override bool isDone
		{
			get { return innerAction.isDone; }
		}
		
		public float speed {get; set;}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			if( !CheckIntegrity() ) return;
			if( pause ) return;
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
