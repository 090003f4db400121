/*
 * Counts each "TaskRescueEvent" dispatch as one step toward amount, and finishes the task once the
 * count reaches amount.
 */
using System;
using UnityEngine;

[Serializable]
public class TaskRescue : TaskWithAmount
{
    protected override void RegisterTaskEvent()
    {
        Evt.Register("TaskRescueEvent", HandleTaskRescueEvent);
    }

    protected override void UnregisterTaskEvent()
    {
        Evt.Unregister("TaskRescueEvent", HandleTaskRescueEvent);
    }

    private void HandleTaskRescueEvent ()
    {
        HandleTaskEvent();
    }
}
