/*
 * Stops an enemy's shooting, waiting until it is neither reloading nor throwing. StartCommand
 * caches the enemy and its shooting component and tries once. FixedUpdate retries each tick until
 * the stop succeeds, and bosses play a taunt as they stop.
 */
using UnityEngine;
using System;
using UnityHelpers;

[System.Serializable]
public class EnemyCommandStopShooting : EnemyCommand 
{
  public static string CommandName() { return "StopShooting"; }
  
  EnemyShooting shooting = null;
  Enemy enemy = null;
	
	public override void Destroy()
	{
		if(!isClone) {
			return;
		}
		// Only clones drop their cached references.
		shooting = null;
		enemy = null;
		base.Destroy();
	}	
  
  protected override EnemyCommand InitClone(EnemyCommand other) {
    return other;
  }
  
  public override void StartCommand(Enemy e)
  {
  	enemy = e;
    base.StartCommand(enemy);
     
    shooting = enemy.GetComponent<EnemyShooting>();

    TryStopShooting();
  }
  
  public override void FixedUpdate()
  {
    if(!isDone) {
        TryStopShooting();
    }
  }
  
  private void TryStopShooting() {
    if (shooting) {
      // Reloading or throwing defers the stop to a later FixedUpdate.
      if (!shooting.isReloading && !shooting.isThrowing) {
      	if(this.enemy.boss) {
        	this.enemy.BossTauntSound();
        }
        
        shooting.StopShooting();
        
        isDone = true;
      }
    } else {
      // With no shooting component there is nothing to stop, so the command ends.
      isDone = true;
    }
  }
}
