/*
 * Adds progress from a configurable event, registered under three delegate signatures so that
 * raising it with no value, an int or a float all count, and marks the task done once the amount
 * is complete.
 */
using UnityEngine;

[System.Serializable]
public class TaskCollectEvent : TaskWithAmount
{
	[SerializeField]
	public string eventName = "eventName";
  
    protected override void RegisterTaskEvent()
    {
        EvtBase<EvtDelegate>.Register(eventName, Handle);
        EvtBase<EvtDelegate<int>>.Register(eventName, HandleInt);
        EvtBase<EvtDelegate<float>>.Register(eventName, HandleFloat);

    }

    protected override void UnregisterTaskEvent()
    {
        EvtBase<EvtDelegate>.Unregister(eventName, Handle);
        EvtBase<EvtDelegate<int>>.Unregister(eventName, HandleInt);
        EvtBase<EvtDelegate<float>>.Unregister(eventName, HandleFloat);
    }

    void HandleInt(int data)
    {
        SetReachedValue(data);
    }

    void HandleFloat(float data)
    {
        // Mathf.RoundToInt rounds halves to even, so 2.5 adds 2 and 3.5 adds 4.
        SetReachedValue(Mathf.RoundToInt(data));
    }

    void Handle()
    {
        SetReachedValue(1);
    }
	
	/// <summary>
	/// Adds the given value, which can be negative, and checks completion after every change.
	/// </summary>
	protected void SetReachedValue(int data) {
		SetAmount(GetAmount()+data);
		if (CheckAmountComplete()) {
			SetIsDone();
		}
	}
}
