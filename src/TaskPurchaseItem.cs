/*
 * Counts purchases of the configured GearItem: each "itemHasBeenPurchased" event whose item equals
 * item adds one toward amount, and other items are ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class TaskPurchaseItem : TaskWithAmount
{
    [SerializeField]
    public GearItem item;

    protected override void RegisterTaskEvent()
    {
        Evt<GearItem>.Register("itemHasBeenPurchased", Handle);
    }

    protected override void UnregisterTaskEvent()
    {
        Evt<GearItem>.Unregister("itemHasBeenPurchased", Handle);
    }

    private void Handle(GearItem purchased)
    {
        if (purchased == item)
        {
            HandleTaskEvent();
        }
    }
}
