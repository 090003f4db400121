/*
 * Counts each "GrenadeHit" event as one unit of progress.
 */
using UnityEngine;

[System.Serializable]
public class TaskGrenadeHit : TaskWithAmount
{

    protected override void RegisterTaskEvent()
    {
        EvtBase<EvtDelegate>.Register("GrenadeHit", HandleTaskGrenadeHitEvent);
    }

    protected override void UnregisterTaskEvent()
    {
        EvtBase<EvtDelegate>.Unregister("GrenadeHit", HandleTaskGrenadeHitEvent);
    }

    void HandleTaskGrenadeHitEvent()
    {
		HandleTaskEvent();
    }
}
