using UnityEngine;

/// <summary>
/// Revives the player once per item in stock (PlayerManager, RevivePanel).
/// </summary>
public class RebirthItem : GearItem
{
}
