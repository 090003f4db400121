/*
 * Passes every kill to a KillInTimeTesterEX. A kill adds progress when the tester's killCount is
 * at least one, and any other kill sets the amount back to zero.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TaskKillEx : TaskWithAmount
{
    private KillInTimeTesterEX tester = new KillInTimeTesterEX();
    protected override void RegisterTaskEvent()
    {
        // The tester is initialized again on every registration.
        tester.init();
        EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Register("TaskKillEvent", HandleTaskKillEvent);
    }
    
    protected override void UnregisterTaskEvent()
    {
        EvtBase<EvtDelegate<WeaponItem, Enemy, bool, bool>>.Unregister("TaskKillEvent", HandleTaskKillEvent);
    }
    
    void HandleTaskKillEvent(WeaponItem data, Enemy enemy, bool headshot, bool barrel) {
        tester.onKillEnemy(enemy, headshot, barrel);
        if (tester.killCount >= 1) {
            Accept();
        } else {
            Cancel();
            return;
        }
    }
    void Cancel() {
        DDebug.LogWarning("Cancel TASK: " + name);
        SetAmount(0);
    }
    
    void Accept() {
        DDebug.LogWarning("Accept TASK: " + name);
        HandleTaskEvent();
    }
    
    /// <summary>
    /// Records done and zeroes the amount, without the base call to TaskManager.TaskIsDone.
    /// </summary>
    public override void SetIsDone() {
        SetAsDone();
        SetAmount(0); 
    }
}
