/*
 * On click, asks the owner's PlayerWeapon to switch, passing an empty name, false and -1.
 */
using UnityEngine;

public class SwitchWeaponButton : MonoBehaviour
{
	public GameObject PlayerWeaponOwner;
	
	PlayerWeapon playerWeapon;
	
	void Start()
	{
		playerWeapon = PlayerWeaponOwner.GetComponent<PlayerWeapon>();
	}
	
	void OnClick()
	{
		playerWeapon.Switch(string.Empty, false, -1f);
	}
}
