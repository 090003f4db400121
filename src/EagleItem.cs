using UnityEngine;

/// <summary>
/// Hard currency (eagles) as a reward item: adding it adds eagles to the balance.
/// </summary>
public class EagleItem : GearItem
{
}
