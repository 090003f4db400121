/*
 * Adds or removes a HoldingRotationToCamera component on the enemy, setting its forceRotate flag
 * from the command when adding, and completes at once.
 */
using UnityEngine;
using System;
using UnityHelpers;
using ExtensionMethods;

[System.Serializable]
public class EnemyCommandToggleHoldingRotation : EnemyCommand {

	public bool forceRotate;
  public static string CommandName() { return "ToggleHoldingRotation"; }

  protected override EnemyCommand InitClone(EnemyCommand other) {
    (other as EnemyCommandToggleHoldingRotation).forceRotate = forceRotate;
    return other;
  }

  public override void StartCommand(Enemy enemy)
  {
    base.StartCommand(enemy);

    // The component's presence is the toggle state, so consecutive runs alternate. forceRotate
    // applies only when adding.
    if (enemy.GetComponent<HoldingRotationToCamera>() == null) {
	    enemy.gameObject.AddComponent<HoldingRotationToCamera>();
	    enemy.GetComponent<HoldingRotationToCamera>().forceRotate = forceRotate;
    } else {
    	// Removal goes through Unity's Destroy, which takes effect after the current frame's
    	// update.
    	GameObject.Destroy(enemy.GetComponent<HoldingRotationToCamera>());
    }
    
    isDone = true;
  }
  
  public override void FixedUpdate()
  {
    
  }
}
