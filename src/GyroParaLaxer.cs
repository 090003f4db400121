/*
 * Moves this object opposite to the simulated gyro values of the CameraController's GyroValues,
 * shifting it less as distance grows to give a parallax effect.
 */
using UnityEngine;

public class GyroParalaxer: MonoBehaviour {
	private GyroValues gyro;
	public float distance = 1.0f;
	float offset = 50.0f;
	
	Vector3 originalPosition = Vector3.zero;
	
	void Awake(){
		originalPosition = transform.localPosition;
		// This inverts distance, so 1 means no motion. For example, 0.25 becomes 0.75, and simX
		// 0.2 then moves x by 0.2 × 0.75 × 50 = 7.5 units.
		distance = Mathf.Clamp(1.0f - distance, 0.0f, 1.0f);
	}
	
	void Start(){
		GameObject cameraController = GameObject.Find("CameraController");
		gyro = cameraController.GetComponent< GyroValues >();
	}
	
	void FixedUpdate(){
		float x = gyro.simX;
		float y = gyro.simY;
		
		x *= distance;
		y *= distance;
		
		x *= offset;
		y *= offset;
		
		transform.localPosition = originalPosition - Vector3.right * x - Vector3.up * y;
	}
}
