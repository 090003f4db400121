using UnityEngine;

/// <summary>
/// The minigun: its barrels (minigunCanon) turn at the current spin speed.
/// </summary>
public class MinigunController : SpecialWeaponController
{
	public Transform minigunCanon;
	public float maxRotationSpeed = 1080f; // degrees per second at full speed

	protected override void Update()
	{
		base.Update();
		if (minigunCanon != null && speed > 0f)
		{
			minigunCanon.Rotate(0f, 0f, maxRotationSpeed * speed * Time.deltaTime);
		}
	}
}
