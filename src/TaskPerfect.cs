/*
 * Counts each "TaskPerfectEvent" dispatch as one step toward amount. Its SetIsDone marks the task
 * done through SetAsDone and zeroes the count, in place of the base.SetIsDone path of
 * TaskWithAmount.
 */
using System;
using UnityEngine;


[Serializable]
public class TaskPerfect : TaskWithAmount
{


    protected override void RegisterTaskEvent()
    {
        Evt.Register("TaskPerfectEvent", HandlePerfectEvent);
    }

    protected override void UnregisterTaskEvent()
    {
        Evt.Unregister("TaskPerfectEvent", HandlePerfectEvent);
    }

    void HandlePerfectEvent()
    {
        Accept();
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
