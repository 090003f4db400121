/*
 * Spins the object a full turn about axis, repeating forever while enabled, with a random start
 * angle and a random period.
 */
using UnityEngine;

public class SimpleRotateItem : MonoBehaviour {

	public float duration = 10.0f;

	public bool right = true;

	public Vector3 axis = Vector3.up;


	public float randomDuration;
	public float randomStartAngle;

	private UnityHelpers.RepeatForever action;
	
	void OnEnable() {
		
		if (action != null) {
			action.Abort();
			action = null;
		}

		// The start offset turns about local Y, not about axis, and a new offset is added on every
		// enable.
		float rand = UnityEngine.Random.Range(-randomStartAngle, randomStartAngle);
		gameObject.transform.Rotate(new Vector3(0, 1, 0), rand);

		// With duration 10 and randomDuration 2, one turn takes between 8 and 12 seconds. Setting
		// right makes the turn negative about axis.
		float resultDuration = UnityEngine.Random.Range(duration - randomDuration, duration + randomDuration);

		action = new UnityHelpers.RepeatForever(new UnityHelpers.RotateBy(axis * (right ? -1.0f : 1.0f) * 360.0f, resultDuration));
		action.Start(gameObject);
	}

	/// <summary>
	/// Restarts the spin with a newly drawn period but adds no new start offset.
	/// </summary>
	public void Reset() {

		if (action != null) {
			action.Abort();
		}
		
		float resultDuration = UnityEngine.Random.Range(duration - randomDuration, duration + randomDuration);
		
		action = new UnityHelpers.RepeatForever(new UnityHelpers.RotateBy(axis * (right ? -1.0f : 1.0f) * 360.0f, resultDuration));
		action.Start(gameObject);
	}
	
	void OnDisable() {
		if (action != null) {
			action.Abort();
			action = null;
		}
	}
	
}
