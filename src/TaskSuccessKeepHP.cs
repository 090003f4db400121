/*
 * Counts events whose hp value is above minHPPercent. Any value at or below it resets the count to
 * zero, so amount must be met by an unbroken run.
 */
using System;
using UnityEngine;


[Serializable]
public class TaskSuccessKeepHP : TaskWithAmount
{

    [SerializeField]
    public float minHPPercent = 1.0f;

    protected override void RegisterTaskEvent()
    {
        Evt<float>.Register("TaskSuccessKeepHPEvent", HandleSuccessKeepHPEvent);
    }

    protected override void UnregisterTaskEvent()
    {
        Evt<float>.Unregister("TaskSuccessKeepHPEvent", HandleSuccessKeepHPEvent);
    }

    /// <summary>
    /// The comparison is strict, so hp equal to minHPPercent resets the count.
    /// </summary>
    void HandleSuccessKeepHPEvent(float hp)
    {
        if (hp > minHPPercent)
        {
            Accept();
        }
        else
        {
            Cancel();
        }
    }

    void Cancel()
    {
        DDebug.LogWarning("Cancel TASK: " + name);
        SetAmount(0);
    }

    void Accept()
    {
        DDebug.LogWarning("Accept TASK: " + name);

        HandleTaskEvent();
    }

    public override void SetIsDone()
    {
        SetAsDone();
        SetAmount(0);
    }
}
