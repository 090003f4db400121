/*
 * Applies player shots and grenade hits to enemies. Shot damage is scaled by the weapon's ammo and
 * headshot multipliers and then subtracted from the enemy's hit points. A kill switches the enemy
 * to a die command, reports scores and events, and flings coins toward the camera. An active
 * helmet turns a headshot into a knocked-off helmet instead of damage. All methods are static and
 * rely on the static playerCamera and playerWeapon fields being assigned elsewhere, and most entry
 * points log an error and return when playerWeapon is null.
 */
using System;
using UnityEngine;
using ExtensionMethods;
using UnityHelpers;

public class EnemyHitHelpers : MonoBehaviour
{
	/// <summary>
	/// Number of coins spawned on a boss kill.
	/// </summary>
	public static readonly int coinsForBoss = 10;
	public static Camera playerCamera;
	public static PlayerWeapon playerWeapon;
	public static BloodDecals bloodDecals;
	/// <summary>
	/// Time.time when the last coin pickup sound was scheduled; CoinHit uses it to schedule at most
	/// one sound per 0.2 s.
	/// </summary>
	public static float lastCoinSound;

	/// <summary>
	/// Looks for the animation controller on the enemy first and then in its children, and plays
	/// the enemy's hit animation.
	/// </summary>
	public static void PlayHitAnim(Enemy enemy)
	{
		var animationStateController = enemy.GetComponent<AnimationStateController>();
		if (animationStateController == null)
		{
			animationStateController = enemy.GetComponentInChildren<AnimationStateController>();
		}
		animationStateController.Play(enemy.hit);
	}


	/// <summary>
	/// For example, damage 20 with an ammo multiplier of 1.5 and a headshot multiplier of 2 gives
	/// 20 * 1.5 * 2 = 60; with no ammo and no headshot the damage is returned unchanged. Returns 0
	/// when playerWeapon is unset.
	/// </summary>
	public static float ComputeDamage(float damage, bool headshoot)
    {
        if (playerWeapon == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("playerWeapon is null. ComputeDamage");
            return 0f;
        }
		if (playerWeapon.ammo)
		{
			damage *= playerWeapon.ammo.Multiplier;
		}
		return damage * ((!headshoot) ? 1f : playerWeapon.HeadshotDamageMultiplier);
	}

	/// <summary>
	/// Body-hit entry point; coinMultiplier is passed through to the extra gold awarded on a kill.
	/// </summary>
	public static void HitEnemyLogic(Enemy enemy, float damage, Vector3 hitPosition, WeaponItem currentWeapon, bool barrel, float coinMultiplier = 1f)
	{
		HitEnemySharedLogic(enemy, ComputeDamage(damage, false), hitPosition, currentWeapon, false, barrel, coinMultiplier);
	}

	/// <summary>
	/// Headshot entry point. An active child tagged "Helmet" absorbs the shot, so no damage is
	/// dealt and only the helmet score, sound and hit animation play.
	/// </summary>
	public static void HeadshotHitEnemyLogic(Enemy enemy, float damage, Vector3 hitPosition, WeaponItem currentWeapon)
	{
		var enemyGameObject = enemy.gameObject;
		var helmet = enemyGameObject.FindGameObjectWithTagInChilds("Helmet");
		if (helmet != null && helmet.activeSelf)
		{
			if (playerWeapon == null)
			{
				TestFlightUnity.PassCheckpointWithLogError("playerWeapon is null. HeadshotHitEnemyLogic");
				return;
			}

			ScoreManager.Instance.HelmetshotHit();

			// Reparenting to the root and retagging means the "Helmet" tag search no longer finds
			// it, so the next headshot reaches the damage path.
			helmet.transform.parent = helmet.transform.root;
			helmet.tag = "ShootedHelmet";
			Rigidbody rigidbody = helmet.AddComponent<Rigidbody>();
			rigidbody.mass = 0.1f;
			helmet.transform.position += Vector3.up * 0.25f;
			// Random launch velocity with x and z in [-5.5, 5.5] and y in [0, 5.5].
			rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-1.1f, 1.1f), UnityEngine.Random.Range(0f, 1.1f), UnityEngine.Random.Range(-1.1f, 1.1f)) * 5f;
			Destroy(helmet, 1f);

			AudioClip metalSound = playerWeapon.playerSoundSet.GetMetalSound();
			if ((bool) metalSound)
			{
				playerWeapon.audioSource.PlayOneShot(metalSound);
			}

			PlayHitAnim(enemy);
		}
		else
		{
			HitEnemySharedLogic(enemy, ComputeDamage(damage, true), hitPosition, currentWeapon, true, false);
		}
	}

	/// <summary>
	/// Plays hit effects and the hit score first, then applies damage; MakeDamage returning true
	/// means this hit was the killing one.
	/// </summary>
	static void HitEnemySharedLogic(Enemy enemy, float damage, Vector3 hitPosition, WeaponItem currentWeapon, bool headshot, bool barrel, float coinMultiplier = 1f)
	{
		if (playerWeapon == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("playerWeapon is null. HitEnemySharedLogic");
			return;
		}

		if (headshot)
		{
			enemy.GetComponent<SimpleHitController>().GetCriticalHit(hitPosition);
		}
		else
		{
			enemy.GetComponent<SimpleHitController>().GetHit(hitPosition);
		}
		if (enemy.isHostage)
		{
			ScoreManager.Instance.HostageHit(enemy);
		}
		else if (headshot)
		{
			ScoreManager.Instance.HeadshotHit();
		}
		else
		{
			ScoreManager.Instance.EnemyNormalHit();
		}

		// Read before damage is applied, so a one-shot kill from full health (for example
		// currentHp 100 of hp 100) skips resetting the health bar.
		bool hpIsFull = (enemy.currentHp / enemy.hp) == 1;
		if (MakeDamage(enemy, damage, currentWeapon, headshot, barrel, coinMultiplier))
		{
			// The hostage check comes before headshot, so a hostage killed by a headshot counts
			// only as a hostage kill.
			if (enemy.isHostage)
			{
				ScoreManager.Instance.HostageKill(enemy);
				PlayerManager.instance.HostageKilled();
				if (playerWeapon.hostageKilledNotification != null)
				{
					playerWeapon.hostageKilledNotification.Show();
				}
			}
			else if (headshot)
			{
				ScoreManager.Instance.EnemyHeadshotKill(enemy);
				if (playerWeapon.headShootNotification != null)
				{
					playerWeapon.headShootNotification.Show();
				}
			}
			else
			{
				ScoreManager.Instance.EnemyNormalKill(enemy);
			}
			if (enemy.boss)
			{
				ScoreManager.Instance.BossKill(enemy);
			}
			if (!hpIsFull)
			{
				playerWeapon.enemyHpProgressBar.enemyHit(0);
			}
			enemy.DeathSound();
			enemy.DropItems();
			if (!enemy.isHostage)
			{
				if (headshot)
				{
					playerWeapon.PlayerHeadshotTauntSound();
				}
				else
				{
					playerWeapon.PlayerKillTauntSound();
				}
			}
		}
		else
		{
			playerWeapon.enemyHpProgressBar.enemyHit(enemy.GetHpPercentage());
			enemy.BeingHitSound();
			PlayHitAnim(enemy);
		}
	}

	/// <summary>
	/// Returns true only for the hit that takes currentHp from above zero to zero or below. An
	/// enemy already at zero or less takes no damage and returns false, so later hits cannot score
	/// a second kill.
	/// </summary>
	static bool MakeDamage(Enemy enemy, float damageGiven, WeaponItem currentWeapon, bool headshot, bool barrel, float coinMultiplier = 1f)
	{
		if (enemy.currentHp <= 0)
		{
			return false;
		}
		enemy.currentHp -= damageGiven;
		if (enemy.currentHp <= 0)
		{
			// Running actions are aborted before the new die command starts; the enemy itself is
			// removed 3.01 s later.
			enemy.currentCommand = null;

			ActionManager.AbortTarget(enemy.gameObject);

			enemy.currentCommand = ScriptableObject.CreateInstance<EnemyCommandDie>();
			enemy.currentCommand.isClone = true;
			enemy.currentCommand.StartCommand(enemy);
			enemy.alive = false;

			float shotDelay = 3.01f;

			new Sequence(new FiniteTimeAction[] { new DelayTime(shotDelay), new Call(() => { enemy.Remove(0f); }) }).Start(enemy.gameObject);

			if (enemy.boss)
			{
				enemy.ForceStopCurrentWave();
			}
			bool barrelKill = barrel;
			Evt<WeaponItem, Enemy, bool, bool>.Dispatch("TaskKillEvent", currentWeapon, enemy, headshot, barrelKill);
			PlayerManager.instance.onKillEnemy(enemy, headshot, barrelKill);
			if (!enemy.isHostage)
			{
				if (enemy.boss)
				{
					// Each coin's position is set when its delayed call fires, so it appears where
					// the enemy is at that moment; coin i fires at 0.5 + i * 0.03 s, so the last
					// of 10 fires at 0.77 s.
					for (int i = 0; i < coinsForBoss; i++)
					{
						var coinInstance = CoinsPool.instance.GetCoin();
						Delayed.Call(0.5f + i * 0.03f, () =>
						{
							coinInstance.transform.position = enemy.transform.position;
							CoinDrop(coinInstance.rigidbody, coinInstance.GetComponent<SimpleRotateItem>());
						});
					}

					// The wave waits for a powerup, and "PowerupWaitFinished" is called on the
					// enemy's object 2.5 s later.
					enemy.wave().WaitForPowerup();

					LeanTween.delayedCall(enemy.gameObject, 2.5f, "PowerupWaitFinished");
				}
				else
				{
					var coinInstance = CoinsPool.instance.GetCoin();
					// A normal kill drops one coin placed 1 unit toward the camera from the enemy
					// and 1.5 units along the camera's up, then flings it at the camera.
					coinInstance.transform.position = enemy.transform.position - playerCamera.transform.forward + playerCamera.transform.up * 1.5f;
					var item = coinInstance.GetComponent<DroppedItem>();
					if (item != null)
					{
						item.ActivateBonus();
					}
					CoinHit(enemy.transform.position, coinInstance.rigidbody, coinInstance.GetComponent<SimpleRotateItem>());
				}
				ScoreManager.Instance.CollectExtraGoldForKill(coinMultiplier, enemy);
			}
			if ((bool) playerCamera && (bool) enemy)
			{
				Vector3 from = enemy.transform.position - playerCamera.transform.position;
				// Sends the enemy-to-camera distance scaled by 0.01; for example, 30 units gives
				// 0.3.
				Evt<Enemy, float, bool>.Dispatch("enemyJustDie", enemy, from.magnitude * 0.01f, headshot);
			}
			return true;
		}

		// On a non-lethal hit during a custom command flagged "Patrol", SetIsDone is invoked by
		// name on its child command and a clone of the stored patrolCommand is started in its
		// place.
		var patolCommand = enemy.currentCommand as EnemyCommandCustom;
		if (patolCommand is EnemyCommandCustom && patolCommand.GetCurrentValue<bool>("Patrol"))
		{
			var patrolCommand = patolCommand.GetCurrentValue<EnemyCommandCustom>("patrolCommand");
			if (patrolCommand)
			{
				SystemExtensions.Invoke(patolCommand.GetChildCommand(), "SetIsDone", new object[0]);
				ActionManager.AbortTarget(enemy.gameObject);

				enemy.currentCommand = patrolCommand.Clone();
				enemy.currentCommand.StartCommand(enemy);
			}
		}
		if (enemy != null)
		{
			enemy.CalculateNewShootingTimeAfterBeingHit();
		}

		return false;
	}

	/// <summary>
	/// Launches the coin mostly upward with a random sideways push and disables its box collider.
	/// One second later it activates the bonus and hands the coin to CoinHit with a random 5 to 10
	/// unit vertical offset on the target.
	/// </summary>
	public static void CoinDrop(Rigidbody rigidbody, SimpleRotateItem rotateItem)
	{
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		rigidbody.AddForce((10f * rigidbody.transform.up + 3f * UnityEngine.Random.onUnitSphere) * 20f);
		BoxCollider boxCollider = rigidbody.gameObject.GetComponent<BoxCollider>();
		if ((bool) boxCollider)
		{
			boxCollider.enabled = false;
		}
		Delayed.Call(1.0f, () =>
		{
			var item = rigidbody.GetComponent<DroppedItem>();
			if (item != null)
			{
				item.ActivateBonus();
			}
			CoinHit( rigidbody.transform.position,  rigidbody, rotateItem, new Vector3(0,UnityEngine.Random.Range(5f,10f),0));
		});
	}
	public static void CoinHit(Vector3 hitPosition, Rigidbody rigidbody, SimpleRotateItem rotateItem, Vector3 moveOffset = new Vector3())
	{
		rigidbody.isKinematic = false;
		// Aims from the hit position to a point 3.5 units above the camera plus the offset, scaled
		// by 30, so coins farther away get a larger push.
		rigidbody.AddForce((playerCamera.transform.position + moveOffset + 3.5f * playerCamera.transform.up - hitPosition) * 30f);
		DroppedItem coin = rigidbody.gameObject.GetComponent<DroppedItem>();
		// Sounds are throttled, so coins hit within 0.2 s of the last scheduled sound stay silent.
		if (Time.time - lastCoinSound >= 0.2f)
		{
			Delayed.Call(UnityEngine.Random.Range(0.4f, 0.8f), () => {
				if (rigidbody != null && coin != null && coin.onDestroySound != null)
				{
					AudioSource additionsSource = 
						PlayerManager.instance.GetComponent<AmbientSoundManager>().additionsSource;
					if(additionsSource != null)
						additionsSource.PlayOneShot(rigidbody.gameObject.GetComponent<DroppedItem>().onDestroySound);
				}
			});
			lastCoinSound = Time.time;
		}
		Collider collider = rigidbody.gameObject.GetComponent<Collider>();
		// After 5 s the coin is stopped, made kinematic without gravity, its collider re-enabled
		// and its object deactivated.
		Delayed.Call(5f, () =>
		{
			if (rigidbody != null)
			{
				rigidbody.isKinematic = false;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.useGravity = false;
				rigidbody.isKinematic = true;
			}
			if (coin != null && collider != null)
			{
				collider.enabled = true;
			}
			if (coin != null)
			{
				coin.gameObject.SetActive(false);
			}
        });
        if(collider)
		{
            collider.enabled = false;
		}
		// Resets the spin to a fixed 0.3 s duration with no random variation.
		rotateItem.duration = 0.3f;
		rotateItem.randomDuration = 0f;
		rotateItem.Reset();
		rigidbody.useGravity = true;
	}

	/// <summary>
	/// "GrenadeHit" is dispatched even when playerWeapon is null. A grenade with GrenadeExplosion
	/// has its pending explosion and tweens cancelled, explodes at once and is unregistered from
	/// attack notifications; any other object is destroyed.
	/// </summary>
	public static void GrenadeHit(GameObject collider)
    {
		Evt.Dispatch("GrenadeHit");
		if (playerWeapon == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("playerWeapon is null. GrenadeHit");
			return;
		}
		ScoreManager.Instance.GrenadeHit(collider);
		ScoreManager.Instance.FlyingObjectHit();

		GrenadeExplosion explosionController = collider.GetComponent<GrenadeExplosion>();
		if (explosionController)
		{
			explosionController.Cancel();

			LeanTween.cancel(collider);

			explosionController.StartExplosion();
			AttackNotifications.UnregisterEnemyGameObject(collider);
		}
		else
		{
			Destroy(collider);
		}
	}
}
