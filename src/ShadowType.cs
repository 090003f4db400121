/// <summary>
/// Shape and hardness of a baked shadow; the name is also the decal's UV rectangle name.
/// </summary>
public enum ShadowType
{
	circleSoft,
	rectangleHard,
	rectangleMedium,
	rectangleSoft,
	squareHard,
	squareMedium,
	squareSoft,
	gradientHard,
	gradientMedium,
	gradientSoft
}
