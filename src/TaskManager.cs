/*
 * Drives mission progression. Init clones the assigned mission collection and resumes the mission
 * saved in ObscuredPrefs. When a task finishes it calls TaskIsDone; once no task of the current
 * mission still reports New, that method grants rewards or raises the score multiplier and calls
 * NextMission. NextMission exits the old tasks, advances the index (wrapping to repeatMissionFrom
 * and counting a loop after the last mission), saves the new name and enters the new tasks. Static
 * helpers turn the index and loop count into a passed-mission total for rank lookup and the rank
 * UI, so they need Init to have set CurrentMission.
 */
using System;
using System.Text;
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class TaskManager : MonoSingleton<TaskManager>
{
    public int currentRank;
    public Mission CurrentMission { get; private set; }

    /// <summary>
    /// Position of CurrentMission in missions.array; -1 before any mission is chosen, so the first
    /// NextMission call lands on index 0.
    /// </summary>
    private int currentMissionIndex = -1;
    public AudioClip missionDoneSound;
    public Missions missions;
    /// <summary>
    /// First index that repeated loops return to. With 40 missions and 30 here, every loop after
    /// the first cycles through indices 30 to 39.
    /// </summary>
    public int repeatMissionFrom = 30;
    public RanksDefinition ranks;
    /// <summary>
    /// Granted each time a mission at or past repeatMissionFrom is finished.
    /// </summary>
    public Reward[] rewards;
    public AudioClip taskDoneSound;
    public Missions levelMissions;
    
    /// <summary>
    /// Level missions are kept apart from the main chain and are set up from levelMissions in Init.
    /// </summary>
    private LevelMissionManager _levelMissionManager = new LevelMissionManager();

    public LevelMissionManager getLevelMissionMgr()
    {
        return _levelMissionManager;
    }

    public TaskManager()
    {
        CurrentMission = null;
    }

    /// <summary>
    /// Logs and stops when no collection is assigned, leaving CurrentMission null.
    /// </summary>
    public override void Init()
    {
        if (missions == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("taskCollections is null! Assign a collection");
            return;
        }

        // Later steps use the copy made by Instantiate, so tasks changed at runtime belong to the
        // copy rather than to the assigned asset.
        missions = Instantiate(missions) as Missions;
        missions.InitClone();

        // Falls back to 0 when fewer than two missions would repeat: with 31 missions and
        // repeatMissionFrom 30, 31 >= 31, so whole loops restart at index 0.
        if (repeatMissionFrom + 1 >= missions.array.Length)
        {
            repeatMissionFrom = 0;
        }

        // Runs after the clamp above, since a wrap inside NextMission reads repeatMissionFrom.
        InitCurrentMission();
        _levelMissionManager.Init(levelMissions);
        // Keeps the manager and its mission state across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Exiting lets tasks such as TaskWithAmount save persistent counts and drop their event
    /// handlers.
    /// </summary>
    private void OnDestroy()
    {
        OnExitCurrentMission();
    }

    /// <summary>
    /// Counts missions finished across all loops. Before the first wrap this is the current index.
    /// After the wrap it is the non-repeating prefix, plus one repeat section per loop, plus
    /// progress in the current section. With 40 missions, repeatMissionFrom 30, Loop 2 and
    /// missionIndex 33, the total is 30 + 2 * 10 + 3 = 53. Returns 0 after logging when any needed
    /// object is missing.
    /// </summary>
    public static int AmountOfPassedMissions()
    {
        if (TaskManager.instance == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager.instance is null!");
            return 0;
        }

        int _from = TaskManager.instance.repeatMissionFrom;

        if (TaskManager.instance.missions == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager.instance.missions is null!");
            return 0;
        }

        if (TaskManager.instance.missions.array == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager.instance.missions.array is null!");
            return 0;
        }

        int total = TaskManager.instance.missions.array.Length;
        int loops = DataBase.Loop;
        Mission mission = TaskManager.instance.CurrentMission;

        if (mission == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Something went wrong - no current mission");
            return 0;
        }

        int passedMissions = 0;

        if (loops == 0)
        {
            passedMissions = mission.missionIndex;
        }
        else
        {
            passedMissions = _from + (loops * (total - _from)) + (mission.missionIndex - _from);
        }

        return passedMissions;
    }

    /// <summary>
    /// Exits the finished task first, then sends the task and mission to listeners, and only then
    /// decides whether the whole mission is complete.
    /// </summary>
    public void TaskIsDone(Task task)
    {
        task.OnExit();

        Evt<Task, Mission>.Dispatch("TaskDoneEvent", task, CurrentMission);

        if (CurrentMission != null)
        {
            bool isMissionFinised = true;
            // A mission counts as finished when no non-null task still reports New; null entries
            // are skipped.
            foreach (Task l_task in CurrentMission.tasks)
            { // check if mission is done
                if (l_task && l_task.ProgressStatus() == Task.ConfirmStatus.New)
                {
                    isMissionFinised = false;
                    break;
                }
            }

            if (isMissionFinised) // 	goto next mission
            {
                DDebug.Log("Mission " + CurrentMission.name + " is done.");
                audio.PlayOneShot(missionDoneSound);
                bool coinBoosterActive = ScoreManager.Instance.CoinBoosterPurchased;
                CoinBooster booster = ScoreManager.Instance.coinBoosterItem;
                
                // Missions from repeatMissionFrom onward pay rewards; earlier ones only raise the
                // persistent score multiplier. With the booster bought, coin rewards are scaled
                // and truncated to int, so 100 coins at multiplier 1.5 gives 150.
                if (currentMissionIndex >= repeatMissionFrom)
                {
                    if (rewards != null && rewards.Length > 0)
                        foreach (Reward r in rewards) // 	give reward
                            if (coinBoosterActive && r.item is CoinItem)
                            {
                                PersistentDataAccessors.AddItemFree(r.item, (int)(r.amount * booster.multiplier));
                            }
                            else
                            {
                                PersistentDataAccessors.AddItemFree(r.item, r.amount);
                            }
                }
                else
                { // old tasks
                    ScoreManager.Instance.PersistenScoreMultiplier++;
                }
                // Advancing here exits the finished mission's tasks and enters the next mission's
                // tasks.
                NextMission();
            }
            else
            {
                // Only the task sound plays while other tasks of the mission are still New.
                audio.PlayOneShot(taskDoneSound);
            }
        }
    }

    /// <summary>
    /// Exits whatever mission is current so its tasks unregister before the saved name picks a new
    /// one.
    /// </summary>
    private void InitCurrentMission()
    {
        OnExitCurrentMission();
        var name = DataBase.CurrentMission();

        // No saved mission, or one no longer in the set, means a fresh start: index -1 steps to 0.
        if (string.IsNullOrEmpty(name) || !missions.dict.ContainsKey(name))
        {
            NextMission();
        }
        else
        {
            // The saved name is known to be in the dict here.
            CurrentMission = missions.dict[name];
            // Restores the index so later NextMission calls continue from the saved mission.
            currentMissionIndex = System.Array.IndexOf(missions.array, CurrentMission);
            OnEnterCurrentMission();
        }
    }

    /// <summary>
    /// The old tasks exit before the index changes, and the new mission is stored before its tasks
    /// enter. With 40 missions and repeatMissionFrom 30, leaving index 39 gives 40, so Loop rises
    /// by one, the index returns to 30 and every mission's tasks reset.
    /// </summary>
    private void NextMission()
    {
        OnExitCurrentMission();
        currentMissionIndex++;

        if (currentMissionIndex >= missions.array.Length)
        {
            DataBase.Loop++;
            currentMissionIndex = repeatMissionFrom;
            ResetAllTasks();
        }
        
        SetCurrentLocation();
        OnEnterCurrentMission();
    }

    private void OnEnterCurrentMission()
    {
        if (CurrentMission != null)
        {
            foreach (Task item in CurrentMission.tasks)
            {
                if (item) item.OnEnter();
            }
        }
    }

    private void OnExitCurrentMission()
    {
        if (CurrentMission != null)
        {
            foreach (Task item in CurrentMission.tasks)
            {
                if (item) item.OnExit();
            }
        }
    }

    /// <summary>
    /// Clamps the index to the last mission, picks the mission it points to and saves its name so a
    /// restart resumes there.
    /// </summary>
    private void SetCurrentLocation()
    {
        if (currentMissionIndex >= missions.array.Length)
        {
            currentMissionIndex = missions.array.Length - 1;
        }

        CurrentMission = currentMissionIndex == -1 ? null : missions.array[currentMissionIndex];
        DataBase.SetCurrentMission(CurrentMission.name);
    }

    private void ResetAllTasks()
    {
        foreach (Mission item in missions.array)
        {
            item.ResetAllTasks();
        }
    }

    

    #region Cheats
    /// <summary>
    /// Exits the current tasks, then reruns Init, which clones the collection again and reselects
    /// the saved mission.
    /// </summary>
    public void Reinit()
    {
        OnExitCurrentMission();
        Init();
    }

    #endregion Cheats
    /// <summary>
    /// One reward entry: the gear item and the count to add for it.
    /// </summary>
    [Serializable]
    public class Reward
    {
        public int amount;
        public GearItem item;
    }

    /// <summary>
    /// Maps the passed-mission total to a rank through ranks; returns 0 after logging when the
    /// instance or ranks is missing.
    /// </summary>
    public static int GetCurrentRank()
    {
        if (TaskManager.instance == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager|GetCurrentRank instance is null");
            return 0;
        }

        if (TaskManager.instance.ranks == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager|GetCurrentRank instance.ranks is null");
            return 0;
        }

        return TaskManager.instance.ranks.GetRank(AmountOfPassedMissions());
    }

    /// <summary>
    /// Same lookup as GetCurrentRank but returns the full rank entry, or null after logging.
    /// </summary>
    public static RanksDefinition.Rank GetCurrentRankInfo()
    {
        if (TaskManager.instance == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager|GetCurrentRank instance is null");
            return null;
        }

        if (TaskManager.instance.ranks == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("TaskManager|GetCurrentRank instance.ranks is null");
            return null;
        }

        return TaskManager.instance.ranks.GetRankInfo(AmountOfPassedMissions());
    }

	/// <summary>
	/// Looks a rank up by its ID instead of by mission progress.
	/// </summary>
	public static RanksDefinition.Rank GetRankInfoByRankID ( int rankID )
	{
		if ( TaskManager.instance == null )
		{
			TestFlightUnity.PassCheckpointWithLogError("TaskManager|GetCurrentRank instance is null");
			return null;
		}

		if ( TaskManager.instance.ranks == null )
		{
			TestFlightUnity.PassCheckpointWithLogError("TaskManager|GetCurrentRank instance.ranks is null");
			return null;
		}

		return TaskManager.instance.ranks.GetRankInfoByID ( rankID );
		}

    /// <summary>
    /// Reads instance.ranks directly and maps the passed-mission total to a rank number.
    /// </summary>
    public static int GetMulitaryRank()
    {
        var currentRanckBeforeUpdate = TaskManager.instance.ranks;

        int passedMissions = AmountOfPassedMissions();

        int currentRank = currentRanckBeforeUpdate.GetRank(passedMissions);
        
        return currentRank;
    }

    /// <summary>
    /// Computes the passed total and rank once and hands both on, so the icon, name and progress
    /// text all use the same values.
    /// </summary>
    public static void RefreshMilitaryRank(GameObject militaryRankPlace, UIText militaryRankName = null, UIText rankInfo = null)
    {
        var currentRanckBeforeUpdate = TaskManager.instance.ranks;

        int passedMissions = AmountOfPassedMissions();

        int currentRank = currentRanckBeforeUpdate.GetRank(passedMissions);

        TaskManager.RefreshMilitaryRankNormal(militaryRankPlace, militaryRankName, rankInfo,passedMissions,currentRank);
    }

    /// <summary>
    /// Rebuilds the rank display under militaryRankPlace; does nothing when the place or ranks is
    /// null.
    /// </summary>
    public static void RefreshMilitaryRankNormal(GameObject militaryRankPlace, UIText militaryRankName = null, UIText rankInfo = null, int  passedMissions = 0, int currentRank = 0)
    {
        var currentRanck = TaskManager.instance.ranks;

        if (militaryRankPlace != null && currentRanck != null)
        {
            // Saved rank, read before the icon is rebuilt, tells whether the player has just
            // ranked up.
            int oldRank = PersistentDataAccessors.UserMilitaryRank;

            // Clears earlier icons so only the new one stays under the place.
            foreach (Transform childs in militaryRankPlace.transform)
            {
                GameObject.Destroy(childs.gameObject);
            }



            GameObject rankPrefab = currentRanck.GetRankIconPrefab(currentRank);



            if (rankPrefab != null)
            {

                // The copy is parented at zero local position and keeps the prefab's own scale and
                // rotation.
                GameObject newRankIcon = Instantiate(rankPrefab) as GameObject;
                newRankIcon.transform.parent = militaryRankPlace.transform;
                newRankIcon.transform.localPosition = Vector3.zero;
                newRankIcon.transform.localScale = rankPrefab.transform.localScale;
                newRankIcon.transform.localRotation = rankPrefab.transform.localRotation;

                var widget = newRankIcon.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.depth = 30;
                    widget.MakePixelPerfect();
                }

                // Only a rank above the saved one gets the shake, aimed at the MainMenu object
                // when it is found, and the impact effect.
                if (currentRank > oldRank)
                {
                    var mainMenu = GameObject.Find("MainMenu");
                    if (mainMenu != null)
                    {
                        var shake = newRankIcon.SafeComponent<Shake>();
                        shake.shakeTarget = mainMenu.transform;
                    }

                   newRankIcon.AddComponent<UISpriteImpact>();
                }
            }

            if (militaryRankName != null)
            {
                militaryRankName.text = Localization.Get(currentRanck.GetRankName(currentRank));
            }

            if (rankInfo != null)
            {
                // Missions still needed for the next rank; at zero or below, the info line hides.
                int ost = currentRanck.GetRemainingValue(passedMissions);

                if (ost > 0)
                {
                    rankInfo.gameObject.SetActive(true);
                    switch (Localization.language)
                    {
                        case "English":
                            // English adds an s unless exactly one mission remains, so 3 gives the
                            // plural. Languages other than English and Chinese keep the earlier
                            // text while the line stays visible.
                            rankInfo.text = string.Format(Localization.Get("COMPLETE NEXT MISSION"), ost) + (ost == 1 ? String.Empty : "s");
                            break;
                        case "Chinese":
                            rankInfo.text = string.Format(Localization.Get("COMPLETE NEXT MISSION"), ost);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    rankInfo.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Stores the loop count and the current mission name in ObscuredPrefs, saving on each write so
    /// progress survives a restart.
    /// </summary>
    public static class DataBase
    {
        /// <summary>
        /// Reads 0 when no loop has been stored yet.
        /// </summary>
        public static int Loop
        {
            get { return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("missions_loop", 0); }
            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("missions_loop", value);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            }
        }

        public static string CurrentMission()
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("currentMission", string.Empty);
        }
        public static void SetCurrentMission(string name)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("currentMission", name);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
        }
    }
}
