/*
 * Shows the current level mission's task slots, the done count and progress, and the military
 * rank. UpdateScreen runs once from Start after setting started, and again on each OnEnable. The
 * slot and progress work happens only after Start, and only in endless locations or when no
 * PlayerManager exists. On first use, the slot template is placed under the first name-sorted
 * child of slots and clones go under the rest. These are cached in allSlots, and one slot is then
 * filled per mission task.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelMissionScreen : MonoBehaviour
{
	public UISlider progressBar;
	public UIText progressLabel;
	public Transform slots;
	public GameObject slot;
	
	bool started = false;
	
	GameObject[] allSlots;
	#region AD
	public GameObject militaryRankPlace;
	public UIText militeryRankName;
	public void UpdateScreen()
	{
		if (TaskManager.instance.getLevelMissionMgr()!=null)
		{
			// The non-short-circuit & evaluates both operands. The slot work still runs only once
			// started is true.
			if(started & (!PlayerManager.exists || PlayerManager.instance.locationInfo.endless)) {
				Mission mission = TaskManager.instance.getLevelMissionMgr().CurrentMission;
				if (mission != null)
				{
					int index = -1;
					if (allSlots == null)
					{
						// Three entries are allocated. The loop below fills one entry per child of
						// slots, in name order.
						allSlots = (slot == null || slots == null) ? null : new GameObject[3];
						if (allSlots != null)
						{
							List<Transform> children = new List<Transform>(slots.childCount);
							foreach (Transform child in slots)
								children.Add(child);
							// Sorting by name fixes the order, so task i always lands under the
							// same child.
							children.Sort(new Comparison<Transform>(UIGrid.SortByName));
							
							foreach (Transform child in children)
							{
								++index;
								if (index == 0)
								{
									// The first child reuses the template object itself rather
									// than a clone.
									slot.transform.parent = child;
									slot.transform.localPosition = Vector3.zero;
									slot.transform.localScale = Vector3.one;
									allSlots[0] = slot;
								} else
								{
									GameObject newSlot = (GameObject)GameObject.Instantiate(slot);
									newSlot.transform.parent = child;
									newSlot.transform.localPosition = Vector3.zero;
									newSlot.transform.localScale = Vector3.one;
									allSlots[index] = newSlot;
								}
							}
						}
					}
					
					int doneCount = 0;
					index = 0;
					foreach (var task in mission.tasks)
					{
						// Null tasks still advance the index, so later tasks keep their slot
						// positions.
						if (!task) { ++index; continue; }
						bool isDone = task.IsDone();
						doneCount += isDone ? 1 : 0;
						allSlots[index].GetComponent<MissionScreenLevelTaskSlot>().UpdateSlot(task,index);
						allSlots[index].GetComponent<MissionScreenLevelTaskSlot>().gameObject.SetActive(true);
						++index;
					}

					if (progressBar != null)
					{
						// For example, 2 of 3 tasks done gives a value of 0.667 and a label of
						// "2/3" followed by the localized "done".
						progressBar.value = doneCount / (float)mission.tasks.Length;
					}
					if (progressLabel != null)
					{
						progressLabel.text = doneCount.ToString() + "/" + mission.tasks.Length.ToString() + " " + Localization.Get("done");
					}
				}
			}
		}

		updateChallengeMissions();
		NGUIHelpers.RefreshPanelForGameObject(gameObject);
	}
	public void updateChallengeMissions()
	{
		if(started & (!PlayerManager.exists || PlayerManager.instance.locationInfo.endless)) {
			int repeatFrom = TaskManager.instance.repeatMissionFrom;
			int levelCount = TaskManager.instance.missions.array.Length;
			int loop = TaskManager.DataBase.Loop;
			Mission curMission = TaskManager.instance.CurrentMission;
			int skipCost = 0;
			Mission lastMission = TaskManager.instance.missions.array[levelCount - 1];
			foreach (var task in lastMission.tasks)
			{
				// skipCost ends as the largest skipCost among the non-null tasks of the final
				// mission.
				if (task) skipCost = Mathf.Max(skipCost, task.skipCost);
			}
			
			int levelIndex = 0;
			if (curMission == null)
			{
				levelIndex = 0;
			}
			else if (loop == 0)
			{
				levelIndex = curMission.missionIndex;
			}else{
				// Levels past repeatFrom repeat in loops. With repeatFrom 5, 10 missions, loop 2
				// and missionIndex 7, this gives 5 + 2×5 + 2 = 17.
				levelIndex = repeatFrom + loop * (levelCount - repeatFrom) + (curMission.missionIndex - repeatFrom);
			}
			
			
			if (curMission != null)
			{
				int slotIndex = -1;
				int doneCount = 0;
				slotIndex = 0;
				foreach (var task in curMission.tasks)
				{
				    bool isDone = task && task.IsDone();
					doneCount += isDone ? 1 : 0;
					++slotIndex;
				}
				
			}
			if (militaryRankPlace != null)
			{
				TaskManager.RefreshMilitaryRank(militaryRankPlace,militeryRankName);
			}
		}
	}
	#endregion
	
	void Start()
	{
		if (!started)
		{
			started = true;
			
			UpdateScreen();
		}
	}
	
	void OnEnable()
	{
		UpdateScreen ();
		
		int level = Global.Instance.levelManager.getCurrentLevel();
		
		if (!!progressBar)
		{
			// The progress bar and label are shown only when the current level is above 0.
			progressBar.gameObject.SetActive(level > 0);
		}
		if (!!progressLabel)
		{
			progressLabel.gameObject.SetActive(level > 0);
		}
		UIKeyboardCtrlManager.selectDefaultButton();
	}
	void OnDisable()
	{
		UIKeyboardCtrlManager.hideUIPointer();
	}
}
