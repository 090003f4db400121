/*
 * Forwards press and release of a UI button to the owner's PlayerWeapon while shooting is enabled.
 */
using UnityEngine;

public class ShootButton : MonoBehaviour
{	
	public GameObject PlayerWeaponOwner;
	
	PlayerWeapon weaponController;
	
	void Start()
	{
		if (PlayerWeaponOwner == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Player weapon owner was not set.");
			return;
		}
		
		weaponController = PlayerWeaponOwner.GetComponent<PlayerWeapon>();
	}
	
	/// <summary>
	/// Does nothing if the owner was missing at Start or if shooting is disabled.
	/// </summary>
	void OnPress(bool isDown)
	{
		if (weaponController != null && weaponController.ShootingEnabled)
		{
			if (isDown)
				weaponController.ShootStart();
			else
				weaponController.ShootStop();
		}
	}
	
	/// <summary>
	/// Sends a release, so a button disabled while held does not leave the weapon firing.
	/// </summary>
	void OnDisable()
	{
		OnPress(false);
	}
}
