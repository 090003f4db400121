/*
 * Toggle button that flips the saved aim state and shows that state on its Toggle. With a
 * PlayerWeaponOwner set, the change goes through that object's PlayerWeapon; otherwise it is only
 * saved.
 */
using UnityEngine;

public class AimButton : MonoBehaviour
{
	public GameObject PlayerWeaponOwner;
	
	PlayerWeapon weaponController;
	
	void Start ()
	{
		this.weaponController = (PlayerWeaponOwner != null) ? PlayerWeaponOwner.GetComponent<PlayerWeapon>() : null;
		UpdateToggle();
	}
	
	void OnClick ()
	{
		// The saved state is read again on every click, so the toggle always asks for the opposite
		// of what is stored.
		bool playerIsAiming = PlayerWeapon.GetSavedAIMState();
		bool playerWantsToBeAiming = !playerIsAiming;
		
		if (this.weaponController != null)
			this.weaponController.UpdateAIMPosture(playerWantsToBeAiming, true);
		else
			PlayerWeapon.SaveAIMState(playerWantsToBeAiming);
		UpdateToggle();
	}
	
	void UpdateToggle ()
	{
		Toggle toggle = GetComponent<Toggle>();
		toggle.On = PlayerWeapon.GetSavedAIMState();
	}
			
}
