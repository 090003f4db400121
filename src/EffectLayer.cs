/*
 * Flashes its UISprite when the activateBonus event carries an item whose itemKey matches boost,
 * or when the optional additionEvent fires.
 */
using UnityHelpers;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class EffectLayer : MonoBehaviour
{
	public GearItem boost;
	public UISprite sprite;
	public string additionEvent = string.Empty;
	
	void Awake()
	{
		// Starts hidden, and Handle enables it only for the length of the flash.
		sprite.enabled = false;
	}

	void OnEnable()
	{
		// Subscribed only while enabled, and OnDisable removes the same handlers.
		Evt<GearItem>.Register("activateBonus", HandleItem);
		if(!string.IsNullOrEmpty(additionEvent))
			Evt.Register(additionEvent, Handle);
	}

	void OnDisable()
	{
		Evt<GearItem>.Unregister("activateBonus", HandleItem);
		if(!string.IsNullOrEmpty(additionEvent))
			Evt.Unregister(additionEvent, Handle);
	}

	void HandleItem(GearItem item) 
	{
		if(item != null && boost != null && item.itemKey == boost.itemKey)
			Handle();
	}

	void Handle()
	{
		if(!sprite.enabled)
		{
			sprite.enabled = true;
			sprite.alpha = 0;

			// Fades in to 0.8 over 1 s, dips to 0.1 and back over 0.5 s each, fades out over 1 s
			// and then disables itself, 3 s in all. Triggers during a flash are ignored because
			// the sprite is already enabled.
			var show = new EaseExponentialOut(new FadeUIWidgetTo(0.8f, 1.0f));
			var blink1 = new FadeUIWidgetTo(0.1f, 0.5f);
			var blink2 = new FadeUIWidgetTo(0.8f, 0.5f);
			var hide = new EaseExponentialOut(new FadeUIWidgetTo(0f, 1.0f));
			var disable = new Call(delegate() {
				sprite.enabled = false;
			});

			var seq = new Sequence(show, blink1, blink2, hide, disable);
			seq.Start(gameObject);
		}
	}
}
