/// <summary>
/// How ShadowBaking lays wall shadow decals around an object: four (left, right, back, front),
/// two (left and right) or one surrounding decal.
/// </summary>
public enum WallShadowDecals {
	fourDecals,
	twoDecals,
	oneUltraSurround
}
