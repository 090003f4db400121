/*
 * Sets the enemy's animation posture to stand and completes at once.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandStand : EnemyCommand 
{
	public static string CommandName() { return "Stand"; }
	
	protected override EnemyCommand InitClone(EnemyCommand other) {
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		// Looks only on the enemy root, while the walk commands also search its children.
		AnimationStateController animController = enemy.GetComponent<AnimationStateController>();
		animController.statePosture = "stand";
		isDone = true;
	}
	
	public override void FixedUpdate()
	{
	}
}
