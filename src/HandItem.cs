using UnityEngine;

/// <summary>
/// The hands model worn in the hands slot (EquipmentManager.GetEquipedHands).
/// </summary>
public class HandItem : GearItem
{
}
