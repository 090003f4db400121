/*
 * On Awake, disables screen sleep and chooses a sensor path by device model: Unity's own gyro and
 * compass for the four listed model codes, otherwise OpenDiveController's sensor setup.
 */
using System;
using UnityEngine;

public class GyroEnabler : MonoBehaviour
{
	private void Awake()
	{
		// -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on.
		Screen.sleepTimeout = -1;
		if (SystemInfo.deviceModel.Contains("KFAP") || SystemInfo.deviceModel.Contains("KFTH") || SystemInfo.deviceModel.Contains("KFJW") || SystemInfo.deviceModel.Contains("KFTT"))
		{
			Input.gyro.enabled = true;
			Input.compass.enabled = true;
			DDebug.Log("DETECTED KINDLE FIRE DEVICE, ENABLING NORMAL GYRO");
		}
		else
		{
			OpenDiveController.InitSensors();
		}
	}
}
