using UnityEngine;

/// <summary>
/// Marks an object whose actions stop while the game is paused (PlayerManager.Pause).
/// </summary>
public class ComponentToPause : MonoBehaviour
{
}
