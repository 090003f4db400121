/*
 * Click handler that asks the player manager to start the next level.
 */
using UnityEngine;

public class GameButtonPlayNextLevel : MonoBehaviour
{
    private void OnClick()
    {
        PlayerManager.instance.PlayNextLevel();
    }
}
