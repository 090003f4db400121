/*
 * Adds values that arrive as int or float on eventName to the task count, and carries fractions
 * over until they make whole units.
 */
using System;
using UnityEngine;
using UnityHelpers;

[Serializable]
public class TaskReachValue : TaskWithAmount
{
    private float buffer;

    [SerializeField]
    public string eventName = "aValueChanged";

    protected override void RegisterTaskEvent()
    {
        Evt<int>.Register(eventName, HandleInt);
        Evt<float>.Register(eventName, HandleFloat);
    }

    protected override void UnregisterTaskEvent()
    {
        Evt<int>.Unregister(eventName, HandleInt);
        Evt<float>.Unregister(eventName, HandleFloat);
    }

    void HandleInt(int data)
    {
        SetReachedValue(data);
    }
    void HandleFloat(float data)
    {
        SetReachedValue(data);
    }

    /// <summary>
    /// Three float events of 0.4 bring buffer to 1.2 on the third, which adds 1 to the count and
    /// keeps 0.2. Totals below 1 add nothing until more arrive.
    /// </summary>
    protected void SetReachedValue(float data)
    {
        buffer += data;
        int amount = Mathf.FloorToInt(buffer);
        if (amount > 0)
        {
            buffer -= amount;
            SetAmount(GetAmount() + amount);
            if (CheckAmountComplete())
            {
                SetIsDone();
            }
        }
    }
}
