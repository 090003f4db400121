/*
 * Switches the enemy's animation to die, knocks an armored enemy's shield off as a physics object,
 * and removes the enemy's Rigidbody.
 */
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;
using System;

[Serializable]
public class EnemyCommandDie : EnemyCommand
{
	protected float targetVelocity;
	protected string targetMovingState;

	private AnimationStateController animController;

	public static string CommandName()
	{
		return "Die";
	}

	public override void Destroy()
	{
		if(!isClone) return;
		// Clones drop the controller reference before being destroyed.
		animController = null;
		base.Destroy();
	}

	protected override EnemyCommand InitClone(EnemyCommand other)
	{
		return other;
	}

	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);

		// Looks for the controller on the enemy first, then in its children.
		animController = enemy.gameObject.GetComponent<AnimationStateController>();
		if(animController == null)
			animController = enemy.gameObject.GetComponentInChildren<AnimationStateController>();

		animController.stateMoving = "die";
		// The other animation states are set to a single space.
		animController.stateDirection = " ";
		animController.statePosture = " ";
		animController.stateAction = " ";
		animController.stateWeapon = " ";
		animController.SetCurrentAnim( 0.3f, true, false );

		if(enemy.kind.Equals("armored"))
		{
			GameObject shield = enemy.gameObject.FindGameObjectWithNameInChilds("shield");
			if(shield)
			{
				// Reparents the shield directly under its hierarchy root and gives it a collider
				// and rigid body so it moves on its own.
				shield.transform.parent = shield.transform.root;
				shield.AddComponent<BoxCollider>();
				Rigidbody rig = shield.AddComponent<Rigidbody>();
				rig.interpolation = RigidbodyInterpolation.Interpolate;
				rig.detectCollisions = true;
				rig.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				rig.mass = 1.0f;
				
				// The explosion point sits 1 unit along -x from the shield, so a force of 200
				// within radius 3 pushes it toward +x. The detached shield is destroyed after 20
				// s.
				rig.AddExplosionForce(200, shield.transform.position -new Vector3(1,0,0), 3);
				rig.AddTorque(new Vector3(10,10,10));

				Delayed.Call(20f, () => {
					GameObject.Destroy(shield);
				}, shield);
			}
		}

		if(enemy.GetComponent<Rigidbody>() != null)
		{
			GameObject.Destroy(enemy.GetComponent<Rigidbody>());
		}
	}

	void SetIsDone()
	{
		isDone = true;
	}

	public override void FixedUpdate()
	{
		
	}
}
