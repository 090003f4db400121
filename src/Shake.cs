/*
 * Jitters a target's local position for a set time. It can start on Awake, either directly or
 * through Delayed.Call after onAwakeAfterDelay seconds.
 */
using UnityEngine;
using UnityHelpers;

public class Shake : MonoBehaviour {

	public float duration = 0.2f;
	public float strength = 5f;
	public bool onAwake = false;
	public float onAwakeAfterDelay = 0f;

	public Transform shakeTarget;
	
	private Vector3 originalPosition;
	private bool started = false;
	private float timer = 0f;

	private void Awake() {
		if (shakeTarget == null) {
			shakeTarget = transform;
		}
		if (onAwake) {
			if (onAwakeAfterDelay > 0) {

				Call.Delegate OnAwakeDelegate = delegate {
					StartShake(strength, duration);
				};

				Delayed.Call(onAwakeAfterDelay, OnAwakeDelegate, gameObject);
			} else {
				StartShake(strength, duration);
			}
		}
	}

	public void StartShake(float _strength = 5f, float _duration = 0.2f) {
		strength = _strength;
		duration = _duration;
		// The start position is captured only when idle, so calling again mid-shake keeps the
		// original rest position.
		if (!started) {
			originalPosition = shakeTarget.localPosition;
		}
		started = true;
		// Resetting timer restarts the full duration on each call.
		timer = 0f;
	}	

	private void Update() {
		if (started) {
			timer += Time.deltaTime;
			
			// Takes a random unit-sphere direction and zeroes its z, so each frame's offset lies
			// in the local x–y plane and is at most strength long.
			Vector3 shake = Random.onUnitSphere;
			shake.Scale(Vector3.right + Vector3.up);
			
			shakeTarget.localPosition = originalPosition + (shake * strength);
			
			// When the time runs out, the rest position is restored exactly.
			if (timer >= duration) {
				shakeTarget.localPosition = originalPosition;
				started = false;
			}
		}
	}
}
