/*
 * Hides the object named AccelerationCompassEnabled on click and calls ForceGyro on the
 * CameraController of the object named Camera - Main.
 */
using UnityEngine;

public class AccelerationCompassEnabledButton : MonoBehaviour
{
	void OnClick()
	{
		GameObject panelObj = GameObject.Find("AccelerationCompassEnabled");
		panelObj.SetActive(false);
		
		CameraController camScript = GameObject.Find("Camera - Main").GetComponent<CameraController>();
		camScript.ForceGyro();
	}
}
