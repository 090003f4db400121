/*
 * Toggles every Decoration found in the enemy's hierarchy and completes at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityHelpers;
using ExtensionMethods;

[System.Serializable]
public class EnemyCommandToggleDecorations : EnemyCommand {

  public static string CommandName() { return "ToggleDecorations"; }

  protected override EnemyCommand InitClone(EnemyCommand other) {
    return other;
  }
  
  public override void StartCommand(Enemy enemy)
  {
    base.StartCommand(enemy);
 

    // Each Toggle call flips that decoration's state, so running the command twice restores them.
    // An empty list changes nothing.
    List<Decoration> decors = enemy.gameObject.FindAllGameObjectsWithComponentInChilds<Decoration>();
    foreach (Decoration decor in decors) {
      decor.Toggle();
    }

    isDone = true;
  }
  
  public override void FixedUpdate()
  {
    
  }
}
