/// <summary>
/// How the player aims: by swiping the screen or by turning the device. GYROSCOPE and GYRO name
/// the same choice.
/// </summary>
public enum ControlsType
{
	SWIPE,
	GYRO,
	GYROSCOPE = GYRO
}
