/*
 * Runs a list of finite-time actions one after another on a shared target, as a single
 * ActionInterval. Its duration is the sum of the children's non-zero durations. Step advances the
 * current child and carries leftover time into the next one, so several short children can finish
 * within one frame.
 */
using System;
using UnityEngine;
using System.Collections;

namespace UnityHelpers {
	public class Sequence : ActionInterval
	{
		private ArrayList actions;
		/// <summary>
		/// Set when any child has zero duration; isDone then checks every child instead of
		/// comparing elapsed time with the summed duration.
		/// </summary>
		private bool hasInstantActions;
		private int currentIndex = -1;
		
		public Sequence()  : base( 0.0f )
		{
			actions = new ArrayList();
		}
		public Sequence( ArrayList array ) : base( 0.0f )
		{
			actions = array;
			foreach( FiniteTimeAction action in actions )
			{
				if( action.duration == 0.0f ) hasInstantActions = true;
				else duration += action.duration;
			}
		}
		public Sequence( params FiniteTimeAction[] list ) : base( 0.0f )
		{
			actions = new ArrayList(list);
			foreach( FiniteTimeAction action in actions )
			{
				if( action.duration == 0.0f ) hasInstantActions = true;
				else duration += action.duration;
			}
		}
		
		public int amount {get{return actions == null ? 0 : actions.Count;}}
		
		public override bool isDone
		{
			get 
			{ 
				if( hasInstantActions )
				{
					foreach( Action action in actions )
					{
						if( !action.isDone ) return false;
					}
					return true;
				}
				return interval >= duration;
			}
		}
		
		public static void Perform( GameObject target, params FiniteTimeAction[] list )
		{
			// Builds a sequence from the given actions and starts it on the target in one call.
			new Sequence(list).Start(target);
		}
		
		public void AddAction( FiniteTimeAction action )
		{
			if( action != null )
			{
				actions.Add( action );
				if( action.duration == 0.0f ) hasInstantActions = true;
				else duration += action.duration;
			}
		}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			// The first child is entered immediately, so the sequence needs at least one action
			// before it is started.
			currentIndex = 0;
			(actions[currentIndex] as FiniteTimeAction).OnEnter(target);
		}
		
		// UNITY: Called when the action step to next.
		public override void Step( float dt )
		{
			base.Step(dt);
			if( !CheckIntegrity() ) return;
			if( currentIndex >= actions.Count ) return;
			
			FiniteTimeAction current = (actions[currentIndex] as FiniteTimeAction);
			float lastInterval = current.interval;
			current.Step(dt);
			while( current.isDone )
			{
				// The time the finished child consumed in this step is removed from dt: if its
				// interval moved from 0.9 to 1.0 on a 0.3 step, 0.2 is passed on to the next
				// child.
				dt -= current.interval - lastInterval;
				current.OnExit();
				currentIndex++;
				if( currentIndex >= actions.Count ) break;

				current = (actions[currentIndex] as FiniteTimeAction);
				current.OnEnter(target);
				lastInterval = current.interval;
				current.Step(dt);
			}
		}

		// CALLBACK: Called when the action has completed.
		public override void OnExit()
		{
			base.OnExit();
			foreach ( FiniteTimeAction action in actions ) 
			{
				// Children that had not finished, such as the one running when the sequence was
				// stopped, get their OnExit here.
				if( !action.isDone ) action.OnExit();
			}
		}
	}
}
