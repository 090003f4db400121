/*
 * Starts the enemy's shooting component if it has one, and completes immediately either way.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandStartShooting : EnemyCommand 
{
	public static string CommandName() { return "StartShooting"; }
	
		
	protected override EnemyCommand InitClone(EnemyCommand other) {
		return other;
	}
	
	public override void StartCommand(Enemy enemy)
	{
		base.StartCommand(enemy);
		EnemyShooting shooting = enemy.GetComponent<EnemyShooting>();	
		if (shooting != null) {
			shooting.StartShooting();
		}
		isDone = true;
	}
	
	public override void FixedUpdate()
	{
	}
}
