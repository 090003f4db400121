/// <summary>
/// How the camera follows the device; NotSet until CameraController.DetectBehavior picks one.
/// </summary>
public enum CameraBehavior
{
	NotSet,
	Default,
	RequirementsNotMet,
	EditorMouse,
	IOSGyro,
	AndroidGyro,
	AndroidGyroCompass,
	AndroidCompass
}
