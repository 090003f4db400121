/*
 * Runs several finite-time actions in parallel on one target. Its duration is the longest child's,
 * so children lasting 1 s and 3 s give 3 s. Every child is entered together, and each step
 * advances only the children that are not done, all by the same dt.
 */
using UnityEngine;
using System.Collections;

namespace UnityHelpers {
	public class Simultaneity : ActionInterval
	{
		private ArrayList actions;
		
		public Simultaneity( ArrayList array ) : base( 0.0f )
		{
			actions = array;
			foreach( FiniteTimeAction action in actions )
			{
				duration = Mathf.Max(duration, action.duration);
			}
		}
		public Simultaneity( params FiniteTimeAction[] list ) : base( 0.0f )
		{
			actions = new ArrayList(list);
			foreach( FiniteTimeAction action in actions )
			{
				duration = Mathf.Max(duration, action.duration);
			}
		}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			foreach ( FiniteTimeAction action in actions) 
			{
				action.OnEnter(newTarget);
			}
		}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			base.Step(dt);
			if( !CheckIntegrity() ) return;
			foreach ( FiniteTimeAction action in actions) 
			{
				if( !action.isDone ) action.Step(dt);
			}
		}
		
		// CALLBACK: Called when the action has completed.
		public override void OnExit()
		{
			base.OnExit();
			foreach ( FiniteTimeAction action in actions ) 
			{
				// Only unfinished children are exited here, matching the Step loop, which stops
				// stepping children once they report done.
				if( !action.isDone ) action.OnExit();
			}
		}
	}
}
