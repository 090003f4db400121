/*
 * Keeps one scoring object alive for the whole run and turns gameplay events into stage score,
 * coin counts and statistics, then saves results and high scores. Event methods such as kills,
 * hits, rescues, coins and distance update counters and pass points through AddToStageScore.
 * AddToStageScore scales them by the combined score multiplier plus the current rank bonus. Each
 * stageScore change refreshes the score label and dispatches the delta as "scoreChanged". The
 * multiplier combines a persisted base, a temporary additive part and a multiplicative booster,
 * and Update times the booster out and settles pending combo cancels. Save, PlayerDie and
 * RefreshLastResults write checkpoint rewards, high scores and the static result tables, and Reset
 * clears the per-run state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityHelpers;

/// <summary>
/// Unity component used as a singleton through Instance; Awake keeps the first one alive across
/// scene loads and destroys any later copy.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    #region variables
    /// <summary>
    /// Mission id under which PlayerDie reads and writes the endless-mode high score; it is
    /// assigned in the static constructor.
    /// </summary>
    public static readonly int SHIP_ENDLESS_MISSION;

    /// <summary>
    /// Results of the last finished run, rebuilt by RefreshLastResults; the "PreviousHighScore"
    /// entry is carried over each time the table is rebuilt.
    /// </summary>
    public static Dictionary<string, float> lastResults;
    public static Dictionary<string, string> lastWeapons;

    /// <summary>
    /// ObscuredPrefs keys behind the AuthInProgres and WasAuthorized flags.
    /// </summary>
    private static readonly string authInProgressKey;
    private static readonly string wasAuthorizedKey;

    /// <summary>
    /// Checkpoint reward computed by Save; NextCheckpoint and Reset set it back to 0.
    /// </summary>
    [HideInInspector] public float RewardForCurrentCompletedLevel;
    public int bonusZoneCoinsValue = 10;

    public float comboMultiplierIncrease = 0.1f;
    public int comboMultiplierStartCount = 2;
    /// <summary>
    /// Grace time in seconds that Update uses to decide whether a miss really ends the active
    /// combo.
    /// </summary>
    public float comboQuickShootingSecureTime = 0.3f;
    private float _stageScore;
    private int amountOfCompletedLevels;

    private bool checkCombo;
    public CoinBooster coinBoosterItem;
    public string coinsCollectedEvent;
    private bool comboActive;
    private float comboCancelTime;
    private int comboCurrentKillCount;
    private float comboCurrentMultiplier;
    private float comboKillScore;
    [HideInInspector] public UILabel comboLabel;
    private int comboLengthCount;
    [HideInInspector] public UISmoothShowAndHide comboPanel;
    private int combosCount;
    public Checkpoint currentCheckpoint;
    private int currentHeadShotMultiplierCounter;

    /// <summary>
    /// A value of -1 means the headshot streak has not started. HeadshotHit and
    /// ScoreMultiplierWillIncreaseWithHeashot move it to 0 on first use, and it then indexes the
    /// balance list of headshots needed per step.
    /// </summary>
    private int currentHeadShotMultiplierIndex = -1;
    private LocationInfo currentLocation;
    private bool desertEagleUsed;
    private int dieCount;
    private int disappearingEnemiesKillCount;
    private float disappearingKillScore;
    private float distancePassed;
    /// <summary>
    /// Kill counts keyed by enemy stats group name, stored as boxed ints and incremented in
    /// EnemyNormalKill.
    /// </summary>
    private Hashtable enemiesKillsGroups = new Hashtable();
    private int flyingObjectHitCount;
    private float flyingObjectHitScore;
    private bool firstUpdate = true;
    public float flyingObjectHitBonus = 20f;

    public float headShotBonus = 10f;
    public float headShotKillBonus = 50f;
    private int headshotCount;
    private float headshotHitScore;
    private int headshotKillCount;
    private int helmetShootsCount;
    private int hitCount;
    private int hostageHitCount;
    private int hostageKillCount;
    private float hostageKillScore;
    public float hostageKillPunishment = 1000f;
    public float hostageRescuedBonus = 1000f;
    private float hostageRescuedScore;
    private int hostageSavedCount;

    [HideInInspector] public bool IsHighScore;
    private float lastComboHitTime;
    public float killDisappearingEnemyMultiplier = 2.5f;
    public int locationsCount = 3;
    private int locationComboMultiplier;
    private bool locationCompleted;
    private bool locationStartedFromBegin;
    private bool loginInProgress;
    private int longestCombo;
    private int missCount;
    public bool multiBulletShot;
    private float normalKillScore;
    [HideInInspector] public Delegate OnLoggedInAction;
    [HideInInspector] public Delegate OnLoggedOutAction;
    [HideInInspector] public Delegate OnLoginFail;
    /// <summary>
    /// A non-zero value means paused; Pause sets it to 1 and Resume to 0, so calls do not nest.
    /// </summary>
    private int pause;
    public float pointsForMeter = 1f;
    private int playerHitCount;
    private PlayerWeapon playerWeapon;
    private float pointsForDistance;
    private float progresToNextMultiplierIncrease;
    private int reloadCount;
    private int reviveCount;
    private ScoreBooster scoreBooster;
    /// <summary>
    /// Seconds the current booster has run, counted only while shooting is enabled and boosts are
    /// not paused.
    /// </summary>
    private float scoreBoosterelapsed;

    public ScoreBooster scoreBoosterItem;
    [HideInInspector] public UIText scoreLabel;
    private Animation scoreLabelAnimation;

    [HideInInspector] public UIText scoreMultiplierLabel;
    [HideInInspector] public UISlider scoreMultiplierSlider;
    private string secondaryWeaponUsed = string.Empty;
    private int shootCount;
    /// <summary>
    /// Additive part of the multiplier; additive boosters add and remove their Multiplier here, and
    /// Reset sets it to 0.
    /// </summary>
    private float temporaryScoreMultiplier;

    private int usedAwsomeAmmoCount;
    private int usedDieHardCount;

    private int usedKevlarCount;
    private int usedMedikitCount;

    private int usedMegaClipCount;
    private int usedPowerupsCount;

    private int usedSlowMotionCount;

    #endregion

    /// <summary>
    /// Runs once before the type is first used and clears Instance, so the first Awake claims the
    /// singleton.
    /// </summary>
    static ScoreManager()
    {
        SHIP_ENDLESS_MISSION = 29999;
        authInProgressKey = "authInProgress";
        wasAuthorizedKey = "wasAuthorize";

        Instance = null;
    }

    #region properties

    /// <summary>
    /// Set by RefreshCoinBooster from whether the player owns at least one coinBoosterItem; every
    /// coin tally checks it before multiplying.
    /// </summary>
    public bool CoinBoosterPurchased { get; private set; }

    /// <summary>
    /// Setting the label refreshes it at once, so it shows the current multiplier.
    /// </summary>
    public UIText ScoreMultiplierLabel
    {
        get => scoreMultiplierLabel;
        set
        {
            scoreMultiplierLabel = value;
            UpdateMultiplierScoreLabel();
        }
    }

    public int KillCount { get; private set; }
    public int RescueCount { get; private set; }
    public int CoinsCollected { get; private set; }
    public int CoinsCollectedEnemies { get; private set; }
    public int CoinsCollectedHostages { get; private set; }

    public int HeadshotNum => headshotCount;
    public int HeadshotKillNum => headshotKillCount;

    public int ReviveCount => reviveCount;

    public int EaglesCollected { get; private set; }

    public int BossKilledCount { get; private set; }

    public int ItemsCollected { get; set; }

    public int GrenadeCount { get; private set; }
    public int MissileCount { get; private set; }
    public int CoinsHit { get; private set; }

    public float GetStageScore { get { return stageScore; } }

    /// <summary>
    /// Every assignment, including a reset to 0, refreshes the label and dispatches the change. For
    /// example, 100 to 117 dispatches 17, and Reset from 250 dispatches -250.
    /// </summary>
    private float stageScore
    {
        get => _stageScore;
        set
        {
            float delta = value - _stageScore;

            _stageScore = value;

            UpdateScoreLabel();

            Evt<float>.Dispatch("scoreChanged", delta);
        }
    }

    /// <summary>
    /// Base multiplier kept in persistent data; writing it saves through PersistentDataAccessors
    /// and refreshes the label.
    /// </summary>
    public float PersistenScoreMultiplier
    {
        get => PersistentDataAccessors.ScoreMultiplier();
        set
        {
            PersistentDataAccessors.SetScoreMultiplier(value);
            UpdateMultiplierScoreLabel();
        }
    }

    public float TemporaryScoreMultiplier
    {
        get => temporaryScoreMultiplier;
        set
        {
            temporaryScoreMultiplier = value;
            UpdateMultiplierScoreLabel();
        }
    }

    /// <summary>
    /// Computed as (persistent + temporary) times the booster's Multiplier when the booster is
    /// multiplicative, otherwise times 1. For example, persistent 1, temporary 0.5 and a
    /// multiplicative booster of 2 give 3.
    /// </summary>
    public float ScoreMultiplier
    {
        get
        {
            var bosterMultiplier = 1f;
            if (scoreBooster != null && scoreBooster.IsMultiplier)
                bosterMultiplier = scoreBooster.Multiplier;

            return (PersistenScoreMultiplier + TemporaryScoreMultiplier) * bosterMultiplier;
        }
    }

    public bool CheckpointIsCompleted { get; private set; }
    public float StageScore => stageScore;
    public float MissionScore { get; private set; }

    public static ScoreManager Instance { get; private set; }

    public bool paused => pause > 0;

    /// <summary>
    /// Backed by ObscuredPrefs, where a missing key reads as false; the setter writes and saves
    /// only when the stored value changes.
    /// </summary>
    private bool AuthInProgres
    {
        get
        {
            return ObscuredPrefs.HasKey(authInProgressKey) ? ObscuredPrefs.GetInt(authInProgressKey) != 0 : false;
        }
        set
        {
            if (AuthInProgres != value)
            {
                ObscuredPrefs.SetInt(authInProgressKey, value ? 1 : 0);
                ObscuredPrefs.Save();
            }
        }
    }

    private bool WasAuthorized
    {
        get
        {
            return ObscuredPrefs.HasKey(wasAuthorizedKey) ? ObscuredPrefs.GetInt(wasAuthorizedKey) != 0 : false;
        }
        set
        {
            if (WasAuthorized != value)
            {
                ObscuredPrefs.SetInt(wasAuthorizedKey, value ? 1 : 0);
                ObscuredPrefs.Save();
            }
        }
    }

    #endregion

    #region methods

    /// <summary>
    /// Call after the coin booster item count may have changed; Start calls it once.
    /// </summary>
    public void RefreshCoinBooster()
    {
        CoinBoosterPurchased = PersistentDataAccessors.AmountOfItem(coinBoosterItem) > 0;
    }

    /// <summary>
    /// Keeps the earlier "PreviousHighScore" value, or 0 if there is none, and rebuilds both static
    /// tables from the current run. The primary weapon entry depends only on whether
    /// DesertEagleUsed was called.
    /// </summary>
    public void RefreshLastResults()
    {
        var previousHighScore = 0f;
        if (lastResults != null)
            lastResults.TryGetValue("PreviousHighScore", out previousHighScore);
        lastResults = new Dictionary<string, float>();
        lastWeapons = new Dictionary<string, string>();

        lastResults.Add("PreviousHighScore", previousHighScore);
        lastResults.Add("StageScore", StageScore);
        lastResults.Add("CoinsCollectedEnemies", CoinsCollectedEnemies);
        lastResults.Add("CoinsCollectedHostages", CoinsCollectedHostages);
        lastResults.Add("CoinsCollected", CoinsCollected);
        lastResults.Add("KillCount", KillCount);
        lastResults.Add("RescueCount", RescueCount);
        lastWeapons.Add("PrimaryWeapon", desertEagleUsed ? "Desert Eagle" : "M9");
        lastWeapons.Add("SecondaryWeapon", secondaryWeaponUsed);
    }

    /// <summary>
    /// Scales raw points by the score multiplier plus the current rank's addScore, so the rank
    /// bonus adds to the multiplier. For example, 10 points with multiplier 1.5 and addScore 0.2
    /// add 17; with no rank info the bonus is 0.
    /// </summary>
    public void AddToStageScore(float value)
    {
        var rank = TaskManager.GetCurrentRankInfo();
        var rankMultiplier = 0f;
        if (rank != null)
            rankMultiplier = rank.addScore;

        stageScore += value * (ScoreMultiplier + rankMultiplier);
    }

    /// <summary>
    /// Replaces the active booster, which must not be null. If the old booster is additive, its
    /// Multiplier is first removed from TemporaryScoreMultiplier; a new additive booster then adds
    /// its own, while a multiplicative one acts through ScoreMultiplier. The timer restarts at 0
    /// and the method always returns true.
    /// </summary>
    public bool ApplyScoreBooster(ScoreBooster booster)
    {
        if (scoreBooster != null && !scoreBooster.IsMultiplier)
            TemporaryScoreMultiplier -= scoreBooster.Multiplier;

        scoreBooster = booster;

        if (!scoreBooster.IsMultiplier)
            TemporaryScoreMultiplier += scoreBooster.Multiplier;

        scoreBoosterelapsed = 0f;

        return true;
    }

    /// <summary>
    /// Called from Update on each unpaused frame. It advances the booster timer and dispatches
    /// elapsed/DurationR under "&lt;itemKey&gt;_timeUpdate", so 5 s into a 20 s booster sends 0.25.
    /// Once the duration is reached it dispatches "&lt;itemKey&gt;_end", removes an additive
    /// booster's share and clears the booster.
    /// </summary>
    private void UpdateScoreBooster()
    {
        ProvidePlayerWeapon();

        if (playerWeapon != null && playerWeapon.ShootingEnabled)
            if (scoreBooster != null && !MonoSingleton<PlayerManager>.instance.boostsArePaused)
            {
                scoreBoosterelapsed += Time.deltaTime;
                Evt<float>.Dispatch(scoreBooster.itemKey + "_timeUpdate",
                    scoreBoosterelapsed / scoreBooster.DurationR);
                if (scoreBoosterelapsed >= scoreBooster.DurationR)
                {
                    Evt.Dispatch(scoreBooster.itemKey + "_end");

                    if (!scoreBooster.IsMultiplier)
                        TemporaryScoreMultiplier -= scoreBooster.Multiplier;

                    scoreBooster = null;
                    UpdateMultiplierScoreLabel();
                }
            }
    }

    public void SetCurrentLocation(LocationInfo value)
    {
        currentLocation = value;
    }

    /// <summary>
    /// Returns -1 when no location or no checkpoint is set.
    /// </summary>
    public int IndexOfCurrentCheckpoint()
    {
        if (currentLocation != null && currentCheckpoint != null)
            return currentLocation.IndexOfCheckpoint(currentCheckpoint.data);
        return -1;
    }

    public void ShowLeaderboards()
    {
        DDebug.Log("ShowLeaderboards");
    }

    public void ShowAchievements()
    {
        DDebug.Log("ShowAchievements");
    }

    public bool IsLoggedIn()
    {
        if (loginInProgress)
            return false;

        var result = false;

        DDebug.Log("IsLoggedIn = " + result);

        return result;
    }

    public bool IsLoginInProgres()
    {
        return loginInProgress;
    }

    /// <summary>
    /// Only marks the login as started, both in memory and in persisted prefs; OnAuthSuccess,
    /// OnAuthFail or the silent login timeout clear it.
    /// </summary>
    public void Login()
    {
        if (!loginInProgress)
        {
            DDebug.Log("Login");

            loginInProgress = true;
            AuthInProgres = true;
        }
    }

    /// <summary>
    /// Does nothing while a login is in progress.
    /// </summary>
    public void Logout()
    {
        if (!loginInProgress)
        {
            DDebug.Log("Logout");
            WasAuthorized = false;
        }
    }

    public void CollectItem()
    {
        ItemsCollected += 1;
    }

    /// <summary>
    /// Coins are first multiplied by the booster, truncated to int, when it is purchased.
    /// CoinsCollected then gets the rank addGold bonus, while SoftCurrency gets the boosted value
    /// without it. For example, 3 coins, booster 2 and addGold 0.5 add 9 to CoinsCollected and 6 to
    /// SoftCurrency. The new total is dispatched on coinsCollectedEvent.
    /// </summary>
    public void CollectCoin(int collectedValue = 1)
    {
        if (CoinBoosterPurchased)
            collectedValue *= (int) coinBoosterItem.multiplier;

        var rank = TaskManager.GetCurrentRankInfo();
        var rankMultiplier = 0f;
        if (rank != null)
            rankMultiplier = rank.addGold;

        CoinsCollected += (int) (collectedValue * (1f + rankMultiplier));
        UserPreferences.SoftCurrency += collectedValue;

        Evt<int>.Dispatch(coinsCollectedEvent, CoinsCollected);
    }

    /// <summary>
    /// Each medal adds one unit of hard currency and counts toward EaglesCollected.
    /// </summary>
    public void CollectMedal()
    {
        UserPreferences.HardCurrency += 1;
        EaglesCollected += 1;
    }

    /// <summary>
    /// Resets the time scale, then, guarded by a one-time ObscuredPrefs flag, restores both
    /// currencies to their defaults. Both steps run even in a duplicate that is about to be
    /// destroyed.
    /// </summary>
    private void Awake()
    {
        TimeScale.scale = 1.0f;

        if (ObscuredPrefs.GetInt("0.22.0 - reset", 0) == 0)
        {
            ObscuredPrefs.SetInt("0.22.0 - reset", 1);

            UserPreferences.SoftCurrency = UserPreferences.defaultSoftCurrency;
            UserPreferences.HardCurrency = UserPreferences.defaultHardCurrency;

            ObscuredPrefs.Save();
        }

        // A duplicate moves the existing instance under its own parent and destroys itself, so
        // only the first manager survives and keeps its state.
        if (Instance != null)
        {
            Instance.gameObject.transform.parent = gameObject.transform.parent;
            Destroy(gameObject);
            return;
        }

        loginInProgress = false;

        var playerGameServicesSigned = false;

        DDebug.Log("Player is signed=" + playerGameServicesSigned);

        // Survives scene loads, so counters persist until Reset is called.
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }


    /// <summary>
    /// Clears the singleton only if this object is it, so destroying a duplicate leaves Instance
    /// intact.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Clears only the in-memory login flag and leaves the persisted AuthInProgres value as it was,
    /// then notifies OnLoginFail if it is set.
    /// </summary>
    private void OnGooglePlayServicesSilentLoginTimeout()
    {
        loginInProgress = false;
        if (OnLoginFail != null)
            OnLoginFail();
    }

    /// <summary>
    /// Persists the authorized state, clears both progress flags, then notifies OnLoggedInAction if
    /// it is set.
    /// </summary>
    private void OnAuthSuccess(string userId)
    {
        DDebug.Log("OnAuthSuccess userId='" + userId + "'");

        WasAuthorized = true;
        AuthInProgres = false;
        loginInProgress = false;
        if (OnLoggedInAction != null)
            OnLoggedInAction();
    }

    /// <summary>
    /// Logs the message and clears both progress flags without touching WasAuthorized, then
    /// notifies OnLoginFail.
    /// </summary>
    private void OnAuthFail(string message)
    {
        TestFlightUnity.PassCheckpointWithLogError("Can't auth, message: " + message);

        AuthInProgres = false;
        loginInProgress = false;
        if (OnLoginFail != null)
            OnLoginFail();
    }

    /// <summary>
    /// Clears both persisted flags but not loginInProgress, then notifies OnLoggedOutAction.
    /// </summary>
    private void OnAuthSignOut()
    {
        DDebug.Log("OnAuthSignOut");

        AuthInProgres = false;
        WasAuthorized = false;
        if (OnLoggedOutAction != null)
            OnLoggedOutAction();
    }

    public void PlayerBoughtWeapon(WeaponItem item)
    {
    }

    public void PlayerBoughtWeaponUpgrade(WeaponItem item)
    {
        var a = PersistentDataAccessors.IsItemUpgraded(item, GameConsts.UPGRADE_NAME_DAMAGE);
        var b = PersistentDataAccessors.IsItemUpgraded(item, GameConsts.UPGRADE_NAME_CLIP_CAPACITY);
        var c = PersistentDataAccessors.IsItemUpgraded(item, GameConsts.UPGRADE_NAME_RELOAD_TIME);
        if (a < item.upgradesDamage.Length && b < item.upgradesClipCapacity.Length && c >= item.upgradesReloadTime.Length)
        {
        }
    }

    public void UpdateAchievements()
    {
        if (KillCount > 0)
        {
        }

        if (hostageSavedCount > 0)
        {
        }
    }

    /// <summary>
    /// Clears per-run counters, scores, headshot progress and booster state; reviveCount is kept
    /// unless cleanReviveCounter is true. Assigning stageScore and TemporaryScoreMultiplier here
    /// also refreshes both labels and dispatches the score delta.
    /// </summary>
    public void Reset(bool cleanReviveCounter = false)
    {
        enemiesKillsGroups = new Hashtable();

        if (cleanReviveCounter)
            reviveCount = 0;

        hostageSavedCount = 0;
        shootCount = 0;
        hitCount = 0;
        missCount = 0;
        hostageHitCount = 0;
        headshotCount = 0;
        headshotKillCount = 0;
        KillCount = 0;
        hostageKillCount = 0;
        disappearingEnemiesKillCount = 0;
        longestCombo = 0;
        combosCount = 0;
        comboLengthCount = 0;
        flyingObjectHitCount = 0;
        distancePassed = 0f;
        reloadCount = 0;
        dieCount = 0;
        playerHitCount = 0;
        helmetShootsCount = 0;
        usedPowerupsCount = 0;
        usedMedikitCount = 0;
        usedDieHardCount = 0;
        usedAwsomeAmmoCount = 0;
        usedMegaClipCount = 0;
        usedSlowMotionCount = 0;

        CoinsCollected = 0;
        CoinsCollectedEnemies = 0;
        CoinsCollectedHostages = 0;

        MissionScore = 0;
        stageScore = 0;
        normalKillScore = 0;
        disappearingKillScore = 0;
        comboKillScore = 0;
        hostageRescuedScore = 0;
        RescueCount = 0;
        hostageKillScore = 0;
        headshotHitScore = 0;
        flyingObjectHitScore = 0;
        pointsForDistance = 0;

        amountOfCompletedLevels = 0;
        locationComboMultiplier = 0;

        CheckpointIsCompleted = false;
        locationCompleted = false;

        RewardForCurrentCompletedLevel = 0.0f;

        progresToNextMultiplierIncrease = 0f;
        currentHeadShotMultiplierCounter = 0;
        currentHeadShotMultiplierIndex = -1;

        TemporaryScoreMultiplier = 0;
        scoreBooster = null;

        desertEagleUsed = false;
        secondaryWeaponUsed = string.Empty;

        EaglesCollected = 0;
        BossKilledCount = 0;

        ItemsCollected = 0;
        GrenadeCount = 0;
        MissileCount = 0;
        CoinsHit = 0;
    }

    public void ResetForLevelEnd()
    {
    }

    public void CoinHit()
    {
        CoinsHit++;
    }

    /// <summary>
    /// A Bullet marked as a missile counts as a missile; anything else, including a collider
    /// without a Bullet, counts as a grenade.
    /// </summary>
    public void GrenadeHit(GameObject collider)
    {
        var bulletInfo = collider.GetComponent<Bullet>();
        if (bulletInfo != null && bulletInfo.isMissile)
            MissileCount++;
        else
            GrenadeCount++;
    }

    public void MissileHit()
    {
        MissileCount++;
    }

    /// <summary>
    /// Ends the combo and restarts the count of chained checkpoints that Save uses for the combo
    /// reward. The stored endless high score goes into lastResults before RefreshLastResults, which
    /// carries it into the rebuilt table. A higher stageScore then becomes the new stored best and
    /// is sent through NetLogic with the player's rank.
    /// </summary>
    public void PlayerDie()
    {
        TestFlightUnity.PassCheckpoint("Player died");

        CancelCombo();

        amountOfCompletedLevels = 0;
        locationComboMultiplier = 0;

        CheckpointIsCompleted = false;
        locationCompleted = false;

        if (lastResults == null) lastResults = new Dictionary<string, float>();
        var score = (int) PersistentDataAccessors.GetMissionHighScore(SHIP_ENDLESS_MISSION);
        if (lastResults.ContainsKey("PreviousHighScore")) lastResults["PreviousHighScore"] = score;
        else
            lastResults.Add("PreviousHighScore", score);

        RefreshLastResults();

        // The stored best is truncated to int before the comparison, so a stage score of 120.5
        // beats a stored 120.
        if (score < stageScore)
        {
            PersistentDataAccessors.SetMissionHighScore(SHIP_ENDLESS_MISSION, stageScore);
            NetLogic.Instance.SendBestScoreRequest((int) stageScore,
                PersistentDataAccessors.UserMilitaryRank);
        }
    }

    /// <summary>
    /// Adds the stage score to MissionScore on every call. When a checkpoint is complete and both
    /// location and checkpoint are set, it pays the checkpoint reward, marks the checkpoint
    /// completed and records level and mission high scores. IsHighScore is judged against the level
    /// score stored before this write.
    /// </summary>
    public void Save()
    {
        MissionScore += stageScore;

        var rewAwardedForComplete = 0f;
        if (CheckpointIsCompleted)
        {
            if (currentLocation == null || currentCheckpoint == null)
            {
                return;
            }

            DDebug.Log("Checkpoint COMPLETED: " + currentCheckpoint.data);


            // Non-positive checkpoint values fall back to the location defaults. For example,
            // reward 100, comboReward 20 and three chained checkpoints give 100 + 20 * 2 = 140.
            var reward = currentCheckpoint.data.reward > 0
                ? currentCheckpoint.data.reward
                : currentLocation.defaultLevelReward;
            var comboReward = currentCheckpoint.data.comboReward > 0
                ? currentCheckpoint.data.comboReward
                : currentLocation.defaultComboReward;
            var stageReward = reward + comboReward * (amountOfCompletedLevels - 1);
            RewardForCurrentCompletedLevel = stageReward;

            currentCheckpoint.SetCompleted();
            currentCheckpoint.SetRecentlyCompleted(true);

            var levelHS = PersistentDataAccessors.GetLevelHighScore(currentLocation.LocationIndex,
                currentCheckpoint.data);
            IsHighScore = levelHS < stageScore;

            PersistentDataAccessors.SetLevelHighScore(currentLocation.LocationIndex, currentCheckpoint.data, stageScore);

            PersistentDataAccessors.SetMissionHighScore(currentLocation.LocationIndex, MissionScore);
        }
    }

    /// <summary>
    /// Zeroes the score for the next checkpoint, which dispatches a negative scoreChanged delta;
    /// MissionScore keeps the sum built by Save.
    /// </summary>
    public void NextCheckpoint()
    {
        stageScore = 0;

        RewardForCurrentCompletedLevel = 0;
    }

    /// <summary>
    /// Caches the label animation and fills the multiplier and combo UI once.
    /// </summary>
    private void Start()
    {
        if (scoreLabel != null) scoreLabelAnimation = scoreLabel.gameObject.GetComponent<Animation>();
        UpdateMultiplierScoreLabel();
        UpdateComboLabel();
        ProvidePlayerWeapon();
        RefreshCoinBooster();
    }

    /// <summary>
    /// Finds the weapon lazily through the object named "PlayerManager" and tries again on each
    /// call until it is found.
    /// </summary>
    private void ProvidePlayerWeapon()
    {
        if (playerWeapon == null)
        {
            var g = GameObject.Find("PlayerManager");
            if (g != null) playerWeapon = g.GetComponent<PlayerManager>().CameraControllerOwner.GetComponent<PlayerWeapon>();
        }
    }

    public void Pause()
    {
        pause = 1;
    }

    public void Resume()
    {
        pause = 0;
    }

    /// <summary>
    /// Refreshes the multiplier label on the first frame, then, unless paused, ticks the booster
    /// and settles any pending combo cancel.
    /// </summary>
    private void Update()
    {
        if (firstUpdate)
        {
            firstUpdate = false;
            UpdateMultiplierScoreLabel();
        }

        if (paused)
            return;

        UpdateScoreBooster();

        // A pending cancel, set by Miss or HostageHit, waits until no hit has landed for
        // comboQuickShootingSecureTime, and without multiBulletShot the combo is then cancelled.
        // With multiBulletShot it is cancelled only once that time has also passed since the
        // request, and only if the request and the last hit are more than that time apart. A hit
        // close to the miss drops the request instead: with 0.3 s, a miss at 10.0 and a hit at
        // 10.1 keep the combo.
        if (checkCombo)
            if (comboActive)
                if (Time.time - lastComboHitTime > comboQuickShootingSecureTime)
                    if (multiBulletShot)
                    {
                        if (Time.time - comboCancelTime > comboQuickShootingSecureTime)
                            if (Mathf.Abs(comboCancelTime - lastComboHitTime) > comboQuickShootingSecureTime)
                                CancelCombo();
                            else
                                checkCombo = false;
                    }
                    else
                    {
                        CancelCombo();
                        checkCombo = false;
                    }
    }

    /// <summary>
    /// Adds the active combo's kill count to the total and the longest-combo record and hides the
    /// panel; only CancelCombo clears the kill count itself.
    /// </summary>
    public void FinishCombo()
    {
        if (comboActive)
        {
            comboLengthCount += comboCurrentKillCount;

            if (comboCurrentKillCount > longestCombo)
                longestCombo = comboCurrentKillCount;

            if (comboPanel != null && comboPanel.enabled)
                comboPanel.Hide();

            comboActive = false;
        }
    }

    /// <summary>
    /// Drops the current combo without recording any statistics.
    /// </summary>
    public void CancelCombo()
    {
        comboCurrentKillCount = 0;
        comboCurrentMultiplier = 0;
        comboActive = false;

        if (comboPanel != null && comboPanel.enabled)
            comboPanel.Hide();
    }

    /// <summary>
    /// Requests a cancel timed from now, which Update settles later; it has no effect when no combo
    /// is active.
    /// </summary>
    private void CheckComboCancel()
    {
        if (comboActive)
        {
            comboCancelTime = Time.time;
            checkCombo = true;
        }
    }

    private void UpdateComboHitTime()
    {
        lastComboHitTime = Time.time;
    }

    /// <summary>
    /// Counts chained checkpoints for Save's combo reward and marks the checkpoint complete;
    /// PlayerDie and Reset clear both.
    /// </summary>
    public void CheckpointComplete()
    {
        amountOfCompletedLevels++;

        CheckpointIsCompleted = true;
        locationCompleted = false;
    }

    public void LocationComplete(bool fromBegin)
    {
        locationComboMultiplier++;

        locationCompleted = true;
        locationStartedFromBegin = fromBegin;
    }

    public void Reload()
    {
        reloadCount++;
    }

    public void Revive()
    {
        reviveCount++;
    }

    #region Player events methods

    public void Shoot()
    {
        shootCount++;
    }

    public void Miss()
    {
        missCount++;
        CheckComboCancel();
    }

    public void EnemyNormalHit()
    {
        hitCount++;
        UpdateComboHitTime();
    }

    /// <summary>
    /// Predicts, without changing the counter, whether the next headshot completes the current
    /// step; a limit of 0 is treated as 1.
    /// </summary>
    public bool ScoreMultiplierWillIncreaseWithHeashot()
    {
        if (currentHeadShotMultiplierIndex == -1)
        {
            currentHeadShotMultiplierIndex = 0;
            currentHeadShotMultiplierCounter = 0;
        }

        var balanceVariants = MonoSingleton<PlayerManager>.instance.balance.scoreMultiplierIncreaseForHeadshots;

        var headshotsLimit = balanceVariants[currentHeadShotMultiplierIndex];
        if (headshotsLimit == 0)
            headshotsLimit = 1;

        return currentHeadShotMultiplierCounter + 1 >= headshotsLimit;
    }

    /// <summary>
    /// Adds the headshot bonus and advances the streak, and needs scoreMultiplierSlider assigned.
    /// When the counter reaches the step's limit, it fills the slider and plays a delayed fade that
    /// later empties it. It also uses a free scoreBoosterItem and moves to the next step, staying
    /// on the last one; otherwise the slider shows counter/limit. For example, with limits [3, 5],
    /// hits one and two show 1/3 and 2/3, and the third completes the step, after which 5 are
    /// needed.
    /// </summary>
    public void HeadshotHit()
    {
        hitCount++;
        headshotCount++;
        UpdateComboHitTime();

        AddToStageScore(headShotBonus);
        headshotHitScore += headShotBonus;

        if (currentHeadShotMultiplierIndex == -1)
        {
            currentHeadShotMultiplierIndex = 0;
            currentHeadShotMultiplierCounter = 0;
        }

        var balanceVariants = MonoSingleton<PlayerManager>.instance.balance.scoreMultiplierIncreaseForHeadshots;

        var headshotsLimit = balanceVariants[currentHeadShotMultiplierIndex];
        if (headshotsLimit == 0)
            headshotsLimit = 1;

        currentHeadShotMultiplierCounter += 1;
        {
            var go = scoreMultiplierSlider.foregroundWidget.gameObject;
            // Announces whether the following headshot will complete the step, judged on the
            // counter already incremented.
            if (currentHeadShotMultiplierCounter + 1 >= headshotsLimit)
                Evt.Dispatch("headshotMultiplierWillIncrease");
            else
                Evt.Dispatch("headshotMultiplierNotIncrease");

            if (currentHeadShotMultiplierCounter >= headshotsLimit)
            {
                progresToNextMultiplierIncrease = 1;

                if (go != null
                    && go.GetComponent<UISprite>() != null)
                {
                    // After 2 s the sprite fades out over 0.3 s, and progress returns to 0 unless
                    // something else changed it. Alpha then snaps back to 1 and listeners hear
                    // that the multiplier is no longer rising.
                    var delay = new DelayTime(2);
                    var fadeIn = new FadeUISpriteTo(0, 0.3f);
                    var hideMultiplierImmediately = new Call(delegate
                    {
                        if (progresToNextMultiplierIncrease == 1)
                        {
                            progresToNextMultiplierIncrease = 0;
                            UpdateMultiplierScoreLabel();
                        }
                    });
                    var fadeOut = new FadeUISpriteTo(1, 0f);
                    var notifyMultIsNotIncrease = new Call(delegate { Evt.Dispatch("headshotMultiplierNotIncrease"); });

                    var seqence = new Sequence(new FiniteTimeAction[] {delay, fadeIn, hideMultiplierImmediately, fadeOut,
                        notifyMultIsNotIncrease});
                    seqence.Start(go);
                }

                if (scoreBoosterItem != null)
                    EquipmentManager.Instance.UseFreeItem(scoreBoosterItem);

                currentHeadShotMultiplierCounter = 0;
                currentHeadShotMultiplierIndex = Mathf.Min(currentHeadShotMultiplierIndex + 1, balanceVariants.Count - 1);

                headshotsLimit = balanceVariants[currentHeadShotMultiplierIndex];

                Evt.Dispatch("headshotMultiplierIncrease");
            }
            else
            {
                progresToNextMultiplierIncrease = (float) currentHeadShotMultiplierCounter / headshotsLimit;
                // Stops any fade still running from the last step and restores full alpha, so
                // partial progress stays visible.
                ActionManager.AbortTarget(go);
                var c = go.GetComponent<UIWidget>();
                if (c != null) c.alpha = 1;
            }

            UpdateMultiplierScoreLabel();
        }
    }

    public void UsedPowerupMedikit()
    {
        usedPowerupsCount++;
        usedMedikitCount++;
    }

    public void UsedPowerupDieHard()
    {
        usedPowerupsCount++;
        usedDieHardCount++;
    }

    public void UsedPowerupKevlar()
    {
        usedPowerupsCount++;
        usedKevlarCount++;
    }

    public void UsedPowerupAswsomeAmmo()
    {
        usedPowerupsCount++;
        usedAwsomeAmmoCount++;
    }

    public void UsedPowerupMegaClip()
    {
        usedPowerupsCount++;
        usedMegaClipCount++;
    }

    public void UsedPowerupSlowMotion()
    {
        usedPowerupsCount++;
        usedSlowMotionCount++;
    }

    public void UsedPowerupScoreBooster()
    {
        usedPowerupsCount++;
    }

    public void HelmetshotHit()
    {
        hitCount++;
        UpdateComboHitTime();
    }

    public void FlyingObjectHit()
    {
        flyingObjectHitCount++;
        AddToStageScore(flyingObjectHitBonus);
        flyingObjectHitScore += flyingObjectHitBonus;
        UpdateComboHitTime();
    }

    #endregion

    /// <summary>
    /// Converts metres to points at pointsForMeter; the raw points go to the distance tally and the
    /// scaled ones to the stage score.
    /// </summary>
    public void DistancePassed(float distance)
    {
        distancePassed += distance;
        pointsForDistance += distance * pointsForMeter;
        AddToStageScore(distance * pointsForMeter);
    }

    /// <summary>
    /// Plays the label animation only when the shown integer changes, so gains below one point do
    /// not retrigger it.
    /// </summary>
    private void UpdateScoreLabel()
    {
        if (scoreLabel != null)
        {
            var newScoreStr = ((int) stageScore).ToString();

            if (scoreLabelAnimation != null && scoreLabel.text != newScoreStr)
            {
                scoreLabelAnimation.Rewind();
                scoreLabelAnimation.Play();
            }

            scoreLabel.text = newScoreStr;
        }
    }

    /// <summary>
    /// Shows "#" followed by the multiplier and mirrors streak progress on the slider; without the
    /// label neither is updated.
    /// </summary>
    private void UpdateMultiplierScoreLabel()
    {
        if (scoreMultiplierLabel != null)
        {
            var newText = "#" + ScoreMultiplier;
            scoreMultiplierLabel.text = newText;

            if (scoreMultiplierSlider != null)
                scoreMultiplierSlider.value = progresToNextMultiplierIncrease;
        }
    }

    /// <summary>
    /// The panel appears only from comboMultiplierStartCount kills onward, and the sound index
    /// counts from 0 at that point. For example, a start count of 2 with 4 kills plays sound 2.
    /// </summary>
    private void UpdateComboLabel()
    {
        if (comboActive && comboCurrentKillCount >= comboMultiplierStartCount)
        {
            if (comboLabel != null)
                comboLabel.text = "x" + comboCurrentKillCount;

            if (comboPanel != null && comboPanel.enabled)
            {
                comboPanel.Show();

                var comboPanelScript = comboPanel.GetComponent<GameComboPanel>();

                if (comboPanelScript)
                {
                    var index = comboCurrentKillCount - comboMultiplierStartCount;

                    comboPanelScript.PlayComboSound(index);
                }
            }
        }
        else
        {
            if (comboPanel != null && comboPanel.enabled)
                comboPanel.Hide();
        }
    }

    /// <summary>
    /// Counts the kill even for a null enemy, then returns. A disappearing enemy first earns
    /// KillScore times (multiplier - 1), so with 2.5 and 100 points the kill scores 150 + 100
    /// before scaling. A normal enemy pays GoldKillValue - 1 through CollectCoin, while a boss pays
    /// its full value and adds coinsForBoss to the enemy coin stat. For example, GoldKillValue 3
    /// collects 2 and adds 3 to CoinsCollectedEnemies, or 6 with a booster of 2.
    /// </summary>
    public void EnemyNormalKill(Enemy e)
    {
        KillCount++;

        if (e == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Enemy is null !");
            return;
        }

        if (e.scheduledForDisappear)
        {
            disappearingEnemiesKillCount++;
            var multipliationPoints = e.KillScore * (killDisappearingEnemyMultiplier - 1f);
            AddToStageScore(multipliationPoints);
            disappearingKillScore += multipliationPoints;
        }

        AddToStageScore(e.KillScore);
        normalKillScore += e.KillScore;
        if (enemiesKillsGroups.ContainsKey(e.statsGroupName))
            enemiesKillsGroups[e.statsGroupName] = (int) enemiesKillsGroups[e.statsGroupName] + 1;
        else enemiesKillsGroups[e.statsGroupName] = 1;

        var coins = (int) e.GoldKillValue;
        var extraGoldCoins = 0;
        if (e.boss)
        {
            extraGoldCoins = coins;
            coins += EnemyHitHelpers.coinsForBoss;
        }
        else
        {
            extraGoldCoins = coins - 1;
        }

        CollectCoin(extraGoldCoins);

        if (CoinBoosterPurchased)
            coins *= (int) coinBoosterItem.multiplier;

        CoinsCollectedEnemies += coins;
    }

    /// <summary>
    /// Pays extra gold when the multiplier is above 1. For example, GoldKillValue 4 and
    /// goldMultiplier 1.5 give (int)(4 * 0.5) = 2 coins; nothing is paid when the result is 0 or
    /// less.
    /// </summary>
    public void CollectExtraGoldForKill(float goldMultiplier, Enemy e)
    {
        var coins = (int) (e.GoldKillValue * (goldMultiplier - 1f));
        if (coins > 0)
        {
            DDebug.Log("Extra coins: " + coins);
            CollectCoin(coins);
            CoinsCollectedEnemies += CoinBoosterPurchased ? (int) (coins * coinBoosterItem.multiplier) : coins;
        }
    }

    /// <summary>
    /// Runs the normal kill first, so all kill points, counts and coins apply, then adds the
    /// headshot kill bonus on top.
    /// </summary>
    public void EnemyHeadshotKill(Enemy e)
    {
        EnemyNormalKill(e);
        headshotKillCount += 1;

        AddToStageScore(headShotKillBonus);

        Evt.Dispatch("EnemyHeadshotKill");
    }

    /// <summary>
    /// Records the boss kill for the current location, which must already be set.
    /// </summary>
    public void BossKill(Enemy e)
    {
        PersistentDataAccessors.SetBossKilledInLocation(currentLocation.LocationIndex);
        BossKilledCount += 1;
    }

    /// <summary>
    /// Requests a combo cancel and resets the headshot counter and slider progress, keeping the
    /// current step index.
    /// </summary>
    public void HostageHit(Enemy e)
    {
        DDebug.Log("HostageHit");

        hostageHitCount += 1;

        CheckComboCancel();
        currentHeadShotMultiplierCounter = 0;
        progresToNextMultiplierIncrease = 0f;
        UpdateMultiplierScoreLabel();
    }

    /// <summary>
    /// Only tallies the punishment; the stage score is not reduced here.
    /// </summary>
    public void HostageKill(Enemy e)
    {
        DDebug.Log("HostageKill");
        hostageKillCount += 1;
        hostageKillScore += hostageKillPunishment;
        Evt.Dispatch("HostageKill");
    }

    /// <summary>
    /// Adds the rescue bonus to the score and pays GoldRescueValue when it is positive; the hostage
    /// coin stat records the boosted value.
    /// </summary>
    public void HostageRescue(Enemy e)
    {
        RescueCount += 1;
        AddToStageScore(hostageRescuedBonus);
        hostageRescuedScore += hostageRescuedBonus;
        var coins = (int) e.GoldRescueValue;
        if (coins > 0)
        {
            CollectCoin(coins);
            if (CoinBoosterPurchased)
                coins *= (int) coinBoosterItem.multiplier;
            CoinsCollectedHostages += coins;
        }
    }

    public void DesertEagleUsed()
    {
        desertEagleUsed = true;
    }

    public void SecondaryWeaponUsed(string weaponName)
    {
        secondaryWeaponUsed = weaponName;
    }

    #region latest result section

    /// <summary>
    /// Each ratio returns 0 when its divisor is 0 instead of dividing.
    /// </summary>
    private float GetHitRatio()
    {
        float ratio;

        if (shootCount == 0)
            ratio = 0;
        else
            ratio = (float) hitCount / shootCount;

        return ratio;
    }

    private float GetHeadshotRatio()
    {
        float ratio;

        if (shootCount == 0)
            ratio = 0f;
        else
            ratio = (float) headshotCount / shootCount;

        return ratio;
    }

    private float GetHeadshotKillRatio()
    {
        float ratio;

        if (KillCount == 0)
            ratio = 0f;
        else
            ratio = (float) headshotKillCount / KillCount;

        return ratio;
    }

    /// <summary>
    /// Calls FinishCombo first, so an active combo is included before the average is taken.
    /// </summary>
    private float GetAvargeCompoLength()
    {
        FinishCombo();

        float length;

        if (combosCount == 0)
            length = 0;
        else
            length = (float) comboLengthCount / combosCount;

        return length;
    }

    #endregion

    #endregion

    #region calback delegates

    /// <summary>
    /// Parameterless callback type. Inside this class the name Delegate refers to this type rather
    /// than System.Delegate, and the three login handler fields use it.
    /// </summary>
    public delegate void Delegate();

    #endregion
}
