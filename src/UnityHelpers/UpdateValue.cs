/*
 * Feeds an interpolated float to a caller-supplied delegate over a duration, with no object to
 * modify. Update passes the Lerp of from and to at the current progress. Optionally, each step is
 * divided by TimeScale.scale, so the value advances at the unscaled rate.
 */
using UnityEngine;

namespace UnityHelpers {
	public class UpdateValue : ActionInterval {
		public delegate void UpdateValueDelegate(float val);
		private bool _timeScaleIndependent;
		private UpdateValueDelegate _set;

		public UpdateValue(float _from, float _to, float _duration, UpdateValueDelegate _del, bool timeScaleIndependent = false) : base( _duration ) {
			toValue = _to;
			fromValue = _from;
			_set = _del;
			_timeScaleIndependent = timeScaleIndependent;
		}
		
		public float toValue {get; protected set;}
		public float fromValue {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget) {
			base.OnEnter (newTarget);
		}
		
		// UNITY: Called when the action is running.
		public override void Update(float timeRate) {
			base.Update (timeRate);
			_set(Mathf.Lerp(fromValue, toValue, timeRate));
		}

		public override void Step(float dt) {
			if( !CheckIntegrity() ) return;
			if(_timeScaleIndependent) {
				float scale = TimeScale.scale;
				// With scale 0.5, a dt of 0.01 becomes 0.02; a zero scale steps by 0 and avoids a
				// division by zero.
				base.Step(scale == 0 ? 0 : dt / scale);	
			} else {
				base.Step(dt);
			}
		}
	}
}
