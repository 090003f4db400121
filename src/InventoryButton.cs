using UnityEngine;

/// <summary>
/// Click handler that opens the inventory through the player manager.
/// </summary>
public class InventoryButton : MonoBehaviour
{
    private void OnClick()
    {
        PlayerManager.instance.ShowInventory();
    }
}
