/*
 * Tweens the color of the target's Light component from its color at entry to a fixed color, by
 * linear interpolation over the duration. It aborts when entered without a target and requires a
 * Light on the target.
 */
using UnityEngine;

namespace UnityHelpers {
	public class TintLightTo : ActionInterval
	{
		public TintLightTo( Color color, float _duration ) : base(_duration)
		{
			targetColor = color;
		}
		
		public Color targetColor {get; protected set;}
		public Color originalColor {get; protected set;}
		
		// CALLBACK: Called when the action was started.
		public override void OnEnter(GameObject newTarget)
		{
			base.OnEnter(newTarget);
			if( newTarget == null )
			{
				Abort();
				return;
			}
			originalColor = target.GetComponent<Light>().color;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate ) 
		{
			base.Update(timeRate);
			if( target == null ) return;
			target.GetComponent<Light>().color = Color.Lerp( originalColor, targetColor, timeRate );
		}
	}
}
