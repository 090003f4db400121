/*
 * Counts items received from a mystery box, optionally only one specific item, with an amount that
 * is either given or defaults to one.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TaskCollectFromMysteryBox : TaskWithAmount
{
	[SerializeField]
	public GearItem item = null;
    
    protected override void RegisterTaskEvent()
    {
        EvtBase<EvtDelegate<GearItem>>.Register("geItemFromMysteryBox", Handle);
        EvtBase<EvtDelegate<GearItem, int>>.Register("geItemFromMysteryBox", Handle);

    }

    protected override void UnregisterTaskEvent()
    {
        EvtBase<EvtDelegate<GearItem>>.Unregister("geItemFromMysteryBox", Handle);
        EvtBase<EvtDelegate<GearItem, int>>.Unregister("geItemFromMysteryBox", Handle);
    }

	void Handle(GearItem data)
	{
		Handle(data, 1);
	}
	
	void Handle(GearItem data, int amount = 1)
    {
		// A null item accepts any item. For example, an event carrying amount 3 adds 3.
		if (item == null || data == item) {
			SetAmount(GetAmount()+amount);
			if (CheckAmountComplete()) {
				SetIsDone();
			}
		}
    }
}
