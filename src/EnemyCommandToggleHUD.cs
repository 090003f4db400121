/*
 * Switches the UI camera object under SharedObjects on or off and informs the rest of the game
 * through events. Boosts are paused while the UI is hidden, and aim view and weapon and hand
 * visibility follow the new UI state. The command finishes in the same call.
 */
using UnityEngine;
using System;
using UnityHelpers;
using ExtensionMethods;

/// <summary>
/// Component holding a single integer mask.
/// </summary>
public class EnemyCommandToggleHUDHelper : MonoBehaviour
{
	public int mask;
}

[System.Serializable]
public class EnemyCommandToggleHUD : EnemyCommand {

  /// <summary>
  /// Cached across all instances after the first successful find. A failed find leaves it null, so
  /// the next run searches again.
  /// </summary>
  static GameObject SharedObjects = null;

  private static readonly string cameraUIName = "UI";
  private static string cameraHandsName = "Camera - Hands";
  private static string cameraHandsName2 = "Camera - Hands - Outline";

  public static string CommandName() { return "ToggleHUD"; }

  protected override EnemyCommand InitClone(EnemyCommand other) {
    return other;
  }
  
  public override void StartCommand(Enemy enemy)
  {
    base.StartCommand(enemy);

  	if (SharedObjects == null) {
  		SharedObjects = GameObject.Find("SharedObjects");
  	}
    if (SharedObjects) {
      GameObject hud = SharedObjects.FindGameObjectWithNameInChilds(cameraUIName);
      
      if (hud) {
			hud.SetActive(!hud.activeSelf);
			
			// Boosts are paused exactly when the UI is hidden.
			PlayerManager.instance.boostsArePaused = !hud.activeSelf;
      }

      // If the "UI" child is missing, no view events are dispatched.
      if (hud && hud.activeSelf) {
        Evt.Dispatch("enableAimView");
        Evt.Dispatch("MakeWeaponsAndHandVisible");
      } else if (hud) {
        Evt.Dispatch("disableAimView");
        Evt.Dispatch("MakeWeaponsAndHandInvisible");
      }
    }



    isDone = true;
  }
  
  public override void FixedUpdate()
  {
    
  }
}
