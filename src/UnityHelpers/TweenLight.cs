/*
 * Tweens the target Light's color, range and intensity together from their values at entry to
 * fixed targets, using the same timeRate for all three. For example, intensity going from 1 to 3
 * reads 1.5 at timeRate 0.25. It aborts when entered without a target, and Update stops writing
 * once the target is gone.
 */
using UnityEngine;

namespace UnityHelpers {
	public class TweenLight : ActionInterval
	{
		public TweenLight( Color color, float range, float intensity, float _duration ) : base(_duration)
		{
			targetColor = color;
			targetRange = range;
			targetIntensity = intensity;
		}
		
		public Color targetColor {get; protected set;}
		public Color originalColor {get; protected set;}
		public float targetRange {get; protected set;}
		public float originalRange {get; protected set;}  
		public float targetIntensity {get; protected set;}
		public float originalIntensity {get; protected set;} 
		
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
			originalRange = target.GetComponent<Light>().range;
			originalIntensity = target.GetComponent<Light>().intensity;
		}
		
		// UNITY: Called when the action is running.
		public override void Update( float timeRate ) 
		{
			base.Update(timeRate);
			if( target == null ) return;
			Light light = target.GetComponent<Light>();
			light.color = Color.Lerp( originalColor, targetColor, timeRate );
			light.range = Mathf.Lerp( originalRange, targetRange, timeRate );
			light.intensity = Mathf.Lerp( originalIntensity, targetIntensity, timeRate );
		}
	}
}
