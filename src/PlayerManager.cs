/*
 * Runs one level session of a rail-shooter. It moves the player camera point by point along
 * ordered level paths, starts the enemy wave tied to each point, and stops at checkpoints. It also
 * handles pause, death and revive, bullet time, walking sounds, kill-streak scoring and the
 * end-of-stage result panels. Start gathers the level nodes under the "Levels" object, sorts them,
 * drops those before the chosen start, and builds the parallel _paths and _waves lists. After
 * that, Update either picks the next point or advances the current one through its wave states.
 * Pause is reference counted, so every Pause must be matched by one Resume.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ExtensionMethods;
using UnityEngine;
using UnityHelpers;

/// <summary>
/// Singleton MonoBehaviour reached through the MonoSingleton instance. Init runs before Start here
/// because Start reads locationInfo, which Init assigns.
/// </summary>
public class PlayerManager : UnityHelpers.MonoSingleton<PlayerManager>
{
    /// <summary>
    /// Upper limit, in degrees per second, on camera turning between two points. When a move would
    /// turn faster than this, NextPlayerPoint stretches the move duration instead. Example: a 120°
    /// turn over a 1 s move gives 120 &gt; 60, so the move becomes 2 s long and the point's
    /// velocity is halved.
    /// </summary>
    public float ANGLE_SPEED_CUT = 60.0f;

    /// <summary>
    /// Name of the scene object found with GameObject.Find. Its children are the level nodes, and
    /// it carries the LocationInfo component.
    /// </summary>
    public static readonly string _levels = "Levels";
    private static GameObjectComparer _levelComparer;
    /// <summary>
    /// Kept index-aligned with levels and _waves, so entry i of each list comes from the same level
    /// GameObject. PopPreviusLevel removes the same index from all three lists to keep them
    /// aligned.
    /// </summary>
    public System.Collections.Generic.List<PlayerPath> _paths;
    private System.Collections.Generic.List<PathContainer> _waves;
    /// <summary>
    /// Waves started by name through SpawnWaveEvent rather than by a player point. Update drops
    /// them once done, and ProcessCurrentPlayerPoint will not finish the current point while any of
    /// them remain.
    /// </summary>
    private List<EnemyWave> additionalWaves;
    AmbientSoundManager ambientSoundManager;
    public AudioSource audioSource;
    public BalanceGlobal balance;
    /// <summary>
    /// Checkpoint the session started from. RestartCurrentLevel writes it back to the preferences
    /// so the reloaded scene starts at the same place.
    /// </summary>
    private int baseCheckpointNumber;
    /// <summary>
    /// Number of level nodes dropped in front of _paths, so basePathNumber + currentPathNumber is
    /// the level's index in the scene. Start sets it, and PopPreviusLevel raises it each time a
    /// loaded level is removed.
    /// </summary>
    private int basePathNumber;
    CameraController cameraController;
    public GameObject CameraControllerOwner;
    public Vector3 CameraControllerCenterOffset = new Vector3(0, 1, 0);
    /// <summary>
    /// Set while a checkpoint's delayed unlock is pending, so repeated calls to CheckpointComplete
    /// within that 0.5 s do not report the checkpoint twice.
    /// </summary>
    bool checkpointCompleteScheduled;
    Checkpoint currentCheckpoint;
    /// <summary>
    /// Starts at -1 so the first GetNextPath increments it to 0, the first entry of _paths.
    /// </summary>
    private int currentPathNumber = -1;
    /// <summary>
    /// Index of currentPlayerPoint inside currentPath. Start may set it to the chosen starting
    /// point for the initial camera placement, but GetNextPath resets it before points are walked.
    /// </summary>
    private int currentPointNumber = -1;
    public PlayerPoint currentlyClickedPlayerPoint;
    public PlayerPath currentPath;
    PlayerPoint currentPlayerPoint;
    /// <summary>
    /// Index into ReviveCost. InternalRevivePlayer advances it and holds it at the last entry, so
    /// once the list runs out every later revive uses the final cost.
    /// </summary>
    public int currentReviveIndex = 0;
    public List<GameObject> gyroSpecificObjects = new List<GameObject>();
    FPSCounter fpsCounter;
    List<GameObject> levels;
    GameObject levelsNode;
    public GameObject loadingObj;
    public UIText moduleLabel;
    public UIText nextModuleLabel;
    /// <summary>
    /// Seconds since the current point's wave finished. The next point is taken once it reaches 1.
    /// </summary>
    float nextPlayerPointTimer;
    /// <summary>
    /// Time scale saved by the first Pause and put back by the last Resume, so an active
    /// bullet-time scale survives a pause.
    /// </summary>
    private float originalTimeScale = 1;
    /// <summary>
    /// Pause depth. Only the change from 0 to 1, and back from 1 to 0, actually pauses or resumes
    /// the game.
    /// </summary>
    int pause;
    public PlayerHealth playerHealth;
    bool playerIsDead = false;
    public PlayerSoundSet playerSoundSet;
    /// <summary>
    /// True when no level nodes were dropped before the start. It is passed to
    /// ScoreManager.LocationComplete.
    /// </summary>
    bool playerStartLocationFromBegin;
    PlayerWeapon playerWeapon;
    /// <summary>
    /// Wave of the point most recently left. Later points can keep fighting it, wait for it, or
    /// clear it.
    /// </summary>
    EnemyWave previousWave;
    public UIText prevModuleLabel;
    public UIText prevPrevModuleLabel;
    QuickReviveProgress reviveProgress;
    /// <summary>
    /// Cost per revive, indexed by currentReviveIndex. NeededEaglesForRevive and
    /// InternalRevivePlayer index it directly, so the list must hold at least one entry before a
    /// revive is priced.
    /// </summary>
    public List<int> ReviveCost = new List<int>();
    public bool ReviveCostHardCurrency = true;

    /// <summary>
    /// Bullet-time item currently applied, or null when none is active.
    /// </summary>
    private BulletTimeItem slowMotion;
    /// <summary>
    /// Bullet-time progress in seconds. It is compared against slowMotion.Duration.
    /// </summary>
    private float slowMotionTimer;
    /// <summary>
    /// Set by GetNextPath when the new path has a flagged starting point. The next NextPlayerPoint
    /// consumes it to choose between jumping to the point and travelling to it.
    /// </summary>
    bool starting;
    public List<GameObject> swipeSpecificObjects = new List<GameObject>();
    /// <summary>
    /// Toggled by the EnableWaitForDrops and DisableWaitForDrops events, and passed to IsWaveDone
    /// when deciding whether the current wave is finished.
    /// </summary>
    bool waitForDrops;
    /// <summary>
    /// True once the current wave is finished, while the one-second delay before the next point is
    /// running.
    /// </summary>
    bool waitingForNextWave;
    /// <summary>
    /// True when the camera has reached a point marked waitForPreviousWave but the previous wave is
    /// still alive. The current wave starts only once that wave is done.
    /// </summary>
    bool waitingForPreviousWave;
    /// <summary>
    /// Set by setLevelComplete so Update stops walking points while the stage exits.
    /// </summary>
    bool isWaitForExit = false;

    /// <summary>
    /// Kill testers fed by onKillEnemy and stepped by updateTesters. Start initialises them.
    /// </summary>
    public PerfectTest perfectTester = new PerfectTest();
    public KillInTimeTester chainKillTester = new KillInTimeTester();
    public MultiKillTester multiKillTester = new MultiKillTester();

    public PanelBattleResult panelBattleResult;
    public PanelInstructLogic instructLogic;
    public UIBattlePopLogic popLogic;

    /// <summary>
    /// Queue of modules for endless play. Entry 0 is the current module, and PopPreviusLevel
    /// removes the head as each new path begins.
    /// </summary>
    private readonly System.Collections.Generic.List<ModuleInfo> moduleInfos = new System.Collections.Generic.List<ModuleInfo>();
    /// <summary>
    /// Level groups pushed before Start built the levels list. PushScheduledLevels appends them
    /// once the list exists.
    /// </summary>
    private readonly System.Collections.Generic.List<GameObject> scheduledNewLevels = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// Military rank at Start. The result panel compares it with the rank at the end of the stage.
    /// </summary>
    private int _oldMilitaryRank = 0;

    /// <summary>
    /// Gives the two auto-properties their starting values when Unity creates the component.
    /// </summary>
    public PlayerManager()
    {
        boostsArePaused = false;
        SlowMotionTmpDisabled = false;
    }

    public bool PlayerInited { get; private set; }
    public LocationInfo locationInfo { get; private set; }

    /// <summary>
    /// Lazily created comparer shared by every instance. Start and PushNewLevels sort level nodes
    /// with it.
    /// </summary>
    public static GameObjectComparer levelComparer
    {
        get
        {
            if (_levelComparer == null)
            {
                _levelComparer = new GameObjectComparer();
            }
            return _levelComparer;
        }
    }

    public bool SlowMotionTmpDisabled { get; private set; }
    /// <summary>
    /// True while a bullet-time item is applied, including while it is held off by PauseSlowMotion.
    /// </summary>
    public bool slowMotionIsApplied { get { return slowMotion != null; } }

    /// <summary>
    /// Reads the balance table and falls back to 0 when no balance asset is set.
    /// </summary>
    public float SpawnTimeModifier
    {
        get
        {
            return balance == null ? 0.0f : balance.Get("spawnTimeModifier", 0.0f);
        }
    }

    /// <summary>
    /// Speed factor for normal point-to-point moves. It is 1 when no balance asset is set.
    /// </summary>
    public float MajorSpeedMultiplier
    {
        get { return balance == null ? 1 : balance.Get("majorSpeedMultiplier", 1.0f); }
    }

    /// <summary>
    /// Returns the module's bonus speed factor only while a bonus module still has live waves or
    /// drops. Once AllWavesDoneInCurrentLevel reports true, or for non-bonus or absent modules, it
    /// returns 1.
    /// </summary>
    public float BonusSpeedMultiplier
    {
        get
        {
            ModuleInfo curModule = CurrentModule();
            if (curModule == null)
                return 1f;

            if (curModule.bonus)
            {
                if (AllWavesDoneInCurrentLevel())
                    return 1.0f;
                return curModule.bonusSpeedMultiplier;
            }
            return 1.0f;
        }
    }

    /// <summary>
    /// Uses the current module's flag when there is one, otherwise the location's own bonus flag.
    /// </summary>
    public bool bonusModule
    {
        get
        {
            ModuleInfo curModule = CurrentModule();
            bool isBonus = (curModule != null) ? curModule.bonus : locationInfo.bonus;
            return isBonus;
        }
    }

    public bool boostsArePaused { get; set; }

    public bool paused { get { return pause > 0; } }

    /// <summary>
    /// True while the player is alive and either another loaded path remains or the location names
    /// a next location by index and scene.
    /// </summary>
    public bool NextCheckpointlIsAvailable
    {
        get
        {
            return !playerIsDead &&
            (currentPathNumber + 1 < _paths.Count ||
            locationInfo.NextLocationIndex >= 0 && !string.IsNullOrEmpty(locationInfo.NextLocationSceneName));
        }
    }

    /// <summary>
    /// Revive is offered only to a dead player who owns at least one rebirth item.
    /// </summary>
    public bool ReviveIsAvailable { get { return playerIsDead && !InsufficientBallanceForRevive; } }

    /// <summary>
    /// Hard currency still missing for the next revive. Example: cost 50 with 20 owned gives 30;
    /// owning more than the cost gives a negative number. It is 0 when revives are not priced in
    /// hard currency.
    /// </summary>
    public int NeededEaglesForRevive
    {
        get
        {
            if (ReviveCostHardCurrency)
                return ReviveCost[currentReviveIndex] - (int)UserPreferences.HardCurrency;

            return 0;
        }
    }

    /// <summary>
    /// True when no rebirth item is equipped or none is in stock. Currency is not checked here.
    /// </summary>
    public bool InsufficientBallanceForRevive
    {
        get
        {
            var rebirthItem = EquipmentManager.Instance.GetPowerupItem<RebirthItem>();
            if (rebirthItem == null)
                return true;

            if (PersistentDataAccessors.AmountOfItem(rebirthItem) <= 0)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Acts only while paused, such as when the game is stopped at a checkpoint. It resumes, moves
    /// the score to the next checkpoint and forces NextPlayerPoint, so the checkpoint stop is
    /// skipped rather than hit again.
    /// </summary>
    public void PlayNextLevel()
    {
        if (playerIsDead)
        {
            TestFlightUnity.PassCheckpointWithLogError("Can't play next level - player is dead.");
            return;
        }
        if (pause > 0)
        {
            Resume(false);
            ScoreManager.Instance.NextCheckpoint();
            NextPlayerPoint(true);
        }
    }

    /// <summary>
    /// Before Start has built the levels list, the group is queued in scheduledNewLevels.
    /// Afterwards its children are moved under the Levels node, sorted among themselves and
    /// appended after the existing levels, with their path and wave components added to the
    /// parallel lists.
    /// </summary>
    public void PushNewLevels(GameObject newLevels)
    {
        if (levels == null)
        {
            scheduledNewLevels.Add(newLevels);
        }
        else
        {
            if (levelsNode == null)
            {
                levelsNode = GameObject.Find(_levels);
            }
            // The children are copied first because reparenting them while enumerating
            // newLevels.transform would change the collection being walked.
            var clone = new System.Collections.Generic.List<GameObject>();
            foreach (Transform node in newLevels.transform)
            {
                clone.Add(node.gameObject);
            }
            foreach (GameObject child in clone)
            {
                child.transform.parent = levelsNode.transform;
            }

            // Only the new group is sorted, so the added levels always follow the ones already
            // loaded whatever their sort keys are.
            clone.Sort(levelComparer);
            levels.AddRange(clone);
            foreach (GameObject gameObject in clone)
            {
                _paths.Add(gameObject.GetComponent<PlayerPath>());
                _waves.Add(gameObject.GetComponent<PathContainer>());
            }
        }
    }

    public void PushNewModule(ModuleInfo moduleInfo)
    {
        moduleInfos.Add(moduleInfo);
    }

    public bool IsEndless()
    {
        return locationInfo.endless;
    }

    /// <summary>
    /// Returns null for a location that is neither endless nor a module. A module location reuses,
    /// or creates and initialises, a ModuleInfo on its own object. An endless location returns the
    /// head of the moduleInfos queue, or null while the queue is empty.
    /// </summary>
    public ModuleInfo CurrentModule()
    {
        if (!locationInfo.endless && !locationInfo.isModule)
            return null;

        if (locationInfo.isModule)
        {
            var moduleInfo = locationInfo.gameObject.GetComponent<ModuleInfo>();
            if (moduleInfo == null)
            {
                moduleInfo = locationInfo.gameObject.AddComponent<ModuleInfo>();
                moduleInfo.InitWithLocation(locationInfo);
            }
            return moduleInfo;
        }
        else
        {
            return moduleInfos.Count > 0 ? moduleInfos[0] : null;
        }
    }

    /// <summary>
    /// Outside endless play this gives int.MaxValue instead of a real module index.
    /// </summary>
    public int CurrentModuleIndex()
    {
        return locationInfo.endless ? ModuleManager.instance.Current : int.MaxValue;
    }

    /// <summary>
    /// Runs once Start has set levels, so each queued group takes the direct append branch of
    /// PushNewLevels. The queue is then cleared.
    /// </summary>
    private void PushScheduledLevels()
    {
        foreach (var scheduledNewLevel in scheduledNewLevels)
        {
            PushNewLevels(scheduledNewLevel);
        }
        scheduledNewLevels.Clear();
    }

    private void EnableWaitForDrops()
    {
        waitForDrops = true;
    }

    private void DisableWaitForDrops()
    {
        waitForDrops = false;
    }

    /// <summary>
    /// Event handlers registered here are removed again by UnregisterEvents from OnDestroy.
    /// </summary>
    void RegisterEvents()
    {
        Evt.Register("EnableWaitForDrops", EnableWaitForDrops);
        Evt.Register("DisableWaitForDrops", DisableWaitForDrops);
        Evt.Register("InstructFinished", _onInstructFinished);
    }

    void UnregisterEvents()
    {
        Evt.Unregister("InstructFinished", _onInstructFinished);
        Evt.Unregister("EnableWaitForDrops", EnableWaitForDrops);
        Evt.Unregister("DisableWaitForDrops", DisableWaitForDrops);
    }

    /// <summary>
    /// Fills locationInfo from the Levels object and hooks the event handlers. A scene without that
    /// object fails here on the null levelsNode.
    /// </summary>
    public override void Init()
    {
        if (levelsNode == null)
        {
            levelsNode = GameObject.Find(_levels);
        }
        locationInfo = levelsNode.GetComponent<LocationInfo>();
        RegisterEvents();
    }

    /// <summary>
    /// Chooses where the run starts, trims the level list to that start, builds the path and wave
    /// lists and places the camera. It then pauses behind the prepare-to-play panel.
    /// </summary>
    void Start()
    {
        TestFlightUnity.PassCheckpoint("Game started [PlayerManager Start()]");
        isWaitForExit = false;
        audioSource = gameObject.SafeComponent<AudioSource>();
        audioSource.loop = true;

        ambientSoundManager = gameObject.GetComponent<AmbientSoundManager>();
        ambientSoundManager.MenuLeft();

        var fpsCounterPrototype = GameObject.Find("FPS Counter");
        if (fpsCounterPrototype)
            fpsCounter = fpsCounterPrototype.GetComponent<FPSCounter>();

        // Without a camera owner Start ends here, leaving the path lists unbuilt and PlayerInited
        // false.
        if (CameraControllerOwner == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Camera controller owner was not set.");
            return;
        }
        levelsNode = GameObject.Find(_levels);
        // The owner's children are moved down by the center offset. Navigation places the owner at
        // point + offset, so the children end up back at the point itself. Example: with offset
        // (0,1,0) and a point at (5,0,5), the owner sits at (5,1,5) and its children at (5,0,5).
        var v3 = -CameraControllerCenterOffset;
        foreach (Transform child in CameraControllerOwner.transform)
        {
            child.localPosition = v3;
        }
        cameraController = CameraControllerOwner.GetComponent<CameraController>();
        playerHealth = CameraControllerOwner.GetComponent<PlayerHealth>();
        playerWeapon = CameraControllerOwner.GetComponent<PlayerWeapon>();

        if (levelsNode == null)
        {
            levelsNode = GameObject.Find(_levels);
        }
        _paths = new System.Collections.Generic.List<PlayerPath>();
        _waves = new List<PathContainer>();
        if (locationInfo == null)
        {
            TestFlightUnity.PassCheckpointWithLogError(
                "Location info is missing. Please stop game, open scene, open gameplay editor and set level index and next level index if is needed.");
        }
        ScoreManager.Instance.SetCurrentLocation(locationInfo);
        // When the loaded location is not the selected one, the selected checkpoint is cleared, so
        // the code below takes the default start instead.
        if (locationInfo.LocationIndex != UserPreferences.SelectedLocation &&
            UserPreferences.SelectedLocation >= 0)
        {
            UserPreferences.SelectedCheckpoint = -1;
            TestFlightUnity.PassCheckpointWithLogError(
                "Loaded scene has defined other location index than selected location - probably location index mismath with location index defined in scene.");
        }
        additionalWaves = new List<EnemyWave>();
        levels = new System.Collections.Generic.List<GameObject>();
        foreach (Transform levelNode in levelsNode.transform)
        {
            levels.Add(levelNode.gameObject);
        }
        levels.Sort(levelComparer);
        // Starting from a saved checkpoint: the run begins at the point after checkpoint N-1's
        // point, moving to the next level's first point when that point ends its level. Example:
        // the checkpoint point at index 4 of level 2, which has 5 points, gives pointNum 5, which
        // wraps to 0 with lvlNum 3.
        if (UserPreferences.SelectedCheckpoint >= 0)
        {
            DDebug.Log("UserPreferences.SelectedCheckpoint >= 0");
            baseCheckpointNumber = UserPreferences.SelectedCheckpoint;
            var lvlNum = 0;
            var pointNum = 0;
            // Checkpoint 0 keeps level 0, point 0.
            if (baseCheckpointNumber > 0)
            {
                var checkpoint = locationInfo.checkpoints[baseCheckpointNumber - 1];
                var point = checkpoint.point;
                lvlNum = -1;
                pointNum = -1;
                foreach (var level in levels)
                {
                    lvlNum++;
                    var points = level.GetComponent<PlayerPath>().PlayerPoints;
                    pointNum = points.IndexOf(point);
                    if (pointNum != -1)
                    {
                        pointNum++;
                        if (pointNum >= points.Count)
                        {
                            pointNum = 0;
                            lvlNum++;
                        }
                        break;
                    }
                    // Cleared so that, when no level holds the point, the loop ends with lvlNum on
                    // the last level and pointNum -1. The else branch then starts at that level's
                    // first point. lvlNum stays -1 only when there are no levels at all.
                    pointNum = -1;
                }
                if (lvlNum == -1)
                {
                    lvlNum = 0;
                    pointNum = 0;
                }
                else
                {
                    if (pointNum == -1)
                    {
                        pointNum = 0;
                    }
                    // A checkpoint on the very last point would point past the list, so the start
                    // is held at the last level.
                    if (lvlNum >= levels.Count)
                    {
                        lvlNum = levels.Count - 1;
                    }
                }
            }
            basePathNumber = lvlNum;
            // Only the chosen point keeps the startingPoint flag, which GetNextPath looks for.
            var rootPoints = levels[lvlNum].GetComponent<PlayerPath>().PlayerPoints;
            foreach (var rootPoint in rootPoints)
            {
                rootPoint.startingPoint = false;
            }
            rootPoints[pointNum].startingPoint = true;
            currentPointNumber = pointNum;
            if (basePathNumber >= levels.Count)
            {
                TestFlightUnity.PassCheckpointWithLogError("Selected level index is invalid. On scene is defined less levels than required.");
                basePathNumber = levels.Count - 1;
            }
            // Earlier levels are cut off the list. basePathNumber records how many were cut so
            // absolute level numbers can still be worked out.
            levels = levels.GetRange(basePathNumber, levels.Count - basePathNumber);
        }
        else
        {
            // Without a saved checkpoint, the run starts at the first level flagged startingPath,
            // and currentPointNumber is set to its flagged point when there is one. With no
            // flagged level nothing is trimmed and basePathNumber keeps its previous value.
            DDebug.Log("UserPreferences.SelectedCheckpoint < 0");
            var found = false;
            var i = -1;
            foreach (var level in levels)
            {
                i++;
                if (level.GetComponent<PlayerPath>().startingPath)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                var points = levels[i].GetComponent<PlayerPath>().PlayerPoints;
                for (var pointNum = 0; pointNum < points.Count; pointNum++)
                {
                    var point = points[pointNum];
                    if (point.startingPoint)
                    {
                        currentPointNumber = pointNum;
                        break;
                    }
                }
                basePathNumber = i;
                levels = levels.GetRange(i, levels.Count - i);
            }
        }
        playerStartLocationFromBegin = basePathNumber == 0;
        // Builds _paths and _waves in the same order as the trimmed levels list.
        foreach (var level in levels)
        {
            _paths.Add(level.GetComponent<PlayerPath>());
            _waves.Add(level.GetComponent<PathContainer>());
        }
        PushScheduledLevels();
        // Removes every child of this object that carries a Camera component.
        foreach (Transform child in transform)
        {
            if (child.gameObject.camera)
            {
                Destroy(child.gameObject);
            }
        }
        // Places the camera at the starting point at once and hides the loading object. If the
        // camera or the path data is not ready yet, Update repeats this step each frame until it
        // succeeds.
        if (cameraController != null && _paths.Count > 0 && _paths[0].PlayerPoints.Count > 0)
        {
            var i = currentPointNumber >= 0 ? currentPointNumber : 0;
            var point = _paths[0].PlayerPoints[i];
            cameraController.NavigateToPointInstantly(point.Position + CameraControllerCenterOffset, point.rotation,
                true, false, false, false);
            this.PlayerInited = true;

            this.loadingObj.SetActive(false);
        }
        Evt<string>.Register("SpawnWaveEvent", HandleSpawnWaveEvent);
        // Clears the selection so that a later scene load does not reuse it unless
        // RestartCurrentLevel writes it again.
        UserPreferences.SelectedLocation = -1;
        UserPreferences.SelectedCheckpoint = -1;

        // Leaves the game paused, with sounds kept playing, until HidePrepareToPlay or the
        // instruction flow resumes it.
        ShowPrepareToPlay();

        this.multiKillTester.init();
        this.perfectTester.init();
        this.chainKillTester.init();

        BonusManager.instance.OnEnter();

        _oldMilitaryRank = TaskManager.GetMulitaryRank();
    }

    /// <summary>
    /// Nested Pause calls only raise the counter; the first one stops the world. It collects
    /// garbage, sets the time scale to 1 while keeping the old value, and stops the point, previous
    /// wave, player model, enemies, bullets, drops, tweens and score. With dontPauseSounds the
    /// looping clip and camera sounds keep playing.
    /// </summary>
    public void Pause(bool dontPauseSounds = false)
    {
        ++pause;
        if (pause == 1)
        {
            GC.Collect();

            originalTimeScale = TimeScale.scale;
            TimeScale.scale = 1;

            if (currentPlayerPoint != null)
            {
                currentPlayerPoint.Pause();
            }

            if (previousWave != null)
            {
                previousWave.Pause();
            }

            if (CameraControllerOwner != null)
            {
                CameraControllerOwner.FindGameObjectWithNameInChilds("Player_model").
                GetComponent<AnimationStateController>().Pause();
            }

            UnityHelpers.ActionManager.PauseTypes<Enemy, Bullet, DroppedItem, ShootNotificationSetter>();
            UnityHelpers.ActionManager.PauseTypes<ComponentToPause, CameraController>();
            LeanTween.PauseTypes<Enemy, Bullet, CameraController, DroppedItem>();

            ScoreManager.Instance.Pause();

            ambientSoundManager.MenuEntered();

            if (!dontPauseSounds && audioSource.clip != null)
            {
                audioSource.Pause();
            }

            if (!dontPauseSounds)
            {
                CameraControllerOwner.GetComponent<CameraController>().PauseSounds();
            }
        }
    }

    /// <summary>
    /// Each call lowers the counter. When it reaches 0, everything stopped by the first Pause
    /// resumes and the saved time scale is put back. Example: Pause, Pause, Resume leaves the game
    /// paused, and a second Resume restarts it.
    /// </summary>
    public void Resume(bool dontPauseSounds = false)
    {
        --pause;
        if (pause == 0)
        {
            TimeScale.scale = originalTimeScale;
            // Reset so a later Pause saves a fresh scale instead of a stale one.
            originalTimeScale = 1;

            if (currentPlayerPoint != null)
            {
                currentPlayerPoint.Resume();
            }

            if (previousWave != null)
            {
                previousWave.Resume();
            }

            if (CameraControllerOwner != null)
            {
                CameraControllerOwner.FindGameObjectWithNameInChilds("Player_model").
                GetComponent<AnimationStateController>().Resume();
            }

            UnityHelpers.ActionManager.ResumeTypes<Enemy, Bullet, DroppedItem, ShootNotificationSetter>();
            UnityHelpers.ActionManager.ResumeTypes<ComponentToPause, CameraController>();
            LeanTween.ResumeTypes<Enemy, Bullet, CameraController, DroppedItem>();

            ScoreManager.Instance.Resume();

            ambientSoundManager.MenuLeft();

            if (!dontPauseSounds && audioSource.clip != null)
            {
                audioSource.Play();
            }

            if (!dontPauseSounds)
            {
                CameraControllerOwner.GetComponent<CameraController>().ResumeSounds();
            }
        }
        // Extra Resume calls would drive the counter negative. It is held at 0 so the next Pause
        // still counts as the first one.
        if (pause < 0)
        {
            pause = 0;
        }
    }

    /// <summary>
    /// Each Show or Lock helper below pairs a UI call with Pause, and its matching Hide or Unlock
    /// helper pairs the UI call with Resume.
    /// </summary>
    public void ShowPause()
    {
        UIManager.Instance.ShowPauseMenu();
        Pause();
    }

    public void HidePause()
    {
        UIManager.Instance.HidePauseMenu();
        Resume();
    }

    public void LockUserControlls()
    {
        UIManager.Instance.LockUserControlls();
        Pause();
    }

    public void UnlockUserControlls()
    {
        UIManager.Instance.UnlockUserControlls();
        Resume();
    }

    /// <summary>
    /// The panel's callbacks are wrapped so Resume runs before the caller's callback. Whichever of
    /// the two the panel invokes, the Pause taken here is balanced once.
    /// </summary>
    public void ShowArmoryTryPanel(WeaponItem weaponItem, EvtDelegate cbSuccess, EvtDelegate cbCancel)
    {
        Pause();
        var successCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbSuccess != null)
            {
                cbSuccess();
            }
        });
        var cancelCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbCancel != null)
            {
                cbCancel();
            }
        });
        UIManager.Instance.ShowArmoryTryPanel(weaponItem, successCb, cancelCb);
    }

    /// <summary>
    /// Same pause-and-wrap pattern as the armory panel, for buying bullets.
    /// </summary>
    public void ShowAddBulletsPanel(EvtDelegate cbSuccess, EvtDelegate cbCancel)
    {
        Pause();
        var successCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbSuccess != null)
            {
                cbSuccess();
            }
        });
        var cancelCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbCancel != null)
            {
                cbCancel();
            }
        });
        UIManager.Instance.ShowAddBulletsPanel(successCb, cancelCb);
    }

    /// <summary>
    /// Three outcomes, each wrapped with Resume: buy a clip, buy a mega clip, or cancel.
    /// </summary>
    public void ShowReplenishClipPanel(EvtDelegate cbBoughtClip, EvtDelegate cbBoughtMegaCilp, EvtDelegate cbCancel)
    {
        Pause();
        var cbBoughtClipForResume = new EvtDelegate(() =>
                {
                    Resume();
                    if (cbBoughtClip != null)
                    {
                        cbBoughtClip();
                    }
                });
        var cbBoughtMegaClipForResume = new EvtDelegate(() =>
                {
                    Resume();
                    if (cbBoughtMegaCilp != null)
                    {
                        cbBoughtMegaCilp();
                    }
                });
        var cancelCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbCancel != null)
            {
                cbCancel();
            }
        });
        UIManager.Instance.ShowReplenishClipPanel(cbBoughtClipForResume, cbBoughtMegaClipForResume, cancelCb);
    }

    /// <summary>
    /// The needed amount and currency kind pass straight to the popup, and both callbacks resume
    /// first.
    /// </summary>
    public void ShowPurchaseClipPopup(int neededCurrency, bool currencyIsSoft, EvtDelegate cbSuccess, EvtDelegate cbCancel)
    {
        Pause();
        var successCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbSuccess != null)
            {
                cbSuccess();
            }
        });
        var cancelCb = new EvtDelegate(() =>
        {
            Resume();
            if (cbCancel != null)
            {
                cbCancel();
            }
        });
        UIManager.Instance.ShowPurchaseClipPopup(neededCurrency, currencyIsSoft, successCb, cancelCb);
    }

    /// <summary>
    /// Pauses before the inventory opens, so the world is already frozen when it appears.
    /// </summary>
    public void ShowInventory()
    {
        Pause();
        UIManager.Instance.ShowInventory();
    }

    public void HideInventory()
    {
        UIManager.Instance.HideInventory();
        Resume();
    }

    /// <summary>
    /// On the first run, marked by an obscured preference flag, it detects the camera behaviour and
    /// sets up control-specific objects. It also grants 1000 soft currency once and then sets the
    /// flag. On every call it shows the prepare panel and pauses with sounds still playing.
    /// </summary>
    public void ShowPrepareToPlay()
    {
        var startingControlsSet = ObscuredPrefs.GetBool("STARTING_CONTROLS_SET", false);
        if (!startingControlsSet)
        {
            if (CameraController._cameraBehavior == CameraBehavior.Default)
            {
                CameraController.DetectBehavior();
            }
            // Control objects are switched only when the detected behaviour is neither of the gyro
            // kinds.
            if (CameraController._cameraBehavior != CameraBehavior.IOSGyro &&
                CameraController._cameraBehavior != CameraBehavior.AndroidGyro)
            {
                // For gyro controls the gyro objects are switched off; otherwise the swipe objects
                // are switched on. A UIPanel is toggled by its enabled flag, and any other object
                // by SetActive.
                if (UserPreferences.currentControlsType == ControlsType.GYRO)
                {
                    foreach (var specificObject in gyroSpecificObjects)
                    {
                        var panel = specificObject.GetComponent<UIPanel>();
                        if (panel != null)
                        {
                            panel.enabled = false;
                        }
                        else
                        {
                            specificObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    foreach (var specificObject in swipeSpecificObjects)
                    {
                        var panel = specificObject.GetComponent<UIPanel>();
                        if (panel != null)
                        {
                            panel.enabled = true;
                        }
                        else
                        {
                            specificObject.SetActive(true);
                        }
                    }
                }
            }
            UserPreferences.SoftCurrency += 1000;
            ObscuredPrefs.SetBool("STARTING_CONTROLS_SET", true);
        }
        UIManager.Instance.ShowPrepareToPlay();
        Pause(true);
    }

    /// <summary>
    /// Balances the Pause(true) from ShowPrepareToPlay with a Resume that also leaves sounds alone.
    /// </summary>
    public void HidePrepareToPlay()
    {
        Evt.Dispatch("HidePrepareToPlay");
        UIManager.Instance.HidePrepareToPlay();
        Resume(true);
    }

    /// <summary>
    /// Alternative to HidePrepareToPlay that first plays the level's start instruction. When the
    /// instruction is shown it returns with the camera locked and the game still paused. Otherwise
    /// it hides the instruction object, unlocks the camera and resumes.
    /// </summary>
    public void hidePrepareToInstruct()
    {
        Evt.Dispatch("HidePrepareToPlay");
        UIManager.Instance.HidePrepareToPlay();
        // The game stays paused from ShowPrepareToPlay; _onInstructFinished resumes it when the
        // instruction ends on a non-success result, and with no instruction shown it resumes here.
        UIManager.Instance.setCameraLocked(true);
        if (this.instructLogic)
        {
            this.instructLogic.gameObject.SetActive(true);
            var levelInfo = Global.Instance.levelManager.getCurLevelInfo();
            if (levelInfo != null && levelInfo.startInstruct != string.Empty)
            {
                this.instructLogic.showInstruct(levelInfo.startInstruct);
                return;
            }
            this.instructLogic.gameObject.SetActive(false);
        }
        UIManager.Instance.setCameraLocked(false);
        Resume(true);
    }

    /// <summary>
    /// Ends the current mission, force-passes an unfinished tutorial and loads the main-menu scene.
    /// resignGame false sets backToMenu.
    /// </summary>
    public void ExitToMainMenu(bool resignGame = true)
    {
        UnityHelpers.MonoSingleton<TaskManager>.instance.getLevelMissionMgr().ExitCurrentMission();
        if (!TutorialManager.instance.TutorialPassed())
        {
            TutorialManager.instance.ForcePassTutorial();
        }
        UserPreferences.backToMenu = !resignGame;
        Application.LoadLevel(GameConsts.SCENE_MAIN_MENU);
        GC.Collect();
    }

    /// <summary>
    /// A dead player's score is saved and reset before reloading. The location and base checkpoint
    /// go into the preferences, so Start in the reloaded scene takes its checkpoint branch and
    /// begins where this session began.
    /// </summary>
    public void RestartCurrentLevel()
    {
        if (playerIsDead)
        {
            playerIsDead = false;
            ScoreManager.Instance.Save();
            ScoreManager.Instance.UpdateAchievements();
            ScoreManager.Instance.Reset(false);
        }

        UserPreferences.SelectedLocation = this.locationInfo.LocationIndex;
        UserPreferences.SelectedCheckpoint = this.baseCheckpointNumber;

        Application.LoadLevel(Application.loadedLevelName);
        GC.Collect();
    }

    /// <summary>
    /// The two death entry points differ only in which revive panel is shown between the shared
    /// steps.
    /// </summary>
    public void PlayerDie()
    {
        PlayerDiePreCommon();
        UIManager.Instance.ShowRevivePanelKilled();
        PlayerDieCommon();
    }

    public void PlayerDieByHostages()
    {
        PlayerDiePreCommon();
        UIManager.Instance.ShowRevivePanelKilledHostages();
        PlayerDieCommon();
    }

    /// <summary>
    /// The pause taken here is balanced by the Resume in InternalRevivePlayer when the player
    /// revives.
    /// </summary>
    void PlayerDiePreCommon()
    {
        playerIsDead = true;
        Pause();
        ScoreManager.Instance.PlayerDie();
        ScoreManager.Instance.Save();
    }

    /// <summary>
    /// Tells the camera the player died. In endless play it logs how many modules passed since the
    /// value kept in _twojaDodatkowaZmienna, then stores the current module there. Example: a
    /// stored 3 and a current 7 log 4.
    /// </summary>
    void PlayerDieCommon()
    {
        cameraController.playerDies();
        if (locationInfo.endless)
        {
            var lastRun = ModuleManager.instance._twojaDodatkowaZmienna;
            ModuleManager.instance._twojaDodatkowaZmienna = ModuleManager.instance.Current;

            var diff = ModuleManager.instance.Current - lastRun;
            TestFlightUnity.PassCheckpoint("Passed modules: " + diff);
            if (fpsCounter != null)
            {
                FPSCounter.ResetOverallStats();
            }
        }

        Evt.Dispatch("LockGameHUD");
    }

    /// <summary>
    /// Revives in place, consuming one rebirth item when one is equipped. Costs step through
    /// ReviveCost and then repeat the last entry; example: [1,2,4] gives 1, 2, 4, 4. It resumes the
    /// death pause, restores camera, health and weapons, and unlocks the HUD.
    /// </summary>
    public void InternalRevivePlayer()
    {
        // The cost is dispatched at the index in use before the index advances below.
        Evt<int>.Dispatch("RevivedPlayer", ReviveCost[currentReviveIndex]);
        var rebirthItem = EquipmentManager.Instance.GetPowerupItem<RebirthItem>();
        if (rebirthItem)
        {
            PersistentDataAccessors.ConsumeItem(rebirthItem);
        }
        currentReviveIndex++;
        if (currentReviveIndex >= ReviveCost.Count)
        {
            currentReviveIndex = ReviveCost.Count - 1;
        }
        playerIsDead = false;
        Resume();
        ScoreManager.Instance.Revive();
        cameraController.revivePlayer();
        playerHealth.revivePlayer();
        if (playerWeapon)
        {
            playerWeapon.fullAllWeapon();
        }
        UIManager.Instance.HideRevivePanel();
        Evt.Dispatch("UnlockGameHUD");
        Evt.Dispatch("PlayerDidRevive");
    }

    public void HostageKilled()
    {
        playerHealth.HostageKilled();
    }

    /// <summary>
    /// Credits the bought currency and then revives straight away. It also releases the
    /// revive-progress pause taken by RevivePlayer.
    /// </summary>
    void OnPurchaseSuccess(PMProductRequest request)
    {
        DDebug.Log("[Purchase] OnPurchaseSuccess " + request.productInfo.name);
        switch (request.productInfo.productType)
        {
            case PMProductType.SoftCurrency:
                UserPreferences.SoftCurrency += request.productInfo.value;
                break;
            case PMProductType.HardCurrency:
                UserPreferences.HardCurrency += request.productInfo.value;
                break;
        }
        InternalRevivePlayer();
        if (UIManager.Instance.operationInProgress != null)
        {
            UIManager.Instance.operationInProgress.HidePanel();
        }
        if (reviveProgress)
        {
            reviveProgress.progressPaused = false;
            reviveProgress = null;
        }
    }

    /// <summary>
    /// Hides the progress panel and shows the info panel with a fixed message and only the confirm
    /// button. The player stays dead, and the revive progress is released.
    /// </summary>
    void OnPurchaseCancel(PMProductRequest request)
    {
        DDebug.Log("[Purchase] OnPurchaseCancel " + request.productInfo.name);
        if (UIManager.Instance.operationInProgress != null)
        {
            UIManager.Instance.operationInProgress.HidePanel();
        }

        var infoPanel = UIManager.Instance.infoPanel;
        if (infoPanel == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Info panel in ui manager was not set.");
            return;
        }
        infoPanel.SetTitle(string.Empty);

        infoPanel.SetMessage("充值失败!\n\n请再试一次");

        infoPanel.SetCancelButtonVisible(false);
        infoPanel.SetConfirmButtonVisible(true);
        infoPanel.ShowPanel();

        if (reviveProgress)
        {
            reviveProgress.progressPaused = false;
            reviveProgress = null;
        }
    }

    /// <summary>
    /// A failed purchase follows the same steps as a cancelled one.
    /// </summary>
    void OnPurchaseFail(PMProductRequest request)
    {
        DDebug.Log("[Purchase] OnPurchaseCancel " + request.productInfo.name);
        if (UIManager.Instance.operationInProgress != null)
        {
            UIManager.Instance.operationInProgress.HidePanel();
        }

        var infoPanel = UIManager.Instance.infoPanel;
        if (infoPanel == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Info panel in ui manager was not set.");
            return;
        }
        infoPanel.SetTitle(string.Empty);
        infoPanel.SetMessage("充值失败!\n\n请再试一次");

        infoPanel.SetCancelButtonVisible(false);
        infoPanel.SetConfirmButtonVisible(true);
        infoPanel.ShowPanel();

        if (reviveProgress)
        {
            reviveProgress.progressPaused = false;
            reviveProgress = null;
        }
    }

    /// <summary>
    /// Returns true only when a purchase request was sent. A player with a rebirth item is revived
    /// at once and false is returned. Otherwise, when in-game purchase is allowed, the cheapest
    /// hard-currency product worth at least the needed amount is bought. Example: needing 30 with
    /// products of 20, 50 and 100, the 50 product is chosen.
    /// </summary>
    public bool RevivePlayer(QuickReviveProgress progress)
    {
        var mgr = PMPurchaseController.Instance;
        if (ReviveIsAvailable)
        {
            InternalRevivePlayer();
            DDebug.Log("[Purchase] RevivePlayer:ReviveIsAvailable");
            return false;
        }
        if (this.InsufficientBallanceForRevive && Global.Instance.LocalMisc.PurchaseInGame)
        {
            reviveProgress = progress;
            reviveProgress.progressPaused = true;
            var products = mgr.GetAllDefinedProducts();
            if (products == null || products.Length == 0)
                return false;

            var neededCurrency = NeededEaglesForRevive;
            PMProductInfo selectedProduct = null;
            foreach (var product in products)
            {
                if (product.productType == PMProductType.HardCurrency)
                {
                    if (selectedProduct == null)
                    {
                        if (product.value >= neededCurrency)
                        {
                            selectedProduct = product;
                        }
                    }
                    else
                    {
                        if (product.value >= neededCurrency && selectedProduct.value > product.value)
                        {
                            selectedProduct = product;
                        }
                    }
                }
            }
            if (selectedProduct == null)
            {
                return false;
            }

            var opProgress = UIManager.Instance.operationInProgress;
            if (opProgress != null)
            {
                opProgress.SetCancelButtonVisible(false);
                opProgress.SetConfirmButtonVisible(false);
                opProgress.ShowPanel();
            }
            else
            {
                TestFlightUnity.PassCheckpointWithLogError("[Purchase] Info panel in UIManager was not set.");
            }

            // The outcome arrives later through one of the three handlers, each of which releases
            // reviveProgress.
            var request = new PMProductRequest(selectedProduct);
            request.productPurchaseCancelled = OnPurchaseCancel;
            request.productPurchaseFail = OnPurchaseFail;
            request.productPurchaseSuccess = OnPurchaseSuccess;
            PMPurchaseController.Instance.PurchaseProduct(request);
            DDebug.Log("[Purchase] RevivePlayer: PMPurchaseController.Instance.PurchaseProduct(request);");
			GlobalTalkingDate.DateCount("Consume","FuHuo", 0, neededCurrency);
            return true;
        }
        TestFlightUnity.PassCheckpointWithLogError("[Purchase] Can't revive player - this option in this case is locked.");
        return false;
    }

    /// <summary>
    /// Removes the handlers added in Start and RegisterEvents.
    /// </summary>
    private void OnDestroy()
    {
        Evt<string>.Unregister("SpawnWaveEvent", HandleSpawnWaveEvent);
        UnregisterEvents();
    }

    /// <summary>
    /// Finishes the initial camera placement if Start could not. While paused it does nothing more.
    /// Otherwise it steps bullet time and the testers, walks player points unless the stage is
    /// exiting, and prunes finished extra waves.
    /// </summary>
    void Update()
    {
        if (!this.PlayerInited && cameraController != null && _paths.Count > 0 && _paths[0].PlayerPoints.Count > 0)
        {
            var i = currentPointNumber >= 0 ? currentPointNumber : 0;
            var point = _paths[0].PlayerPoints[i];
            cameraController.NavigateToPointInstantly(point.Position + CameraControllerCenterOffset, point.rotation,
                true, false, false, false);
            this.PlayerInited = true;

            this.loadingObj.SetActive(false);
        }

        if (pause > 0)
        {
            return;
        }

        UpdateSlowMotion();

        updateTesters();

        if (!isWaitForExit)
        {
            // With no current point, which is the case on the first frame, NextPlayerPoint starts
            // the first path.
            if (!currentPlayerPoint) {
                 NextPlayerPoint();
            } else {
                ProcessCurrentPlayerPoint();
            }
           
        }

        // Finished waves are collected first and removed afterwards, since removing them inside
        // the foreach would break the enumeration.
        List<EnemyWave> todelete = null;
        foreach (var wave in additionalWaves)
        {
            if (wave.IsWaveDone())
            {
                if (todelete == null)
                {
                    todelete = new List<EnemyWave>(1);
                }
                todelete.Add(wave);
            }
        }
        if (todelete != null)
        {
            foreach (var deletingWave in todelete)
            {
                additionalWaves.Remove(deletingWave);
            }
            todelete.Clear();
        }
    }

    /// <summary>
    /// Starts the first wave in the current level's container that can be triggered and whose name
    /// matches exactly, then tracks it in additionalWaves. Names outside the current level, or an
    /// out-of-range path index, do nothing.
    /// </summary>
    void HandleSpawnWaveEvent(string waveName)
    {
        if (currentPathNumber >= 0 && currentPathNumber < _waves.Count)
        {
            foreach (var wave in _waves[currentPathNumber]._waves)
            {
                if (wave.canBeTriggered && wave.name.Equals(waveName))
                {
                    wave.Start();
                    additionalWaves.Add(wave);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Point state machine. While the camera moves, it waits. On arrival it marks the point
    /// reached, may clear the old wave, and then either waits for that wave or starts its own.
    /// After that it moves on one second after its wave finishes, or at once when it has no wave.
    /// </summary>
    private void ProcessCurrentPlayerPoint()
    {
        if (currentPlayerPoint.positionAchieved)
        {
            if (waitingForPreviousWave)
            {
                if (!previousWave || (previousWave && previousWave.IsWaveDone()))
                {
                    waitingForPreviousWave = false;
                    StartCurrentWave();
                }
            }
            else
            {
                // Extra waves started by event hold the point until Update has removed them all.
                if (additionalWaves.Count == 0 && !waitingForNextWave)
                {
                    if (currentPlayerPoint.enemyWave != null)
                    {
                        // Finishing the wave dispatches EndWaveEvent, starts the one-second delay
                        // and closes the perfect test, showing the perfect pop when it still
                        // holds.
                        if (currentPlayerPoint.enemyWave.IsWaveDone(waitForDrops))
                        {
                            Evt.Dispatch("EndWaveEvent");
                            previousWave = null;
                            waitingForNextWave = true;
                            nextPlayerPointTimer = 0.0f;
                            if (perfectTester.isWorking)
                            {
                                Evt.Dispatch("TaskPerfectEvent");
                                if (popLogic)
                                {
                                    popLogic.showPop("perfect", string.Empty);
                                }
                            }
                            perfectTester.end();
                        }
                    }
                    else
                    {
                        this.previousWave = null;
                        NextPlayerPoint();
                    }
                }
                else if (waitingForNextWave)
                {
                    // Example: at 60 frames per second the next point is taken after about 60
                    // frames.
                    nextPlayerPointTimer += Time.deltaTime;
                    if (nextPlayerPointTimer >= 1.0f)
                    {
                        NextPlayerPoint();
                    }
                }
            }
        }
        else
        {
            // Arrival is detected when the camera controller reports that it is no longer
            // navigating.
            if (!cameraController.currentlyNavigating)
            {
                currentPlayerPoint.positionAchieved = true;
                if (currentPlayerPoint.removePreviousWave)
                {
                    RemovePreviousWave();
                }
                if (previousWave && currentPlayerPoint.waitForPreviousWave)
                {
                    if (previousWave.IsWaveDone())
                    {
                        previousWave = null;
                    }
                    else
                    {
                        waitingForPreviousWave = true;
                    }
                }
                else
                {
                    StartCurrentWave();
                }
            }
        }
    }

    /// <summary>
    /// Kills whatever is left of an unfinished previous wave and forgets it.
    /// </summary>
    private void RemovePreviousWave()
    {
        if (previousWave && !previousWave.IsWaveDone())
        {
            previousWave.RemoveAllLivingSpawns();
            previousWave = null;
        }
    }

    /// <summary>
    /// Before the wave starts, a camera owner past x = -50 moves everything forward by 50 units. A
    /// point with moveToNextPoint advances at once while its wave runs; a point without a wave just
    /// advances.
    /// </summary>
    private void StartCurrentWave()
    {
        if (currentPlayerPoint.enemyWave)
        {
            if (CameraControllerOwner.transform.position.x < -50.0f)
            {
                DDebug.LogWarning("[Module] MOVED!");
                EverythingMover.MoveEverythingForward(CameraControllerOwner, 50.0f);
            }
            currentPlayerPoint.enemyWave.Start();
            perfectTester.start();
            if (currentPlayerPoint.moveToNextPoint)
            {
                NextPlayerPoint();
            }
        }
        else
        {
            NextPlayerPoint();
        }
    }

    /// <summary>
    /// Signature of the two move closures built in NextPlayerPoint.
    /// </summary>
    private delegate void Delegate();

    /// <summary>
    /// Advances to the next point, or to the next path after the last point. A checkpoint point
    /// stops progress unless force is set. The move time is distance / (velocityToNext × speed
    /// factors). Example: distance 10 and velocity 5 give 2 s. A 180° turn gives 90°/s, above the
    /// 60 limit, so the move takes 3 s and velocity becomes 5×2/3 ≈ 3.33.
    /// </summary>
    private void NextPlayerPoint(bool force = false)
    {
        waitingForNextWave = false;
        if (currentPlayerPoint != null && currentPlayerPoint.enemyWave != null)
        {
            previousWave = currentPlayerPoint.enemyWave;
        }
        if (currentPath == null)
        {
            GetNextPath(force);
        }
        else
        {
            // Returns without advancing, so the run waits at the checkpoint until PlayNextLevel
            // calls again with force.
            if (!force && currentPlayerPoint != null && currentPlayerPoint.isCheckpoint)
            {
                CheckpointComplete();
                return;
            }
            currentPointNumber++;
            if (currentPointNumber < currentPath.PlayerPoints.Count)
            {
                var previousPoint = currentPlayerPoint;
                currentPlayerPoint = currentPath.PlayerPoints[currentPointNumber];
                currentCheckpoint = currentPlayerPoint.isCheckpoint ? currentPlayerPoint.checkpoint : null;
                var scoreManager = ScoreManager.Instance;
                if (scoreManager != null)
                {
                    scoreManager.currentCheckpoint = currentCheckpoint;
                }
                var pointPosition = currentPlayerPoint.Position + CameraControllerCenterOffset;
                var nextPointStop = CheckNextPointStop(currentPointNumber);
                var vectorFrom = previousPoint != null ? previousPoint.Position : pointPosition;
                var distance = (pointPosition - vectorFrom).magnitude;
                // While the previous wave is still alive the player may turn and shoot during the
                // move. Cut-scene points turn both off.
                if (previousWave && !previousWave.IsWaveDone() && !currentPlayerPoint.cutScene)
                {
                    currentPlayerPoint.rotationEnabled = true;
                    currentPlayerPoint.shootingEnabled = true;
                }
                else if (currentPlayerPoint.cutScene)
                {
                    currentPlayerPoint.rotationEnabled = false;
                    currentPlayerPoint.shootingEnabled = false;
                }
                ModuleInfo module = CurrentModule();
                bool bonus = module != null ? module.bonus : locationInfo.bonus;
                bool boss = module != null ? module.boss : locationInfo.boss;
                // Points marked nativeSpeed, and boss content, ignore the major and bonus speed
                // factors.
                var moveDuration = distance / (currentPlayerPoint.velocityToNext *
                    (currentPlayerPoint.nativeSpeed || boss ? 1.0f : MajorSpeedMultiplier * BonusSpeedMultiplier));
                float rotationDelta = Quaternion.Angle(previousPoint != null ? previousPoint.rotation : currentPlayerPoint.rotation, currentPlayerPoint.rotation);
                // Boss content also skips the turn-rate limit.
                if ((rotationDelta / moveDuration) > ANGLE_SPEED_CUT && !boss)
                {
                    float oldMoveDuration = moveDuration;
                    moveDuration = rotationDelta / ANGLE_SPEED_CUT;
                    currentPlayerPoint.velocityToNext = currentPlayerPoint.velocityToNext * oldMoveDuration / moveDuration;
                }
                // Moves shorter than one frame at 30 FPS jump straight to the point instead of
                // animating.
                var goImmediate = moveDuration < (1.0f / 30.0f);
                var moveToNextPoint = new Delegate(() =>
                {
                    cameraController.NavigateToPointInstantly(pointPosition, currentPlayerPoint.rotation,
                        currentPlayerPoint.rotationEnabled, currentPlayerPoint.shootingEnabled,
                        currentPlayerPoint.reloadingEnabled, nextPointStop);
                });
                var moveToNextPointAndNavigate = new Delegate(() =>
                {
                    cameraController.NavigateToPoint(pointPosition, currentPlayerPoint.rotation, moveDuration,
                            currentPlayerPoint.rotationEnabled, currentPlayerPoint.shootingEnabled,
                            currentPlayerPoint.reloadingEnabled, nextPointStop, currentPlayerPoint.cutScene || bonus);
                });
                if (currentPlayerPoint.waveStartSound)
                {
                    WaveStartSound();
                }
                // At a path's starting point the bonus-zone event may fire. On the first loaded
                // path the camera always jumps; later paths jump only for very short moves.
                if (starting)
                {
                    starting = false;
                    if (bonus)
                    {
                        Evt.Dispatch("bonusZone");
                    }
                    if (currentPathNumber == 0 || goImmediate)
                    {
                        moveToNextPoint();
                    }
                    else
                    {
                        moveToNextPointAndNavigate();
                    }
                }
                else
                {
                    if (goImmediate)
                    {
                        moveToNextPoint();
                    }
                    else
                    {
                        moveToNextPointAndNavigate();
                    }
                }
            }
            else
            {
                GetNextPath(force);
            }
        }
    }

    public bool IsNextLevelAvailable()
    {
        return currentPathNumber + 1 < _paths.Count;
    }

    /// <summary>
    /// Sets currentPointNumber to the index just before the flagged starting point, so the
    /// increment in NextPlayerPoint lands on it. Example: a starting point at index 2 leaves the
    /// counter at 1. Running out of paths only logs an error when no next location is set.
    /// </summary>
    private void GetNextPath(bool force = false)
    {
        currentPointNumber = -1;
        currentPathNumber++;
        if (currentPathNumber < _paths.Count)
        {
            currentPath = _paths[currentPathNumber];
            // Runs after the index has advanced, so PopPreviusLevel sees the new path number.
            PopPreviusLevel();
            if (locationInfo.endless)
            {
                ModuleManager.instance.OrderNewModule();
            }
            if (currentPath)
            {
                foreach (var point in currentPath.PlayerPoints)
                {
                    if (point.startingPoint)
                    {
                        starting = true;
                        break;
                    }
                    currentPointNumber++;
                }
            }
            NextPlayerPoint(force);
        }
        else
        {
            if (locationInfo.NextLocationIndex < 0 || string.IsNullOrEmpty(locationInfo.NextLocationSceneName))
            {
                TestFlightUnity.PassCheckpointWithLogError("Internal error - can't play next level, no more levels exists and next location index was not set in level info.");
            }
        }
    }

    private void PopPreviusLevel()
    {
        // Keeps the current and previous path loaded; the one two back is removed from all three
        // lists and destroyed, and the current index drops by one while the base rises by one.
        if (currentPathNumber > 1 && currentPathNumber < _paths.Count)
        {
            // Example: with currentPathNumber 3 the level at index 1 is removed, the current path
            // becomes index 2, and basePathNumber grows by one.
            var i = currentPathNumber - 2;
            _paths.RemoveAt(i);
            _waves.RemoveAt(i);
            var prevLevel = levels[i];
            levels.RemoveAt(i);
            --currentPathNumber;
            // basePathNumber rises as currentPathNumber drops so their sum still gives the absolute
            // level index.
            ++basePathNumber;
            Destroy(prevLevel);
        }

        // The module queue is rotated only for endless or module locations.
        if (!locationInfo.endless && !locationInfo.isModule)
            return;

        // Drops the finished head module and resets its FPS stats. The label texts shift back by
        // one: the previous label moves to the one before it and the current label becomes the
        // previous. The current and next labels then show the new head and its successor, after
        // which the old module object is destroyed.
        if (moduleInfos.Count > 0)
        {
            var previosModule = moduleInfos[0];
            moduleInfos.RemoveAt(0);
            if (previosModule != null)
            {
                if (fpsCounter)
                {
                    fpsCounter.ResetModuleStats();
                }
                ObjectExplosion.nextModule = true;

                if (prevPrevModuleLabel != null && prevModuleLabel != null && moduleLabel != null)
                {
                    prevPrevModuleLabel.text = Localization.Get("PREV")+prevModuleLabel.text;
                    prevModuleLabel.text = Localization.Get("PREV") + ": " + moduleLabel.text;
                }

                if (moduleLabel && moduleInfos[0])
                {
                    moduleLabel.text = ModuleManager.instance.Current + ": " + moduleInfos[0].name;
                }
                if (nextModuleLabel != null && moduleInfos.Count > 1 && moduleInfos[1] != null)
                {
                    nextModuleLabel.text = (ModuleManager.instance.Current + 1) + ": " + moduleInfos[1].name;
                }

                Destroy(previosModule.gameObject);
            }
        }
    }

    /// <summary>
    /// Reports the checkpoint to the score at once, and the whole location too when no paths
    /// remain. After 0.5 s it unlocks the next level by absolute index, or the next location.
    /// Example: base 2 and current 1 unlock level 4.
    /// </summary>
    private void CheckpointComplete()
    {
        if (!checkpointCompleteScheduled)
        {
            checkpointCompleteScheduled = true;
            ScoreManager.Instance.CheckpointComplete();
            if (currentPathNumber >= _paths.Count)
            {
                ScoreManager.Instance.LocationComplete(playerStartLocationFromBegin);
            }
            ScoreManager.Instance.Save();
            ScoreManager.Instance.UpdateAchievements();
            Delayed.Call(0.5f, () =>
            {
                checkpointCompleteScheduled = false;

                if (currentPathNumber < _paths.Count)
                {
                    PersistentDataAccessors.UnlockLevel(locationInfo.LocationIndex, basePathNumber+currentPathNumber + 1);
                }
                else if (locationInfo.NextLocationIndex >= 0)
                {
                    PersistentDataAccessors.UnlockLocation(locationInfo.NextLocationIndex);
                }
            }, gameObject);
        }
    }

    /// <summary>
    /// Decides whether the camera should stop at the point it is moving to. A wave point stops
    /// unless it has moveToNextPoint, in which case it stops only while the previous wave is alive.
    /// Other points stop only at the end of the path, and a waitForPreviousWave point returns false
    /// whenever that wave is done.
    /// </summary>
    private bool CheckNextPointStop(int currentPointNumber)
    {
        var point = currentPath.PlayerPoints[currentPointNumber];
        if (point.enemyWave)
        {
            return point.moveToNextPoint ? previousWave && !previousWave.IsWaveDone() : true;
        }

        if (currentPlayerPoint.waitForPreviousWave)
        {
            if (previousWave && !previousWave.IsWaveDone())
            {
                return currentPointNumber + 1 < currentPath.PlayerPoints.Count ? false : true;
            }
            return false;
        }

        return currentPointNumber + 1 < currentPath.PlayerPoints.Count ? false : true;
    }

    /// <summary>
    /// Counts only waves that some point of the current path uses, and waits for their drops with
    /// IsWaveDone(true). Bonus drops must also be empty. An out-of-range path index gives false.
    /// </summary>
    private bool AllWavesDoneInCurrentLevel()
    {
        var result = false;
        if (currentPathNumber >= 0 && currentPathNumber < _waves.Count)
        {
            result = true;
            var waves = _waves[currentPathNumber];
            var path = _paths[currentPathNumber];
            foreach (var wave in waves._waves)
            {
                var exists = false;
                foreach (var point in path.PlayerPoints)
                {
                    if (point.enemyWave == wave)
                    {
                        exists = true;
                        break;
                    }
                }
                if (exists && !wave.IsWaveDone(true))
                {
                    result = false;
                    break;
                }
            }
        }

        return result && BonusManager.instance.DropIsEmpty();
    }

    /// <summary>
    /// Played as a one-shot so the looping walk clip on the same source keeps running.
    /// </summary>
    private void WaveStartSound()
    {
        var sound = playerSoundSet.getWaveStartSound();
        if (sound)
        {
            audioSource.PlayOneShot(sound.clip, sound.volume);
        }
    }

    /// <summary>
    /// Keeps a walk clip that is already playing. Otherwise it picks one at random; the integer
    /// Random.Range excludes its upper bound, so any index is valid, and the array must not be
    /// empty.
    /// </summary>
    public void PlayWalkSound()
    {
        var playing = false;
        if (audioSource.clip != null)
        {
            foreach (var walkSound in playerSoundSet.walkSounds)
            {
                if (audioSource.clip == walkSound)
                {
                    playing = true;
                    break;
                }
            }
        }
        if (!playing)
        {
            audioSource.clip = playerSoundSet.walkSounds[UnityEngine.Random.Range(0, playerSoundSet.walkSounds.Length)];
            audioSource.Play();
        }
    }

    /// <summary>
    /// Same selection as PlayWalkSound, using the climb clips.
    /// </summary>
    public void PlayClimbSound()
    {
        var playing = false;
        if (audioSource.clip != null)
        {
            foreach (var walkSound in playerSoundSet.climbSounds)
            {
                if (audioSource.clip == walkSound)
                {
                    playing = true;
                    break;
                }
            }
        }
        if (!playing)
        {
            audioSource.clip = playerSoundSet.climbSounds[UnityEngine.Random.Range(0, playerSoundSet.climbSounds.Length)];
            audioSource.Play();
        }
    }

    /// <summary>
    /// Clearing the clip also makes Pause and Resume skip the audio source.
    /// </summary>
    public void WalkingFinished()
    {
        audioSource.clip = null;
        audioSource.Stop();
    }

    /// <summary>
    /// The first item applied multiplies the time scale; example: 0.5 halves it. While one is
    /// active, another call only restarts the timer and keeps the first item and its multiplier.
    /// Both paths return true.
    /// </summary>
    public bool ApplyBulletTime(BulletTimeItem bulletTime)
    {
        if (slowMotion == null)
        {
            slowMotion = bulletTime;
            TimeScale.scale *= slowMotion.Multiplier;
            this.slowMotionTimer = 0;
            return true;
        }

        this.slowMotionTimer = 0;
        return true;
    }

    /// <summary>
    /// Bullet time runs only while shooting is enabled. The timer grows by deltaTime / Multiplier;
    /// example: 0.01 at 0.5 adds 0.02. The fraction of Duration is dispatched each frame. When
    /// shooting is off the scale returns to 1 until shooting comes back.
    /// </summary>
    private void UpdateSlowMotion()
    {
        if (slowMotion != null)
        {
            if (playerWeapon.ShootingEnabled)
            {
                if (SlowMotionTmpDisabled)
                {
                    ResumeSlowMotion();
                }
                else
                {
                    slowMotionTimer += Time.deltaTime / slowMotion.Multiplier;
                    Evt<float>.Dispatch(slowMotion.itemKey + "_timeUpdate", slowMotionTimer / slowMotion.Duration);
                    if (slowMotionTimer >= slowMotion.Duration)
                    {
                        CancelSlowMotion();
                    }
                }
            }
            else
            {
                if (!SlowMotionTmpDisabled)
                {
                    PauseSlowMotion();
                }
            }
        }
    }

    private void PauseSlowMotion()
    {
        TimeScale.scale = 1;
        SlowMotionTmpDisabled = true;
    }

    /// <summary>
    /// Applies the multiplier again on top of the current scale that PauseSlowMotion set to 1.
    /// </summary>
    private void ResumeSlowMotion()
    {
        TimeScale.scale *= slowMotion.Multiplier;
        SlowMotionTmpDisabled = false;
    }

    /// <summary>
    /// Sets the scale straight to 1 and fires the item's end event.
    /// </summary>
    public void CancelSlowMotion()
    {
        if (slowMotion != null)
        {
            TimeScale.scale = 1.0f;
            Evt.Dispatch(slowMotion.itemKey + "_end");
            slowMotion = null;
        }
    }

    /// <summary>
    /// True only when the current module has the last module name from ModuleManager and the
    /// current point is the current path's last enemy-wave point.
    /// </summary>
    public bool isInLastModule()
    {
        var module = CurrentModule();
        PlayerPath lastEnemyWavePath = null;
        if (this.currentPathNumber < this._paths.Count)
        {
            lastEnemyWavePath = this._paths[this.currentPathNumber];
        }
        if (module != null && lastEnemyWavePath != null)
        {
            PlayerPoint lastEnemyWavePlayerPoint = lastEnemyWavePath.getLastEnemyWavePoint();

            bool lastModuleFlag = module.name.Equals(ModuleManager.instance.getLastModuleName());
            bool lastWaveFlag = lastEnemyWavePlayerPoint != null && this.currentPlayerPoint != null && lastEnemyWavePlayerPoint.Equals(this.currentPlayerPoint);
            return lastModuleFlag && lastWaveFlag;
        }
        return false;
    }
    /// <summary>
    /// Stops point walking and reports remaining health as a fraction from 0 to 1. Example: 75 of
    /// 100 gives 0.75, and a total of 0 or less gives 0. The stage is left one second later.
    /// </summary>
    public void setLevelComplete()
    {
        this.isWaitForExit = true;
        float health_total = this.playerHealth.getTotalHealth();
        float health_cur = 0;
        if (health_total > 0)
        {
            health_cur = this.playerHealth.Health / health_total;
            if (health_cur > 1)
                health_cur = 1;
        }
        else
        {
            health_cur = 0;
        }
        Evt<float>.Dispatch("TaskSuccessKeepHPEvent", health_cur);
        Delayed.Call(1.0f, _LeaveStageSuccess, null);
    }

    /// <summary>
    /// Marks the stage as won, pauses and locks the camera. It then shows the end instruction,
    /// whose finish handler opens the results, or opens the result panel directly.
    /// </summary>
    void _LeaveStageSuccess()
    {
        Global.Instance.battleResultInStage = Global.BattleResultInStage.BattleResultInStage_Success;
        Global.Instance.levelManager.onCurrentLevelPassed();
        this.Pause();
        UIManager.Instance.setCameraLocked(true);
        LevelCfgInfo curLevel = Global.Instance.levelManager.getCurLevelInfo();
        if (this.instructLogic && curLevel != null && curLevel.endInstruct != string.Empty)
        {
            this.instructLogic.gameObject.SetActive(true);
            this.instructLogic.showInstruct(curLevel.endInstruct);
        }
        else
        {
            if (this.panelBattleResult)
            {
                int militaryRank = TaskManager.GetMulitaryRank();
                this.panelBattleResult.onShowBattleResult(this._oldMilitaryRank, militaryRank, true, ScoreManager.Instance.CoinsCollected, (int)ScoreManager.Instance.GetStageScore, ScoreManager.Instance.KillCount);
            }
        }
    }

    /// <summary>
    /// Steps the testers each unpaused frame and shows the chain-time percent. A multi-kill adds 50
    /// stage score, fires its task event and resets that tester.
    /// </summary>
    void updateTesters()
    {
        this.chainKillTester.update();
        this.perfectTester.tester.update();
        if (this.popLogic)
        {
            this.popLogic.showPercent(this.chainKillTester.getLastTimePercent());
        }

        if (multiKillTester.eventCount >= 1)
        {
            Evt.Dispatch("TaskMultiKillEvent");
            multiKillTester.init();
            if (this.popLogic)
            {
                this.popLogic.showPop("multi", "积分+50");
            }
            ScoreManager.Instance.AddToStageScore(50);
        }
    }

    /// <summary>
    /// Feeds each kill to all three testers. A running chain adds 100 score and shows killCount + 1
    /// as the combo; example: killCount 9 sends 10, the first value the pop logic displays. Head
    /// shots add a pop.
    /// </summary>
    public void onKillEnemy(Enemy enemy, bool headShoot, bool barrel)
    {
        this.multiKillTester.onKillEnemy(enemy, headShoot, barrel);
        this.chainKillTester.onKillEnemy(enemy, headShoot, barrel);
        this.perfectTester.onKillEnemy(enemy, headShoot, barrel);
        if (this.chainKillTester.killCount >= 1)
        {
            if (this.popLogic)
            {
                this.popLogic.setCombo(this.chainKillTester.killCount + 1);
            }
            ScoreManager.Instance.AddToStageScore(100);
        }

        if (headShoot && UnityHelpers.MonoSingleton<PlayerManager>.instance.popLogic != null)
        {
            UnityHelpers.MonoSingleton<PlayerManager>.instance.popLogic.showPop("hithead", "积分+30");
        }
    }

    /// <summary>
    /// After a successful stage the instruction gives way to the results. Otherwise it unlocks the
    /// camera and resumes the pause left by the prepare panel.
    /// </summary>
    private void _onInstructFinished()
    {
        if (!this.instructLogic)
        {
            return;
        }
        this.instructLogic.gameObject.SetActive(false);
        if (Global.Instance.battleResultInStage == Global.BattleResultInStage.BattleResultInStage_Success)
        {
            if (this.panelBattleResult)
            {
                int militaryRank = TaskManager.GetMulitaryRank();
                this.panelBattleResult.onShowBattleResult(this._oldMilitaryRank, militaryRank, true, ScoreManager.Instance.CoinsCollected, (int)ScoreManager.Instance.GetStageScore, ScoreManager.Instance.KillCount);
            }
        }
        else
        {
            UIManager.Instance.setCameraLocked(false);
            this.Resume();
        }
    }
    /// <summary>
    /// Closes the revive panel, locks the camera and pauses. On one specific channel identity it
    /// shows a confirm box with a no-op callback, then opens the result panel marked as failed.
    /// </summary>
    public void showFailedResult()
    {
        UIManager.Instance.HideRevivePanel();
        UIManager.Instance.setCameraLocked(true);
        this.Pause();
        if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_LESHI)
        {
            string strInfo = "遥控器手柄不好用？赶快购买乐视专用电子枪吧，体验更加爽快的战斗！";
            Evt<string,Action<GameObject>>.Dispatch("ShowConfirmBox", strInfo, o => { });
        }
        if (this.panelBattleResult)
        {
            int militaryRank = TaskManager.GetMulitaryRank();
            this.panelBattleResult.onShowBattleResult(this._oldMilitaryRank, militaryRank, false, ScoreManager.Instance.CoinsCollected, (int)ScoreManager.Instance.GetStageScore, ScoreManager.Instance.KillCount);
        }
    }
}
