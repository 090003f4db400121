using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

public class UITaskNotifications : MonoBehaviour
{
	private readonly List<int> queue = new List<int>();

	// used just for the 3task preview version for each task we need an index
	// index 0 - first task in slot
	// index 1 - second task in slot
	// index 2 - third task in slot
	private readonly List<int> queueWithTaskIndex = new List<int>();

	public GameObject missionCompleted;
	public GameObject newRankInfo;

	public BehaviorArray numbers;

	public bool preview3tasks;

	public UIText rankLabel;
	public GameObject taskCompleted;
	public GameObject taskPreview;

	public GameObject taskPreview0;
	public GameObject taskPreview1;
	public GameObject taskPreview2;

	private bool animating;

	private UnityHelpers.Action currentAction;

	// field used only in single mode to preview task
	private UnityHelpers.FiniteTimeAction hidePreviewAction;

	private string currentRank = string.Empty;

	private void Awake()
	{
		taskCompleted.SetActive(false);
		missionCompleted.SetActive(false);
		newRankInfo.SetActive(false);

		if (preview3tasks)
		{
			taskPreview0.SetActive(true);
			taskPreview1.SetActive(true);
			taskPreview2.SetActive(true);
		}

		// Registered in Awake and TaskDoneEvent in Start; both are removed in OnDestroy together
		// with any running actions on the panels.
		EvtBase<EvtDelegate>.Register("ForceTaskPreviewUpdate", ForceTaskRefresh);
	}

	private void Start()
	{
		currentRank = UnityHelpers.MonoSingleton<TaskManager>.instance.ranks.GetRankName(TaskManager.GetCurrentRank());
		EvtBase<EvtDelegate<Task, Mission>>.Register("TaskDoneEvent", HandleTaskDoneEvent);
		if (preview3tasks)
		{
			PrepareTasks();
		}
		else
		{
			ProcessQueue();
		}
	}

	private void OnDestroy()
	{
		EvtBase<EvtDelegate<Task, Mission>>.Unregister("TaskDoneEvent", HandleTaskDoneEvent);
		EvtBase<EvtDelegate>.Unregister("ForceTaskPreviewUpdate", ForceTaskRefresh);

		ActionManager.AbortTarget(gameObject);
		ActionManager.AbortTarget(newRankInfo);
		ActionManager.AbortTarget(missionCompleted);
		ActionManager.AbortTarget(taskCompleted);
		ActionManager.AbortTarget(taskPreview);
		ActionManager.AbortTarget(taskPreview0);
		ActionManager.AbortTarget(taskPreview1);
		ActionManager.AbortTarget(taskPreview2);
	}

	private void HandleTaskDoneEvent(Task task, Mission mission)
	{
		// Level mission tasks never get a notice.
		if (task != null && task.key.Contains("level_mission"))
		{
			return;
		}

		if (task != null)
		{
			// index is 1-based, so it will be lessened by 1 when sent to process
			bool done = false;
			// Stays 0 when no mission is given. The entry then gets index -1 and taskIndex -1, so it
			// matches no case and nothing is shown.
			int taskIndex = 0;

			if (mission != null)
			{
				bool missionDone = true;

				// check mission tasks for completion
				// loop through all tasks: index+1 is counted with each task, 
				// when task is found, rest* of index counter is halted.
				// * does not apply to check for determining mission completion
				foreach (TaskWithAmount t in mission.tasks)
				{
					// taskIndex stops counting at the matching task, but the failure check goes on
					// over every task of the mission.
					if (!done)
					{
						++taskIndex;
						if (t == task)
						{
							done = true;
						}
					}

					if (t && t.ProgressStatus() == TaskProgress.Failed)
					{
						missionDone = false;
					}
				}

				// A mission counts as done when none of its tasks has failed, whichever task was
				// just finished.
				if (missionDone)
				{
					// if mission is done send index 0
					AddTaskToQueue(0, taskIndex - 1);
					return;
				}
			}

			// otherwise send down the 1-based task index
			AddTaskToQueue(mission != null ? taskIndex : -1, taskIndex - 1);
		}
	}

	/// <summary>
	/// index is 0 for a finished mission and the 1-based slot otherwise. taskIndex is the 0-based
	/// slot, which only the three-slot mode uses. The two lists must grow and shrink together.
	/// </summary>
	private void AddTaskToQueue(int index, int taskIndex)
	{
		queue.Add(index);
		if (preview3tasks)
		{
			queueWithTaskIndex.Add(taskIndex);
			Process3TaskQueue();
		}
		else
		{
			ProcessQueue();
		}
	}

	private void ProcessQueue()
	{
		// weird things are done when in missionPreview do not follow the pattern of executing functions
		if (preview3tasks)
		{
			return;
		}

		// Only one notice runs at a time; the finish call clears currentAction and pulls the next
		// entry.
		if (currentAction == null && queue.Count > 0)
		{
			int index = queue[0];
			queue.RemoveAt(0);

			// number of seconds - how long to wait with a completed task screen
			float delayTime = 3f;

			GameObject go = null;
			if (index == 0)
			{
				go = missionCompleted;
			}
			else if (index > 0)
			{
				go = taskCompleted;
			}

			if (go != null)
			{
				Vector3 outPos = new Vector3(512, 0f, 0f);
				Vector3 inPos = Vector3.zero;
				go.SetActive(true);
				go.transform.localPosition = outPos;
				var moveIn = new MoveLocalTo(inPos, 0.5f);
				var easeIn = new EaseExponentialOut(moveIn);
				var wait1 = new DelayTime(delayTime);
				var moveOut = new MoveLocalTo(outPos, 0.5f);
				var easeOut = new EaseExponentialOut(moveOut);
				var finish = new Call(
					delegate
					{
						currentAction = null;
						hidePreviewAction = null;
						ProcessQueue();
					}
				);


				// A pending hide of the preview panel is put first, so the preview slides out
				// before the notice slides in.
				if (hidePreviewAction != null)
				{
					var finishHide = new Call(
						delegate
						{
							hidePreviewAction = null;
						}
					);

					currentAction = new Sequence(hidePreviewAction, finishHide, easeIn, wait1, easeOut, finish);
				}
				else
				{
					currentAction = new Sequence(easeIn, wait1, easeOut, finish);
				}

				currentAction.Start(go);
			}
		}
		else if (currentAction == null && queue.Count == 0 && hidePreviewAction == null)
		{
			// hide behind
			var go = taskPreview;
			var missionPreviewController = go.GetComponent<MissionPreviewController>();
			missionPreviewController.UpdateTasks();
			missionPreviewController.RefreshDescription();

			Vector3 outPos = new Vector3(512, 0f, 0f);
			Vector3 inPos = Vector3.zero;
			go.SetActive(true);
			go.transform.localPosition = outPos;
			var moveIn = new MoveLocalTo(inPos, 0.5f);
			var easeIn = new EaseExponentialOut(moveIn);
			var moveOut = new MoveLocalTo(outPos, 0.5f);
			var easeOut = new EaseExponentialOut(moveOut);
			var finish = new Call(
				delegate
				{
					// Calling ProcessQueue again after hiding makes the preview come back once the
					// queue is empty.
					go.SetActive(false);
					ProcessQueue();
				}
			);

			var sequence = new Sequence(easeOut, finish);
			hidePreviewAction = sequence;

			easeIn.Start(go);
		}
	}

	private void PrepareTasks()
	{
		taskPreview0.GetComponent<MissionPreviewController>().OnEnable();
		taskPreview1.GetComponent<MissionPreviewController>().OnEnable();
		taskPreview2.GetComponent<MissionPreviewController>().OnEnable();

		bool t0 = taskPreview0.GetComponent<MissionPreviewController>().displayedTask.IsDone();
		bool t1 = taskPreview1.GetComponent<MissionPreviewController>().displayedTask.IsDone();
		bool t2 = taskPreview2.GetComponent<MissionPreviewController>().displayedTask.IsDone();

		// 85px is the height
		taskPreview0.transform.localPosition = new Vector3(t0 ? 512 : 0, 0, 0);
		// A slot whose task is done is pushed off screen to x = 512, and a slot moves up only when
		// the slot above it is done. For example, with task 0 done and task 1 not done, slot 1
		// sits at y = 0 and slot 2 at y = -85.
		taskPreview1.transform.localPosition = new Vector3(t1 ? 512 : 0, t0 ? 0 : -85, 0);
		taskPreview2.transform.localPosition = new Vector3(t2 ? 512 : 0, taskPreview1.transform.localPosition.y - (t1 ? 0 : 85), 0);
	}

	// 1 - task done on view mission (send index 1+)
	// 2 - task done with new mission rank done (send index 0)
	// 3 - mission done (send index 0)
	private void Process3TaskQueue()
	{
		if (!animating && queue.Count > 0)
		{
			int index = queue[0];
			queue.RemoveAt(0);
			int taskIndex = queueWithTaskIndex[0];
			queueWithTaskIndex.RemoveAt(0);

			DDebug.LogWarning("Index = " + index + " taskIndex = " + taskIndex);

			// number of seconds - how long to wait with a completed task screen
			float delayTime = 3f;

			GameObject go = null;
			GameObject taskToMoveOut = null;

			// 2 and 3 scenario
			if (index == 0)
			{
				go = missionCompleted;

				switch (taskIndex)
				{
					case 0:
						taskToMoveOut = taskPreview0;
						break;
					case 1:
						taskToMoveOut = taskPreview1;
						break;
					case 2:
						taskToMoveOut = taskPreview2;
						break;
				}

				if (taskToMoveOut != null)
				{
					// In/out positions keep the slot's own y, so the notice covers exactly the row
					// being removed.
					Vector3 taskInPosCompleted = new Vector3(0f, taskToMoveOut.transform.localPosition.y, 0f);
					Vector3 taskOutPosCompleted = new Vector3(512f, taskToMoveOut.transform.localPosition.y, 0f);

					// when complete of task set donest update them, so the checkmark and complete progress bar are visible
					taskToMoveOut.GetComponent<MissionPreviewController>().DontUpdate();
					var moveTaskOut = new MoveLocalTo(taskOutPosCompleted, 0.5f);
					var taskMoveOut = new EaseExponentialOut(moveTaskOut);
					var taskMissionInfoDisappear = new Call(delegate
					{
						taskToMoveOut.SetActive(false);
					});

					var waitMoveInMissionInfo = new DelayTime(0.5f);
					// The notice is placed off screen before it is activated, so it never shows
					// for a frame at its old position.
					go.transform.localPosition = taskOutPosCompleted;

					go.SetActive(true);
					var moveInfoIn = new MoveLocalTo(taskInPosCompleted, 0.5f);
					var infoMoveIn = new EaseExponentialOut(moveInfoIn);
					var waitIn = new DelayTime(delayTime);
					var moveInfoOut = new MoveLocalTo(taskOutPosCompleted, 0.5f);
					var infoMoveOut = new EaseExponentialOut(moveInfoOut);

					Sequence sequence = new Sequence(taskMoveOut, taskMissionInfoDisappear);
					Sequence sequenceT = new Sequence(waitMoveInMissionInfo, infoMoveIn, waitIn, infoMoveOut);

					sequence.Start(taskToMoveOut);
					sequenceT.Start(go);
					animating = true;

					// after entire animation for task done/mission done reset the position of next rank label
					Delayed.Call(4.5f, delegate
					{
						// rank notification
						bool showRankInfo = false;
						var tRank = UnityHelpers.MonoSingleton<TaskManager>.instance.ranks.GetRankName(TaskManager.GetCurrentRank());
						DDebug.LogWarning("new rank = " + tRank + " oldRank = " + currentRank);
						if (currentRank != tRank)
						{
							showRankInfo = true;
							currentRank = tRank;
							newRankInfo.SetActive(true);
							rankLabel.text = Localization.Get(currentRank);

							newRankInfo.transform.localPosition = taskOutPosCompleted;
						}

						if (showRankInfo)
						{
							// Reuses the move actions built for the mission panel, so the rank
							// panel slides to and from the same row as the finished task.
							var infoMoveOut2 = new EaseExponentialOut(moveInfoIn);
							var waitIn2 = new DelayTime(delayTime);
							var infoMoveOut3 = new EaseExponentialOut(moveInfoOut);

							var sequence3 = new Sequence(infoMoveOut2, waitIn2, infoMoveOut3);

							sequence3.Start(newRankInfo);
						}

						// Waits 4 s for the rank panel (0.5 s in, 3 s hold, 0.5 s out) before the
						// stack refills; with no rank change the refill starts at once.
						Delayed.Call(showRankInfo ? 4f : 0, delegate
						{
							// last phase of sweet task complete/mission complete and rank up (level up) animation
							// reset positions of tasks
							taskPreview0.SetActive(true);
							taskPreview1.SetActive(true);
							taskPreview2.SetActive(true);

							// refresh - reset after completion
							taskPreview0.GetComponent<MissionPreviewController>().OnEnable();
							taskPreview1.GetComponent<MissionPreviewController>().OnEnable();
							taskPreview2.GetComponent<MissionPreviewController>().OnEnable();

							taskPreview0.transform.localPosition = new Vector3(512, 0f, 0f);
							taskPreview1.transform.localPosition = new Vector3(512, -85, 0f);
							taskPreview2.transform.localPosition = new Vector3(512, -170, 0f);

							// ease in first task
							var easeIn0 = new MoveLocalTo(new Vector3(0f, 0f, 0f), 1f, false);
							// Only the top slot starts sliding at once; the middle one starts 0.5
							// s later and the bottom one 1 s later, so the stack drops in one row
							// at a time.
							var infoMoveOut4 = new EaseExponentialOut(easeIn0);
							infoMoveOut4.Start(taskPreview0);

							var easeIn1 = new MoveLocalTo(new Vector3(0f, -85f, 0f), 1f, false);
							var infoMoveOut5 = new EaseExponentialOut(easeIn1);

							Delayed.Call(0.5f, delegate
							{
								infoMoveOut5.Start(taskPreview1);
							}, gameObject);

							var lastEaseIn = new MoveLocalTo(new Vector3(0f, -170f, 0f), 1f, false);
							var lastEase = new EaseExponentialOut(lastEaseIn);

							var lastEaseCall = new Call(delegate
							{
								animating = false;
								Process3TaskQueue();
							});

							// The queue resumes only when the bottom slot has landed, the last of
							// the three slides, so the next notice never starts while the stack is
							// still moving.
							var lastTask = new Sequence(lastEase, lastEaseCall);

							Delayed.Call(1f, delegate
							{
								lastTask.Start(taskPreview2);
							}, gameObject);
						}, gameObject);
					}, gameObject);
				}
			}
			// 1 scenario
			else if (index > 0)
			{
				go = taskCompleted;

				List<GameObject> tasksToEaseOut = new List<GameObject>();

				switch (taskIndex)
				{
					case 0:
						taskToMoveOut = taskPreview0;
						if (taskPreview1.activeSelf)
						{
							tasksToEaseOut.Add(taskPreview1);
						}

						if (taskPreview2.activeSelf)
						{
							tasksToEaseOut.Add(taskPreview2);
						}
						break;
					case 1:
						taskToMoveOut = taskPreview1;
						if (taskPreview2.activeSelf)
						{
							tasksToEaseOut.Add(taskPreview2);
						}
						break;
					case 2:
						taskToMoveOut = taskPreview2;
						break;
				}

				if (taskToMoveOut != null)
				{
					Vector3 taskInPosCompleted = new Vector3(0f, taskToMoveOut.transform.localPosition.y, 0f);
					Vector3 taskOutPosCompleted = new Vector3(512f, taskToMoveOut.transform.localPosition.y, 0f);

					// when complete of task set donest update them, so the checkmark and complete progress bar are visible
					taskToMoveOut.GetComponent<MissionPreviewController>().DontUpdate();
					var moveTaskOut = new MoveLocalTo(taskOutPosCompleted, 0.5f);
					var taskMoveOut = new EaseExponentialOut(moveTaskOut);
					var taskMissionInfoDisappear = new Call(delegate
					{
						taskToMoveOut.SetActive(false);
					});

					var waitMoveInMissionInfo = new DelayTime(0.5f);

					go.transform.localPosition = taskOutPosCompleted;

					go.SetActive(true);
					var moveInfoIn = new MoveLocalTo(taskInPosCompleted, 0.5f);
					var infoMoveIn = new EaseExponentialOut(moveInfoIn);
					var waitIn = new DelayTime(delayTime);
					var moveInfoOut = new MoveLocalTo(taskOutPosCompleted, 0.5f);
					var infoMoveOut = new EaseExponentialOut(moveInfoOut);

					var taskMissionInfoDisappear2 = new Call(delegate
					{
						animating = false;
						Process3TaskQueue();
					});

					// no other tasks below to move up
					if (tasksToEaseOut.Count == 0)
					{
						Sequence sequence = new Sequence(taskMoveOut, taskMissionInfoDisappear);
						Sequence sequenceT = new Sequence(waitMoveInMissionInfo, infoMoveIn, waitIn, infoMoveOut, taskMissionInfoDisappear2);
						sequence.Start(taskToMoveOut);
						sequenceT.Start(go);
					}
					else
					{
						Sequence sequence = new Sequence(taskMoveOut, taskMissionInfoDisappear);
						Sequence sequenceT = new Sequence(waitMoveInMissionInfo, infoMoveIn, waitIn, infoMoveOut);

						if (tasksToEaseOut.Count >= 1)
						{
							// The first slot below starts moving up 85 px once the notice has gone
							// (0.5 + 0.5 + 3 + 0.5 = 4.5 s) and also clears animating and pulls
							// the next entry, so the queue goes on only after the stack has closed
							// the gap.
							var wait = new DelayTime(4.5f);
							var easeOut = new MoveLocalBy(new Vector3(0f, 85f, 0f), 1f);
							var easeOut2 = new EaseExponentialOut(easeOut);
							var start = new Sequence(wait, easeOut2, taskMissionInfoDisappear2);
							start.Start(tasksToEaseOut[0]);
						}

						if (tasksToEaseOut.Count == 2)
						{
							// The second slot below waits 0.5 s longer than the first, so the two
							// rise one after the other, each by one 85 px row.
							var wait = new DelayTime(5f);
							var easeOut = new MoveLocalBy(new Vector3(0f, 85f, 0f), 1f);
							var easeOut2 = new EaseExponentialOut(easeOut);
							var start = new Sequence(wait, easeOut2);
							start.Start(tasksToEaseOut[1]);
						}

						sequence.Start(taskToMoveOut);
						sequenceT.Start(go);
					}

					// Set here, after the sequences are started, so an entry whose taskIndex
					// matches no slot leaves animating false and the queue is not stuck.
					animating = true;
				}
			}
		}
	}

	private void ForceTaskRefresh()
	{
		// weird things are done when in missionPreview do not follow the pattern of executing functions
		if (preview3tasks)
		{
			return;
		}

		// A refresh is ignored while a notice is playing; that notice's finish call runs
		// ProcessQueue anyway.
		if (currentAction != null)
		{
			return;
		}

		if (hidePreviewAction == null)
		{
			ProcessQueue();
		}
		else
		{
			// Cleared here, with currentAction held until the panel is back, so ProcessQueue cannot
			// start a second hide or a notice while the panel slides out, reloads its content and
			// slides back in.
			hidePreviewAction = null;

			var go = taskPreview;

			Vector3 outPos = new Vector3(512, 0f, 0f);
			Vector3 inPos = Vector3.zero;
			go.SetActive(true);
			var moveIn = new MoveLocalTo(inPos, 0.5f);
			var easeIn = new EaseExponentialOut(moveIn);
			var finish = new Call(
				delegate
				{
					var hideMoveOut = new MoveLocalTo(outPos, 0.5f);
					var hideEaseOut = new EaseExponentialOut(hideMoveOut);
					var hideFinish = new Call(
						delegate
						{
							go.SetActive(false);
							ProcessQueue();
						}
					);

					var sequence = new Sequence(hideEaseOut, hideFinish);
					// The new hide is stored only after the panel is back in view, which keeps the
					// same pending-hide state ProcessQueue expects.
					hidePreviewAction = sequence;
					currentAction = null;
					ProcessQueue();
				}
			);

			var moveOut = new MoveLocalTo(outPos, 0.5f);
			var easeOut = new EaseExponentialOut(moveOut);

			var reset = new Call(
				delegate
				{
					go.GetComponent<MissionPreviewController>().OnEnable();
				}
			);

			var rEaseIn = new Sequence(easeOut, reset, easeIn, finish);

			currentAction = rEaseIn;
			rEaseIn.Start(go);
		}
	}
}
