using System;
using UnityEngine;
#if !UNITY_EDITOR
#endif

namespace UnityHelpers {
	public class Schedule : Action
	{
		private Action innerAction;
		public Schedule( Action action )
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
		}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			if( !CheckIntegrity() ) return;
			if( pause ) return;
			innerAction.Step();
		}
		
		// CALLBACK: Called when the action has completed.
		public override void OnExit()
		{
			base.OnExit();
			innerAction.OnExit();
		}
	}
}
