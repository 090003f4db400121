/*
 * Counts each "consumeItem" event for the configured item, or for any item when none is set.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TaskConsumeItem : TaskWithAmount
{
	[SerializeField]
	public GearItem item;

    protected override void RegisterTaskEvent()
    {
        EvtBase<EvtDelegate<GearItem>>.Register("consumeItem", Handle);
    }

    protected override void UnregisterTaskEvent()
    {
        EvtBase<EvtDelegate<GearItem>>.Unregister("consumeItem", Handle);
    }
    void Handle(GearItem data)
    {

		if (item == null || data == item) {
        	HandleTaskEvent();
		}

    }
}
