/*
 * Shows one task of the current mission with its description and progress. Every second
 * UpdateTasks reselects the task: the task at forceTaskIndex when set, otherwise the unfinished
 * one with the highest progress ratio, preferring tasks that can be done in game. Progress text
 * refreshes every frame, but while dontUpdate is set neither text nor description changes;
 * OnEnable clears it, and picking a new task sets it and dispatches ForceTaskPreviewUpdate.
 */
using UnityEngine;
using UnityHelpers;

public class MissionPreviewController : MonoBehaviour
{
	/// <summary>
	/// -1 picks automatically; zero or more pins the task at that index.
	/// </summary>
	public int forceTaskIndex = -1;

	public float secondIndexYOffset;

	public float thirdIndexYOffset;

	private Mission currentMission;

	public TaskWithAmount displayedTask;

	private bool dontUpdate;

	public UIText taskDescription;

	public UISprite taskIcon;

	public UIText taskProgress;

	private bool taskChanged;

	private void Start()
	{
		this.currentMission = TaskManager.instance.CurrentMission;
		UnityHelpers.Call updateCall = new UnityHelpers.Call(delegate()
		{
			this.UpdateTasks();
		});
		UnityHelpers.Sequence delayThenUpdate = new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[]
		{
			new UnityHelpers.DelayTime(1f),
			updateCall
		});
		UnityHelpers.RepeatForever repeatForever = new UnityHelpers.RepeatForever(delayThenUpdate);
		repeatForever.Start(base.gameObject);
	}

	private void TaskDone(Task task, Mission mission)
	{
	}

	private void Update()
	{
		this.UpdateDisplayedTask();
	}

	public void DontUpdate()
	{
		this.dontUpdate = true;
	}

	public void UpdateTasks()
	{
		this.currentMission = TaskManager.instance.CurrentMission;
		if (this.forceTaskIndex == -1)
		{
			// Starting at -1 lets a task with zero progress still win.
			float bestProgress = -1f;
			TaskWithAmount bestTask = null;
			float bestOutOfGameProgress = -1f;
			TaskWithAmount bestOutOfGameTask = null;
			foreach (TaskWithAmount task in this.currentMission.tasks)
			{
				if (task != null && !task.IsDone())
				{
					// Done over required, e.g. 3 of 10 gives 0.3; the strict comparison keeps the
					// earlier task on ties.
					float progress = (float)task.GetAmount() / task.amount;
					if (task.cannotDoInGame)
					{
						if (progress > bestOutOfGameProgress)
						{
							bestOutOfGameProgress = progress;
							bestOutOfGameTask = task;
						}
					}
					else if (progress > bestProgress)
					{
						bestProgress = progress;
						bestTask = task;
					}
				}
			}
			// Tasks that cannot be done in game are shown only when no other unfinished task is
			// left; if none remain, displayedTask becomes null and the texts stop changing.
			if (bestTask == null && bestOutOfGameTask != null)
			{
				bestTask = bestOutOfGameTask;
			}
			// A new choice freezes this view, so the description is not refreshed here and keeps
			// its old text until OnEnable clears dontUpdate.
			if (bestTask != this.displayedTask)
			{
				this.dontUpdate = true;
				this.displayedTask = bestTask;
				Evt.Dispatch("ForceTaskPreviewUpdate");
			}
		}
		else
		{
			if (this.currentMission == null || this.currentMission.tasks == null)
			{
				return;
			}
			// An out-of-range pinned index keeps the current task and skips the progress refresh.
			if (this.forceTaskIndex >= this.currentMission.tasks.Length)
			{
				return;
			}
			this.displayedTask = this.currentMission.tasks[this.forceTaskIndex];
			this.RefreshDescription();
		}
		this.UpdateDisplayedTask();
	}

	public void OnEnable()
	{
		// Cleared first so the calls below may write; if UpdateTasks picks a different task it
		// sets dontUpdate again and RefreshDescription then does nothing.
		this.dontUpdate = false;
		this.UpdateTasks();
		this.RefreshDescription();
	}

	public void RefreshDescription()
	{
		if (this.displayedTask == null || this.dontUpdate)
		{
			return;
		}
		this.taskDescription.text = Localization.Get(this.displayedTask.header);
	}

	private void UpdateDisplayedTask()
	{
		if (this.displayedTask == null || this.dontUpdate)
		{
			return;
		}
		// A finished task shows amount / amount, e.g. 10 / 10, whatever GetAmount returns.
		if (this.displayedTask.IsDone())
		{
			this.taskProgress.text = this.displayedTask.amount + " / " + this.displayedTask.amount;
		}
		else
		{
			this.taskProgress.text = this.displayedTask.GetAmount() + " / " + this.displayedTask.amount;
		}
	}
}
