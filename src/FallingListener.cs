/*
 * Relays three public calls to optional delegates that other code assigns; each call does nothing
 * while its delegate is unset. The delegates are hidden in the inspector.
 */
using System;
using UnityEngine;

public class FallingListener : MonoBehaviour
{
    [HideInInspector]
    public Action onFallingStart;
    [HideInInspector]
    public Action onFallingMiddle;
    [HideInInspector]
    public Action onFallingEnd;

    public void FallingStart()
    {
        if (onFallingStart != null)
            onFallingStart.Invoke();
    }

    public void FallingMiddle()
    {
        if (onFallingMiddle != null)
            onFallingMiddle.Invoke();
    }

    public void FallingEnd()
    {
        if (onFallingEnd != null)
            onFallingEnd.Invoke();
    }
}
