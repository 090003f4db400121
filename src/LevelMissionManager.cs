/*
 * Tracks a level's mission collection and which mission is active. Init stores the collection and
 * swaps in a copy made by Instantiate, so task state changes go to that copy. InitCurrentMission
 * looks a mission up by name and calls OnEnter on each of its tasks. ExitCurrentMission and Reinit
 * call OnExit on those tasks and clear the current mission. The counting and lookup methods read
 * the same collection through its array and its dict, and return 0 or null when the collection is
 * missing.
 */
using UnityEngine;

public class LevelMissionManager
{
    public Missions missions;
    /// <summary>
    /// Set from the entered mission's position in missions.array. It is -1 until a mission is
    /// entered, and IndexOf also gives -1 when the mission is not in the array.
    /// </summary>
    private int currentMissionIndex = -1;

	public LevelMissionManager ()
	{
        CurrentMission = null;
	}

    public Mission CurrentMission
    {
        get;
        private set;
    }

    public void Init(Missions tempMission)
    {
        missions = tempMission;
        resetMission();
    }

    public void ExitCurrentMission()
    {
        OnExitCurrentMission();
    }

    /// <summary>
    /// Counts done tasks across all missions, skipping null missions and null tasks. For example,
    /// two missions with 1 of 3 and 2 of 2 tasks done give 3. Logs and returns 0 when the
    /// collection or its array is missing.
    /// </summary>
    public int AmountOfPassedTasks()
    {
        if (missions == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("LevelTaskManager missions is null!");
            return 0;
        }

        if (missions.array == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("LevelTaskManager missions array is null!");
            return 0;
        }

        int value = 0;
        foreach (var mission in missions.array)
        {
            if (mission)
            {
                foreach (var task in mission.tasks)
                {
                    if (task)
                    {
                        if (task.IsDone())
                        {
                            value ++;
                        }
                    }
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Same count, limited to the mission found by name in missions.dict. An unknown name returns 0
    /// without logging.
    /// </summary>
    public int AmountOfPassedTasksInMission(string missionName)
    {
        if (missions == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("LevelTaskManager missions is null!");
            return 0;
        }

        if (missions.array == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("LevelTaskManager missions array is null!");
            return 0;
        }

        if (missions.dict.ContainsKey(missionName)) 
        {
            Mission m = missions.dict[missionName];
            int value = 0;
            if (m)
            {
                foreach (var task in m.tasks)
                {
                    if (task)
                    {
                        if (task.IsDone())
                        {
                            value++;
                        }
                    }
                }
            }
            return value;
        }
        return 0;
    }


    public Mission getMission(string missionName)
    {
        if (missions == null)
        {
            return null;
        }

        if (missions.dict.ContainsKey(missionName))
        {
            return missions.dict[missionName];
        }
        return null;
    }

    public void TaskIsDone(Task task)
    {
        task.OnExit();
    }


    /// <summary>
    /// This method does not call OnExit on the tasks of a mission that was already current, so exit
    /// that mission first if one is active.
    /// </summary>
    public void InitCurrentMission(string missionName)
    {
        if (missions == null)
        {
            return;
        }
        CurrentMission = missions.dict[missionName];
        currentMissionIndex = System.Array.IndexOf(missions.array, CurrentMission);

        OnEnterCurrentMission();
    }

    #region Private methods

    private void OnEnterCurrentMission()
    {
        if (CurrentMission != null)
        {
            foreach (var task in CurrentMission.tasks)
            {
                if (task) task.OnEnter();
            }
        }
    }

    private void OnExitCurrentMission()
    {
        if (CurrentMission != null)
        {
            foreach (var task in CurrentMission.tasks)
            {
                if (task) task.OnExit();
            }
            // Cleared only after every task has had OnExit, so a second exit call finds null and
            // does nothing.
            CurrentMission = null;
        }
    }

    private void ResetAllTasks()
    {
        if (missions == null)
        {
            return;
        }

        foreach (var mission in missions.array)
        {
            mission.ResetAllTasks();
        }
    }

    #endregion

    public void Reinit()
    {
        // Exits before re-cloning so the old mission's tasks get OnExit while CurrentMission still
        // points at them.
        OnExitCurrentMission();

        resetMission();
    }

    public void resetMission()
    {
        if (missions == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("taskCollections is null! Assign a collection");
            return;
        }

        // Clones whatever missions refers to now, which on Reinit is the earlier copy. InitClone
        // then prepares the new copy.
        missions = GameObject.Instantiate(missions) as Missions;

        missions.InitClone();
    }
}
