/*
 * Flips the enemy's action animation state between lans and blank, plays the boss intro sound
 * first for bosses, and completes at once.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandToggleLans : EnemyCommand {

  public static string CommandName() { return "ToggleLans"; }

  protected override EnemyCommand InitClone(EnemyCommand other) {
    return other;
  }
  
  public override void StartCommand(Enemy enemy)
  {
    base.StartCommand(enemy);
	if (enemy.boss) {
		enemy.BossIntroSound();
	}
	AnimationStateController animController = enemy.GetComponent<AnimationStateController>();
	
	// Any state other than lans, including blank, switches to lans.
	if (animController.stateAction.Equals("lans")) {
		animController.stateAction = " ";
	} else {
		animController.stateAction = "lans";
	}
	
	isDone = true;
  }
  
  public override void FixedUpdate()
  {
    
  }
}
