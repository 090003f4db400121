/*
 * Counts kills that meet every configured condition: the enemy is not a hostage, plus the
 * slow-motion, headshot, barrel and weapon-slot rules and an optional specific weapon and enemy
 * name. A kill that fails a rule calls Cancel, which clears progress only when inARow is set. With
 * inARow, misses and shots at exploding objects clear progress as well. The player's weapon
 * component is looked up from PlayerManager on the first kill and then cached.
 */
using UnityEngine;
using UnityHelpers;

[System.Serializable]
public class TaskKill : TaskWithAmount
{
	public enum TaskKillWeaponType {
		primary = 0,
		secondary = 1,
		both = 2
	}

	[SerializeField]
	public TaskKillWeaponType weaponType = TaskKillWeaponType.both;
	[SerializeField]
	public WeaponItem weapon = null;
	[SerializeField]
	public string enemyPrefabName = null;
	[SerializeField]
	public Enemy enemyPrefab = null;

	[SerializeField]
	public bool headshotRequired = false;
	[SerializeField]
	public bool barrelRequired = false;
	[SerializeField]
	public bool slowMotionRequired = false;
	[SerializeField]
	public bool inARow = false;



	private PlayerWeapon playerWeapon;
	protected override void RegisterTaskEvent()
	{
		// Must match UnregisterTaskEvent, so inARow must not change while registered.
		if (inARow) {
			EvtBase<EvtDelegate>.Register("shoot_miss", Cancel);
			EvtBase<EvtDelegate>.Register("shoot_exploding_object", Cancel);
		}
		EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Register("TaskKillEvent", HandleTaskKillEvent);
	}
	protected override void UnregisterTaskEvent()
	{
		if (inARow) {
			EvtBase<EvtDelegate>.Unregister("shoot_miss", Cancel);
			EvtBase<EvtDelegate>.Unregister("shoot_exploding_object", Cancel);

		}
		EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Unregister("TaskKillEvent", HandleTaskKillEvent);
	}

	void HandleTaskKillEvent(WeaponItem data, Enemy enemy, bool headshot, bool barrel) {
		DDebug.LogWarning("KILL_EVENT");

		if (playerWeapon == null) {
			var pm = MonoSingleton<PlayerManager>.instance;
			if (pm) {
				// pm is tested with Unity's object truth check.
				playerWeapon = pm.CameraControllerOwner.GetComponent<PlayerWeapon>();
			}
		}

		if (playerWeapon == null) {
			// The error is logged. The weaponType checks below need playerWeapon,
			// so tasks bound to a primary or secondary weapon stop here.
			TestFlightUnity.PassCheckpointWithLogError("playerWeapon is null. task = " + this.name);
			if (weaponType != TaskKillWeaponType.both) {
				return;
			}
		}

		// When playerWeapon is null, only tasks of type both get here, and their weaponType tests
		// fail first, so playerWeapon is not dereferenced. A kill with no weapon item passes both
		// slot tests. A secondary-only task rejects barrel kills made with the secondary weapon.
		if (enemy.isHostage || 
               (slowMotionRequired && !MonoSingleton<PlayerManager>.instance.slowMotionIsApplied) || 
               (headshotRequired && !headshot) || 
               (barrelRequired && !barrel) || 
               (weaponType == TaskKillWeaponType.primary && !playerWeapon.CurrentWeaponIsPrimary && data != null) ||
               (weaponType == TaskKillWeaponType.secondary && playerWeapon.CurrentWeaponIsPrimary && data != null) || 
               (weaponType == TaskKillWeaponType.secondary && !playerWeapon.CurrentWeaponIsPrimary && barrel)) 
               
		{
			Cancel();
			return;
		}

		// An empty enemyPrefabName enters this branch, but checkName then passes.
		if (weapon != null || enemyPrefabName != null) {
			// With a weapon set, a kill without a weapon item fails. For example, "Rifle(Clone)"
			// matches the weapon "Rifle".
			bool checkWeapon = 				weapon == null ? true : 
													data == null ? false : 
													data.name.Replace("(Clone)", string.Empty) == weapon.name;
			bool checkName = 				string.IsNullOrEmpty(enemyPrefabName) ? true : enemy.name.Replace("(Clone)", string.Empty) == enemyPrefabName;
			if ( checkWeapon && checkName ) {
				Accept();
			}
		}else {
			Accept();
		}
	}
	void Cancel() {
		DDebug.LogWarning("Cancel TASK: " + name);
		if (inARow) {
			SetAmount(0);
		}
	}

	void Accept() {
		DDebug.LogWarning("Accept TASK: " + name);
		HandleTaskEvent();
	}
}
