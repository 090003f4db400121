/*
 * Sets the enemy's posture to crouch and finishes inside StartCommand, so a container moves past
 * it on its next tick.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyCommandCrouch : EnemyCommand
{
	public static string CommandName()
	{
		return "Crouch";
	}

	protected override EnemyCommand InitClone(EnemyCommand other)
	{
		return other;
	}

	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);

		AnimationStateController animController = enemy.GetComponent<AnimationStateController>();
		animController.statePosture = "crouch";

		isDone = true;
	}

	public override void FixedUpdate()
	{
		
	}
}
