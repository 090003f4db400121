using UnityEngine;

/// <summary>
/// The camera controller used on devices (added by CameraControllerInitializer); it turns the
/// gyroscope on where the device has one.
/// </summary>
public class AndroidCameraController : CameraController
{
	public override void Awake()
	{
		base.Awake();
		Input.gyro.enabled = SystemInfo.supportsGyroscope;
	}
}
