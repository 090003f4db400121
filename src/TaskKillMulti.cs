/*
 * Counts each "TaskMultiKillEvent" as one unit of progress. On completion it records done and
 * zeroes the amount.
 */
using UnityEngine;

[System.Serializable]
public class TaskKillMulti : TaskWithAmount
{


	protected override void RegisterTaskEvent()
	{
		EvtBase<EvtDelegate>.Register("TaskMultiKillEvent", HandleTaskKillEvent);
	}

	protected override void UnregisterTaskEvent()
	{
		EvtBase<EvtDelegate>.Unregister("TaskMultiKillEvent", HandleTaskKillEvent);
	}

	void HandleTaskKillEvent() {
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
	/// Unlike Task.SetIsDone, this does not notify TaskManager.
	/// </summary>
	public override void SetIsDone() {
		SetAsDone();
		SetAmount(0); 
	}
}
