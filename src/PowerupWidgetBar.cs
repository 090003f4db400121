/*
 * Keeps a row of powerup widgets in fixed slots. Each "activateBonus" event either resets the
 * existing widget for that item key or creates a new one in the next slot. When a widget leaves,
 * the widgets after it slide down one slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupWidgetBar : MonoBehaviour
{
	public GameObject[] slots;
	public GameObject wigetPrefab;

	List <PowerupWidget> activeWidgets = new List<PowerupWidget>();

	void Start()
	{
		Evt<GearItem>.Register("activateBonus", ActivateBonus);
	}

	void OnDestroy()
	{
		Evt<GearItem>.Unregister("activateBonus", ActivateBonus);
	}

	void Update()
	{
		// Walks backwards so RemoveAt doesn't shift entries still to be visited. Destroyed widgets
		// compare equal to null.
		for (var i = activeWidgets.Count - 1; i >= 0; i--)
		{
			var widget = activeWidgets[i];
			if (widget == null)
			{
				activeWidgets.RemoveAt(i);
				continue;
			}
		}
	}

	void ActivateBonus(GearItem item)
	{
        if (item == null)
        {
            return;
        }

		PowerupWidget current = null;
		for (var i = activeWidgets.Count - 1; i >= 0; i--)
		{
			current = activeWidgets[i];
			if (current == null)
			{
				activeWidgets.RemoveAt(i);
				continue;
			}
			if (current.item.itemKey == item.itemKey)
			{
				current.Reset();
				return;
			}
		}

		current = PowerupWidget.InstantiateWidget(item, this);

		if (current != null)
		{
			activeWidgets.Add(current);

			// A new widget goes to the slot that matches its list position, so the third active
			// widget sits at slots[2]. Past the last slot, its position is left as instantiated.
			var slotIndex = activeWidgets.Count - 1;
			if (slots.Length > slotIndex)
			{
				current.transform.position = slots[slotIndex].transform.position;
			}
		}
	}

	public void Remove(PowerupWidget widget)
	{
		var index = activeWidgets.IndexOf(widget);

		// Each later widget eases to the slot one lower over one second. Its list index only
		// shifts after the Remove below.
		for (var i = index + 1; i < activeWidgets.Count; i++)
		{
			if (slots.Length > i - 1)
			{
                UnityHelpers.Action sequence = new UnityHelpers.EaseExponentialOut(
                    new UnityHelpers.MoveTo(slots[i - 1].transform.position, 1, true)
                );
				sequence.Start(activeWidgets[i].gameObject);
			}
		}

		activeWidgets.Remove(widget);
	}
}
