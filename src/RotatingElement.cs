/*
 * Sways the object around its Z axis forever while enabled, and restores its saved rotation when
 * disabled.
 */
using UnityEngine;


public class RotatingElement : MonoBehaviour {
	public float angle = 3.0f;
	public float duration = 4.0f;
	public bool pingpong = true;
	
	private UnityHelpers.RepeatForever rep;

	private Quaternion originalRotation;
	
	// Use this for initialization
	void OnEnable () {
		originalRotation = gameObject.transform.rotation;

		// Starting half the angle off centre makes the swing symmetric. With angle 3 it begins at
		// +1.5, eases to -1.5 over duration, then eases back to +1.5.
		gameObject.transform.Rotate(new Vector3(0, 0, angle * .5f));
		UnityHelpers.RotateBy leftRotation = new UnityHelpers.RotateBy(new Vector3(0f, 0f, -angle), duration);
		UnityHelpers.RotateBy rightRotation = new UnityHelpers.RotateBy(new Vector3(0f, 0f, angle), duration);
		UnityHelpers.EaseSineInOut leftEase = new UnityHelpers.EaseSineInOut(leftRotation);
		UnityHelpers.EaseSineInOut rightEase = new UnityHelpers.EaseSineInOut(rightRotation);
		
		// Without pingpong it keeps turning by angle every duration, unsmoothed, and never swings
		// back.
		UnityHelpers.Sequence seq = (pingpong) ?
			new UnityHelpers.Sequence(
				leftEase,
				rightEase
			) 
			: new UnityHelpers.Sequence(rightRotation);
		
		rep = new UnityHelpers.RepeatForever(seq);
		rep.Start(this.gameObject);
	}

	void OnDisable() {
		rep.Abort();
		rep = null;
		gameObject.transform.rotation = originalRotation;
	}
}
