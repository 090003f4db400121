using UnityEngine;

/// <summary>
/// Holds PlayerWeapon values saved and restored between uses.
/// </summary>
class WeaponState {
	// PlayerWeapon saved state variables 
	public int clipBulletsLeft;
	public float shootDelay;
}
