using UnityEngine;

/// <summary>
/// Calls a public method named methodName on target by reflection when the trigger fires, passing
/// parameter unless it is null or the method takes none.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Invoke")]
public class UIButtonInvoke<T> : MonoBehaviour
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
	
	
	public MonoBehaviour target;
	public string methodName;
	public Trigger trigger = Trigger.OnClick;

	/// <summary>
	/// With a value type T parameter is never null, so a method that takes an argument always
	/// receives it; a method with no parameters is called without it.
	/// </summary>
	public T parameter = default(T);

    bool mStarted = false;
	bool mHighlighted = false;

    void Start () { mStarted = true; }

    void OnEnable ()
	{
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


    public void Send()
    {
        if (string.IsNullOrEmpty(methodName))
            return;

        if (target == null) 
            return;

        SendForObject(target);
    }
    
    /// <summary>
    /// GetMethod looks up public methods only, and finds none or throws if the name is missing or
    /// overloaded; the result isn't checked.
    /// </summary>
    void SendForObject(Component obj)
    {
        System.Reflection.MethodInfo mi = obj.GetType().GetMethod(methodName);
        if (parameter == null || mi.GetParameters().Length == 0)
        {
            mi.Invoke(obj, null);
        }
        else
        { 
            mi.Invoke(obj, new object[] { parameter });
        }
    }
}
