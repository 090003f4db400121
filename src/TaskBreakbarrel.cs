/*
 * Counts each "TaskBreakBarrelEvent" as one unit of progress through HandleTaskEvent.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TaskBreakbarrel : TaskWithAmount
{

	protected override void RegisterTaskEvent()
	{
		EvtBase<EvtDelegate>.Register("TaskBreakBarrelEvent", HandleTaskBreakBarrelEvent);
	}

	protected override void UnregisterTaskEvent()
	{
		EvtBase<EvtDelegate>.Unregister("TaskBreakBarrelEvent", HandleTaskBreakBarrelEvent);
	}

	void HandleTaskBreakBarrelEvent() {
		Accept();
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
	/// Unlike Task.SetIsDone, this records done and zeroes the amount but does not call
	/// TaskManager.TaskIsDone.
	/// </summary>
	public override void SetIsDone() {
		SetAsDone();
		SetAmount(0); 
	}
}
