using UnityEngine;

/// <summary>
/// A weapon that spins up before it fires (PlayerWeapon shoots only once SpeedIsMax). The speed
/// rises while the trigger is held and falls back once it is released or the weapon is hidden.
/// </summary>
public class SpecialWeaponController : MonoBehaviour
{
	public float TimeToMaxSpeed = 1f;

	protected WeaponItem item;
	protected float speed = 0f; // 0 stopped .. 1 full speed
	protected bool spinning = false;

	public bool SpeedIsMax
	{
		get { return speed >= 1f; }
	}

	public void SetItem(WeaponItem weaponItem)
	{
		item = weaponItem;
	}

	public virtual void OnShootingStart()
	{
		spinning = true;
	}

	public virtual void OnShootingStop()
	{
		spinning = false;
	}

	public virtual void OnShoot()
	{
	}

	public virtual void OnWeaponHide()
	{
		spinning = false;
		speed = 0f;
	}

	protected virtual void Update()
	{
		float step = TimeToMaxSpeed > 0 ? Time.deltaTime / TimeToMaxSpeed : 1f;
		speed = Mathf.Clamp01(speed + (spinning ? step : -step));
	}
}
