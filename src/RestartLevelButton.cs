/*
 * Restarts the current level through the player manager on click.
 */
using UnityEngine;

public class RestartLevelButton : MonoBehaviour
  {
    private void OnClick()
    {

    PlayerManager.instance.RestartCurrentLevel();
    }
  }
