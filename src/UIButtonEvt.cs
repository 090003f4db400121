/*
 * Passes eventName to Evt.Dispatch when the chosen NGUI input trigger fires while enabled. An
 * empty or null eventName sends nothing.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Event")]
public class UIButtonEvt : MonoBehaviour
{
    public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

    public string eventName;
	public Trigger trigger = Trigger.OnClick;

    /// <summary>
    /// OnEnable can run before Start, so this flag keeps the first enable from doing a hover check.
    /// </summary>
    bool mStarted = false;
	bool mHighlighted = false;

    void Start () { mStarted = true; }

    void OnEnable ()
	{
		// The hover state is checked again on re-enable, so a pointer that left while the
		// component was disabled still fires OnMouseOut.
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}

    void OnHover (bool isOver)
	{
	    if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
				Send();
            
		    mHighlighted = isOver;
		}
	}
    void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
				Send();
		}
	}

    void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }


    void Send()
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            Evt.Dispatch(eventName);
        }
    }
}
