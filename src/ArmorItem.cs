using UnityEngine;

/// <summary>
/// Body armor worn in the armor slot (EquipmentManager.GetEquipedArmor).
/// </summary>
public class ArmorItem : GearItem
{
}
