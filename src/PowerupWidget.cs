/*
 * Shows one active powerup item on screen. InstantiateWidget builds the widget from the bar's
 * prefab, subscribes it to the item's time-update and end events, and shows the child named after
 * the item key. Start then grows it in. Time updates drain the progress fill. The end event
 * removes the widget from the bar, scales it out and destroys it, and OnDestroy drops the
 * subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupWidget : MonoBehaviour
{
    public BehaviorArray array;

	public UISprite progressSprite;
    [System.NonSerialized] [HideInInspector]
	public GearItem item;
	[HideInInspector]
	public PowerupWidgetBar parent;

	private bool registered = false;
	private Vector3 originalScale = Vector3.one;

	/// <summary>
	/// Only the keys are checked. The item's runtime class name must match one of them exactly, or
	/// no widget is made.
	/// </summary>
	static Dictionary<string, int> supportedItemTypes = new Dictionary<string, int> {
		{"DieHardItem", 0},
		{"BulletTimeItem", 0},
		{"AwesomeAmmoItem", 0},
		{"KevlarItem", 0},
		{"MegaClipItem", 0},
		{"CoinVacuumItem", 0},
		{"ScoreBooster", 0}
	};

	void Start()
	{
		// Captured in Start, after InstantiateWidget has copied the prefab's scale, so Show grows
		// the widget from zero back to that scale.
		originalScale = transform.localScale;

        Show();

		Reset();
	}

	void RegisterListeners()
	{
		if (registered == true)
		{
			return;
		}

        if (item == null)
        {
            return;
        }

		Evt<float>.Register(item.itemKey + "_timeUpdate", TimeUpdate);
		Evt.Register(item.itemKey + "_end", Hide);

		registered = true;
	}

	void UnregisterListeners()
	{
		if (registered == false)
		{
			return;
		}

		Evt<float>.Unregister(item.itemKey + "_timeUpdate", TimeUpdate);
		Evt.Unregister(item.itemKey + "_end", Hide);

        registered = false;
	}

	void OnDestroy()
	{
		UnregisterListeners();
	}

	public void Reset()
	{
		progressSprite.fillAmount = 1.0f;
	}

	public static PowerupWidget InstantiateWidget(GearItem item, PowerupWidgetBar parent)
	{
        if (supportedItemTypes.ContainsKey(item.GetType().Name) == false)
        {
            return null;
        }

		var instance = GameObject.Instantiate(parent.wigetPrefab) as GameObject;
		instance.SetActive(true);
		var widget = instance.GetComponent<PowerupWidget>();
		widget.item = item;
		widget.parent = parent;

		// Reparenting under the bar can change the local transform, so the prefab's local scale
		// and rotation are applied again right after.
		widget.transform.parent = parent.transform;
		instance.transform.localScale = parent.wigetPrefab.transform.localScale;
		instance.transform.localRotation = parent.wigetPrefab.transform.localRotation;

		widget.RegisterListeners();

        var arr = widget.array.array;
        foreach (var go in arr)
        {
            if (go.name == item.itemKey)
            {
                go.SetActive(true);
            }
        }

		return widget;
	}

	void TimeUpdate(float time)
	{
		// The fill drains as the value rises: 0.25 gives 0.75. Values outside 0 to 1 are clamped,
		// which leaves the bar full or empty.
		progressSprite.fillAmount = 1.0f - Mathf.Clamp(time, 0, 1);
	}

	void Show()
	{
		var duration = 0.3f;

		transform.localScale = Vector3.zero;

		var animation = new UnityHelpers.EaseExponentialOut(new UnityHelpers.ScaleTo(originalScale, duration, false));

		animation.Start(gameObject);
	}

	void Hide()
	{
		// Removed from the bar first, so the widgets after it start sliding into its slot while
		// this one scales out.
		parent.Remove(this);

		var duration = 0.2f;

		var scaleOut = new UnityHelpers.ScaleTo(Vector3.zero, duration, false);
        var call = new UnityHelpers.Call(() => {
            GameObject.Destroy(gameObject);
        });
		UnityHelpers.Action sequence = new UnityHelpers.Sequence(scaleOut, call);

		sequence.Start(gameObject);
	}
}
