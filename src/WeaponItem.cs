using UnityEngine;

/// <summary>
/// A gun. The base stats come from the asset; EquipmentManager writes the upgraded damage, clip
/// capacity and reload time into its clones of the asset (upgrade level N takes entry N-1).
/// </summary>
public class WeaponItem : GearItem
{
	public float damage;
	public int clipCapacity;
	public float reloadTime;
	public float rateOfFire;
	public float firstShootDelay;
	public int bulletsPerShot = 1;
	public float accuracy;
	public float recoil;
	public float switchTime;

	public GearItemUpgrade[] upgradesDamage;
	public GearItemUpgrade[] upgradesClipCapacity;
	public GearItemUpgrade[] upgradesReloadTime;

	public WeaponSkin[] availableSkins;
	// The skin equipped when the weapon is fully upgraded.
	public WeaponSkin maxLevelSkin;

	public bool comingSoon;
	public bool newItem;
	public bool alwaysShowSign;
	public string animationWeaponName;

	public AudioClip[] shootSounds;
	public bool shootSoundIsSingle;
	public AudioClip[] startShootingSounds;
	public AudioClip[] stopShootingSounds;
	public AudioClip[] betweenShotsSounds;
	public AudioClip[] echoSounds;
	public AudioClip[] ricochetSound;
	public AudioClip reloadSound;
	public float reloadSoundDelay;

	public float Damage
	{
		get { return damage; }
	}

	public int ClipCapacity
	{
		get { return clipCapacity; }
	}

	public float ReloadTime
	{
		get { return reloadTime; }
	}

	public float RateOfFire
	{
		get { return rateOfFire; }
	}

	public float FirstShootDelay
	{
		get { return firstShootDelay; }
	}

	public int BulletsPerShot
	{
		get { return bulletsPerShot; }
	}
}
