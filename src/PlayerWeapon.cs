/*
 * Runs the player's weapons: Start builds per-weapon state from the equipped collection, and each
 * unpaused Update ticks the boost timers and cooldowns, advances any aim, switch or reload phase,
 * and fires while shooting is requested. A shot casts rays from the camera and pre-sums damage per
 * enemy so kills can be predicted at once. The visible effects and score handling run later in
 * MakeHit, after a delay that grows with distance. The timed mega clip and the infinity clip
 * overwrite the current clip count with a sentinel and keep the real count in previousBulletsLeft,
 * which boost expiry and weapon switching restore. Once a clip is empty,
 * PerformReloadingAndSwitchingActivities chooses between reloading, popups and switching back to
 * the primary weapon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class PlayerWeapon : MonoBehaviour
{
    /// <summary>
    /// Sentinel clip count written into the current weapon state while a boost is applied. Shoot
    /// skips the decrement whenever a boost covers the current weapon, so the label keeps showing
    /// this value until the real count is restored.
    /// </summary>
    private const int infinityBullets = 666777;
    /// <summary>
    /// Tag carried by the weapon model children of playerBody. Start hides all of them and pairs
    /// each one by name with a collection item.
    /// </summary>
    private const string WeaponTag = "weapon";
    /// <summary>
    /// Suffix added to a weapon's itemKey to form the name of its muzzle child, e.g. key "rifle"
    /// gives "rifle_bulletSource".
    /// </summary>
    private const string BulletSourceTag = "_bulletSource";
    /// <summary>
    /// Set by ShootStart and cleared by ShootStop. Update fires only while it is true and
    /// timeLeftToNextShoot has run out.
    /// </summary>
    public bool ShouldShoot { get; private set; }
    public bool AimPosture { get; private set; }
    public WeaponItem CurrentWeapon { get; private set; }
    public bool CurrentWeaponIsPrimary { get { return currentWeaponIndex == primaryWeaponIndex; } }
    /// <summary>
    /// Readonly and true, so the aim gate in Aim and the switch gate in SwitchIsAvailable always
    /// pass on these two flags.
    /// </summary>
    private readonly bool _aimEnabled = true;
    private readonly bool _switchingEnabled = true;
    private bool _reloadingEnabled = true;
    /// <summary>
    /// The setter writes only _shootingEnabled. _shootingEnabled2 is toggled by the EnableShooting
    /// and DisableShooting events, and shooting needs both to be true.
    /// </summary>
    public bool ShootingEnabled { get { return _shootingEnabled && _shootingEnabled2; } set { _shootingEnabled = value; } }
    private bool _shootingEnabled = true;
    private bool _shootingEnabled2 = true;
    /// <summary>
    /// Reports reloading as enabled only while the primary weapon is the selected target
    /// (switchToPrimary). The setter writes only _reloadingEnabled.
    /// </summary>
    public bool RelaodingEanabled { get { return _reloadingEnabled && switchToPrimary; } set { _reloadingEnabled = value; } }
    /// <summary>
    /// Active timed ammo boost. ApplyAwesomeAmmo sets it and UpdateAwesomeAmmo clears it once its
    /// Duration has elapsed.
    /// </summary>
    public AwesomeAmmoItem ammo = null;
    /// <summary>
    /// Active timed mega clip. While it is non-null, shots consume no bullets on any weapon,
    /// including picked-up ones.
    /// </summary>
    private MegaClipItem clip = null;
    /// <summary>
    /// True once ApplyInfinityClip has run. infinityClip is never set back to null in this class,
    /// so it stays set for the component's lifetime.
    /// </summary>
    public bool InfinityClip
    {
        get { return infinityClip != null; }
    }
    public int InfinityBullets
    {
        get { return infinityBullets; }
    }
    /// <summary>
    /// Unlike clip, the infinity clip covers only the primary and secondary weapons. Every check
    /// pairs it with an index comparison.
    /// </summary>
    private MegaClipItem infinityClip = null;
    /// <summary>
    /// Seconds since the boost was applied. Each Apply call resets it, and it advances only while
    /// shooting is enabled and boosts are not paused.
    /// </summary>
    private float awesomeAmmoElapsed = 0;
    private float megaClipElapsed = 0;
    /// <summary>
    /// The real clip count saved while a boost holds the sentinel in clipBulletsLeft. Boost expiry
    /// or switching away writes it back to the weapon it came from.
    /// </summary>
    private int previousBulletsLeft;

    public float HeadshotDamageMultiplier = 2;

    // extra damage by additional weapon skin
    public float AdditionalSkinDamage()
    {
        // The skin bonus counts only while the secondary weapon is current and Start found a skin
        // for the slot weapon. Example: Damage 10 with skin Damage 3 gives 13 on the secondary and
        // 10 on any other weapon.
        return (currentWeaponIndex == secondaryWeaponIndex && equippedSkin != null) ? equippedSkin.Damage : 0;
    }
    /// <summary>
    /// Make visible on secondary camera only weapons and hand.
    /// </summary>
    private void MakeWeaponsAndHandVisible()
    {
        // Called through the MakeWeaponsAndHandVisible event. It needs the weapons array filled by
        // Start and a SkinnedMeshRenderer on the hand and on every weapon entry.
        var hand = playerBody.FindGameObjectWithNameInChilds("hand");
        var skinnedMeshRenderer = hand.GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRenderer.enabled = true;
        foreach (var weapon in weapons)
        {
            skinnedMeshRenderer = weapon.GetComponent<SkinnedMeshRenderer>();
            skinnedMeshRenderer.enabled = true;
        }
    }
    /// <summary>
    /// Make invisible on secondary camera only weapons and hand.
    /// </summary>
    private void MakeWeaponsAndHandInvisible()
    {
        // Mirror of MakeWeaponsAndHandVisible with the same preconditions. It disables the hand
        // renderer and every weapon's renderer.
        var hand = playerBody.FindGameObjectWithNameInChilds("hand");
        var skinnedMeshRenderer = hand.GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRenderer.enabled = false;
        foreach (var weapon in weapons)
        {
            skinnedMeshRenderer = weapon.GetComponent<SkinnedMeshRenderer>();
            skinnedMeshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Sets property defaults. Awake later overwrites AimPosture with the saved value.
    /// </summary>
    public PlayerWeapon()
    {
        AimPosture = false;
        ShouldShoot = false;
    }

    /// <summary>
    /// Replaces any running ammo boost and restarts its timer instead of extending it. Always
    /// returns true.
    /// </summary>
    public bool ApplyAwesomeAmmo(AwesomeAmmoItem item)
    {
        ammo = item;
        awesomeAmmoElapsed = 0;
        return true;
    }

    /// <summary>
    /// Writes the sentinel into the current clip and restarts the timer. Always returns true.
    /// </summary>
    public bool ApplyMegaClip(MegaClipItem megaClip)
    {
        if (clip == null)
        {
            // The real count is saved only when no mega clip is already active, since otherwise
            // previousBulletsLeft holds it already. It is also skipped when an infinity clip
            // covers a primary or secondary weapon, because that clip stashed the count earlier.
            if (infinityClip == null || currentWeaponIndex != primaryWeaponIndex && currentWeaponIndex != secondaryWeaponIndex)
            {
                previousBulletsLeft = currentWeaponState.clipBulletsLeft;
            }
        }
        // Applying a mega clip while one is active restarts its duration; durations do not stack.
        clip = megaClip;
        megaClipElapsed = 0;
        currentWeaponState.clipBulletsLeft = infinityBullets;
        UpdateBulletsLabel();
        return true;
    }

    public bool ApplyInfinityClip(MegaClipItem megaClip)
    {
        // Save only when no boost is active. If a boost is already
        // active, the clip holds the sentinel and previousBulletsLeft already has the real count.
        if (clip == null && infinityClip == null)
        {
            // Only a primary or secondary count is saved. On a picked-up weapon
            // previousBulletsLeft keeps its old value, yet the sentinel is still written below.
            if (currentWeaponIndex == primaryWeaponIndex || currentWeaponIndex == secondaryWeaponIndex)
            {
                previousBulletsLeft = currentWeaponState.clipBulletsLeft;
            }
        }
        infinityClip = megaClip;
        currentWeaponState.clipBulletsLeft = infinityBullets;
        UpdateBulletsLabel();
        return true;
    }

    /// <summary>
    /// Refills the secondary weapon by a fraction of its capacity taken from the ClipItem powerup.
    /// Example: ClipCapacity 30 and Capaclity 0.5 add 15, capped at 30. Returns false if the
    /// secondary index is out of range or equals the primary index, or if either item is missing.
    /// </summary>
    public bool ApplySecondaryClip()
    {
        if(secondaryWeaponIndex >= 0 && secondaryWeaponIndex < weaponsStates.Count && secondaryWeaponIndex != primaryWeaponIndex)
        {
            ClipItem secondaryItem = EquipmentManager.Instance.GetPowerupItem<ClipItem>();
            WeaponItem weaponItem = collection.items[secondaryWeaponIndex] as WeaponItem;

            if(secondaryItem != null && weaponItem != null)
            {
                WeaponState ws = weaponsStates[secondaryWeaponIndex];

                // While a boost is active and the secondary is current, its clip holds the
                // sentinel. The refill therefore goes into previousBulletsLeft, which is written
                // back when the boost ends or when the player switches away.
                if(clip != null || infinityClip != null)
                {
                    if(currentWeaponIndex == secondaryWeaponIndex)
                    {
                        // The cast truncates: capacity 10 times 0.33 adds 3, not 3.3.
                        previousBulletsLeft += (int)(weaponItem.ClipCapacity * secondaryItem.Capaclity);

                        if(previousBulletsLeft > weaponItem.ClipCapacity)
                            previousBulletsLeft = weaponItem.ClipCapacity;
                    }
                    else
                    {
                        // In every other case the secondary's stored state is refilled directly,
                        // capped at capacity.
                        ws.clipBulletsLeft += (int)(weaponItem.ClipCapacity * secondaryItem.Capaclity);

                        if(ws.clipBulletsLeft > weaponItem.ClipCapacity)
                            ws.clipBulletsLeft = weaponItem.ClipCapacity;
                    }
                }
                else
                {
                    ws.clipBulletsLeft += (int)(weaponItem.ClipCapacity * secondaryItem.Capaclity);

                    if(ws.clipBulletsLeft > weaponItem.ClipCapacity)
                        ws.clipBulletsLeft = weaponItem.ClipCapacity;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reports progress as "&lt;itemKey&gt;_timeUpdate" with elapsed divided by Duration, rising
    /// from 0 to at least 1. It then dispatches "&lt;itemKey&gt;_end" once and clears the boost.
    /// While shooting is disabled or boosts are paused, the timer does not advance.
    /// </summary>
    private void UpdateAwesomeAmmo()
    {
        if (!ShootingEnabled || ammo == null || UnityHelpers.MonoSingleton<PlayerManager>.instance.boostsArePaused)
            return;

        awesomeAmmoElapsed += Time.deltaTime;
        Evt<float>.Dispatch(ammo.itemKey + "_timeUpdate", awesomeAmmoElapsed / ammo.Duration);
        if (awesomeAmmoElapsed >= ammo.Duration)
        {
            Evt.Dispatch(ammo.itemKey + "_end");
            ammo = null;
        }
    }

    /// <summary>
    /// Same timing scheme as UpdateAwesomeAmmo. On expiry the real clip count is restored before
    /// the empty-clip logic runs.
    /// </summary>
    private void UpdateMegaClip()
    {
        if (!ShootingEnabled || clip == null || UnityHelpers.MonoSingleton<PlayerManager>.instance.boostsArePaused)
            return;

        megaClipElapsed += Time.deltaTime;
        Evt<float>.Dispatch(clip.itemKey + "_timeUpdate", megaClipElapsed / clip.Duration);
        if (megaClipElapsed >= clip.Duration)
        {
            Evt.Dispatch(clip.itemKey + "_end");
            clip = null;
            // If an infinity clip still covers the current weapon, the sentinel stays. Otherwise
            // the count saved when the boost began comes back.
            if (infinityClip != null && (currentWeaponIndex == primaryWeaponIndex || currentWeaponIndex == secondaryWeaponIndex))
            {
                currentWeaponState.clipBulletsLeft = infinityBullets;
            }
            else
            {
                currentWeaponState.clipBulletsLeft = previousBulletsLeft;
            }
            UpdateBulletsLabel();
            // The restored count may be zero, which can start a reload, a popup or a switch back
            // to the primary.
            PerformReloadingAndSwitchingActivities();
        }
    }

	/// <summary>
	/// When true, an empty primary reloads on its own in PerformReloadingAndSwitchingActivities.
	/// When false, only the aim sign is hidden and Reload must be called from outside.
	/// </summary>
	public  bool autoReload;
    public GameObject playerBody;
    public Camera playerCamera;
    public Camera playerHandsAndWeaponsCamera;
    public GameObject bullet;
    public SightRedCrossEX sightReadCross;
    public CameraZoomController[] cameraZoomControllers;
    public EnemyHealthBar enemyHpProgressBar;
	
	public  UISmoothShowAndHide reloadNotification;
	public	UISmoothShowAndHide headShootNotification;
	public	UISmoothShowAndHide hostageKilledNotification;
    public GameObject aimSign;
    private AnimationStateController animationController;
    public AudioSource audioSource;

    private PlayerBulletDecals bulletDecals;
    private BloodDecals bloodDecals;
    private Dictionary<GameObject, Material> originalMaterials;
    public Material invisibleMaterial;
    public Animation reloadButtonAnimation;
    public Animation bulletsLeftAnimation;
    public UILabel bulletsLeftLabel;

    private bool aiming;
    private bool reloading;
    [HideInInspector]
    public bool shooting;
    private bool switching;
    private bool switchingFirstPhase;
    /// <summary>
    /// Set by ShootStart and by the reload and switch finishes. The first shot of a burst clears it
    /// and starts the looping shoot sound.
    /// </summary>
    private bool firstShoot;

    // when true, means the shooted must play a echo sound when it's stopped.
    private bool shouldPlayEchoSound = false;

    /// <summary>
    /// Cooldown before the next shot. It counts down in Update, is set to shootDelay after each
    /// shot and to FirstShootDelay after a reload or switch.
    /// </summary>
    private float timeLeftToNextShoot;
    private float timeSinceAimStart;
    private float timeSinceReloadStart;
    private float timeLeftToSetDelayAsFirstShoot;
    private float timeSinceSwitchStart;
    /// <summary>
    /// Seconds an aim toggle blocks the other actions before FinishAim clears the flag.
    /// </summary>
    private const float AIM_TIME = 0.5f;

    public float lastShootingTime;

    /// <summary>
    /// Start never sets this index, so it stays at its inspector or default value. The secondary is
    /// found through the saved weapon slot.
    /// </summary>
    public int primaryWeaponIndex;
    /// <summary>
    /// Index of the saved weapon slot item in the collection. Completing the armory try panel can
    /// reassign it to a picked-up weapon.
    /// </summary>
    private int secondaryWeaponIndex;
    private Fx_MuzzleFlash muzzleFlash;
    public int clipPrice;

    /// <summary>
    /// Wrapped into range in Start, then changed only in StartSwitchSecondPhase.
    /// </summary>
    private int currentWeaponIndex; // active
    /// <summary>
    /// State of the current weapon. Start and StartSwitchSecondPhase keep it in step with
    /// currentWeaponIndex.
    /// </summary>
    private WeaponState currentWeaponState;
    /// <summary>
    /// bulletSources, weapons, specialWeaponsControllers and weaponsStates are parallel to
    /// collection.items and share its indices; Start fills all of them.
    /// </summary>
    private GameObject[] bulletSources;
    private GameObject bulletSource;              //     Where the shots come from.
    private GameObject[] weapons;                 //     All necessary weapons.
    private List<WeaponState> weaponsStates;

    /// <summary>
    /// An entry is null for an ordinary weapon. A non-null controller makes Update fire only at
    /// SpeedIsMax, and it gets the shooting start, stop, shot and hide callbacks.
    /// </summary>
    private SpecialWeaponController[] specialWeaponsControllers = null;
    private SpecialWeaponController currentSpecialWeaponController = null;

    /// <summary>
    /// Owned by this component: CleanCollection destroys it before a fresh one is fetched in Start,
    /// and again in OnDestroy.
    /// </summary>
    private GearItemCollection collection;

    [HideInInspector]
    public WeaponSkin equippedSkin = null;

    public PlayerSoundSet playerSoundSet = null;

    public float mbx = 1;
    public float mbz;
    public float mby;

    /// <summary>
    /// Publishes the camera and blood decals into static EnemyHitHelpers fields, so the last
    /// instance to wake overwrites them. The event registrations here are matched one for one in
    /// UnregisterEvents from OnDestroy.
    /// </summary>
    public void Awake()
    {
		AimPosture = GetSavedAIMState(AimPosture);
        bulletDecals = gameObject.GetComponent<PlayerBulletDecals>();
        bloodDecals = gameObject.GetComponent<BloodDecals>();

        EnemyHitHelpers.playerCamera = playerCamera;
        EnemyHitHelpers.bloodDecals = bloodDecals;

        RegisterEvents();
    }

    /// <summary>
    /// Collection objects come from EquipmentManager and are destroyed here so a replaced
    /// collection does not linger.
    /// </summary>
    private void CleanCollection()
    {
        if (collection != null)
        {
            Destroy(collection);
            collection = null;
        }
    }

    private void OnDestroy()
    {
        CleanCollection();

        UnregisterEvents();
    }

    /// <summary>
    /// Order matters here. The collection must exist before the index is wrapped. All weapon
    /// objects are hidden before the current one is shown. currentWeaponState is assigned before
    /// UpdateBulletsLabel reads it.
    /// </summary>
    private void Start()
    {
        audioSource = gameObject.SafeComponent<AudioSource>();

        CleanCollection();

        collection = EquipmentManager.Instance.GetEquipedWeapons();

        animationController = playerBody.GetComponent<AnimationStateController>();

        if (collection.items.Count > 0)
        {
            // The modulo keeps a preset index in range; for example, 5 with 3 items gives 2.
            currentWeaponIndex = currentWeaponIndex % collection.items.Count;
            CurrentWeapon = collection.items[currentWeaponIndex] as WeaponItem;
        }
        else
        {
            // With no weapons it returns early, so the per-weapon arrays and currentWeaponState
            // stay unset.
            TestFlightUnity.PassCheckpointWithLogError("Weapons settings are empty.");
            return;
        }

        // Enumerating a Transform visits only its direct children. Weapon objects must be
        // immediate children of playerBody to be hidden here and matched below.
        var allChildren = playerBody.transform;
        foreach (Transform child in allChildren)
        {
            if (child.gameObject.tag == WeaponTag)
            {
                child.gameObject.SetActive(false);
            }
        }

        string slotItemName = PersistentDataAccessors.GetEquippedItemInSlot("weapon");

        if (String.IsNullOrEmpty(slotItemName))
        {
            // With nothing in the slot, the secondary index is 0, the same as the default primary
            // index.
            secondaryWeaponIndex = 0;
        }
        else
        {
            secondaryWeaponIndex = 0;
            // Linear search by itemKey. Without a match the index ends at Count, which is logged
            // below.
            while (secondaryWeaponIndex < collection.items.Count)
            {
                if (collection.items[secondaryWeaponIndex].itemKey == slotItemName)
                {
                    break;
                }
                secondaryWeaponIndex++;
            }
            // The skin saved in the armory for the slot's weapon, matched as the armory's stats match it:
            // its first skin unless another is saved.
            WeaponItem slotWeapon = EquipmentManager.Instance.GetWeaponItem(slotItemName);
            // Skins are resolved only for a slot weapon that has at least one available skin.
            if (slotWeapon != null && slotWeapon.availableSkins != null && slotWeapon.availableSkins.Length > 0)
            {
                string skinKey = PersistentDataAccessors.GetEquippedSkin(slotItemName);
                // The saved key is matched against uniqueKey; when nothing matches, the first skin
                // is used instead.
                equippedSkin = Array.Find(slotWeapon.availableSkins, skin => skin.uniqueKey == skinKey) ?? slotWeapon.availableSkins[0];
            }
        }

        // Only logs. Execution continues with the out-of-range index.
        if (secondaryWeaponIndex >= collection.items.Count)
        {
            TestFlightUnity.PassCheckpointWithLogError("Wrong weapon name");
        }

        // The skin's rate bonus applies only to the slot weapon. Example: RateOfFire 10 plus skin
        // 2 gives a delay of 1/12, about 0.083 s, while another weapon with rate 10 gets 0.1 s.
        int skinRateOfFire = equippedSkin != null ? equippedSkin.RateOfFire : 0;
        int i = 0;
        weaponsStates = new List<WeaponState>();
        bulletSources = new GameObject[collection.items.Count];
        weapons = new GameObject[collection.items.Count];
        specialWeaponsControllers = new SpecialWeaponController[collection.items.Count];
        // The foreach casts each item to WeaponItem, so a collection item of another type throws
        // an InvalidCastException.
        foreach (WeaponItem weaponItem in collection.items)
        {
            WeaponState ws = new WeaponState();
            // Every weapon starts with a full clip.
            ws.clipBulletsLeft = weaponItem.ClipCapacity;
            if (slotItemName == weaponItem.itemKey)
            {
                ws.shootDelay = 1.0f / (weaponItem.RateOfFire + skinRateOfFire);
            }
            else
            {
                ws.shootDelay = 1.0f / weaponItem.RateOfFire;
            }
            weaponsStates.Add(ws);
            bulletSources[i] = playerBody.FindGameObjectWithNameInChilds(weaponItem.itemKey + BulletSourceTag);

            // Every child is scanned for each item. If two children share the tag and name, the
            // later one wins.
            foreach (Transform child in allChildren)
            {
                if (child.gameObject.tag == WeaponTag && child.gameObject.name == weaponItem.itemKey)
                {
                    weapons[i] = child.gameObject;
                    specialWeaponsControllers[i] = child.gameObject.GetComponent(typeof(SpecialWeaponController)) as SpecialWeaponController;
                }
            }

            // A missing model or bullet source is only logged, and that index stays null.
            if (weapons[i] == null)
            {
                TestFlightUnity.PassCheckpointWithLogError("Can't find weapon object for weapon '" + weaponItem.itemKey + "', count:" + weapons.Length);
            }

            if (bulletSources[i] == null)
            {
                TestFlightUnity.PassCheckpointWithLogError("Can't find bullet source for weapon '" + weaponItem.itemKey + "'.");
            }

            i++;
        }

        muzzleFlash = gameObject.GetComponent<Fx_MuzzleFlash>();

        // The current weapon's bullet source must exist here. The muzzle effect is a child named
        // "MuzzleFx" found under it.
        bulletSource = bulletSources[currentWeaponIndex];
        muzzleFlash.muzzleFx = bulletSource.FindGameObjectWithNameInChilds("MuzzleFx");
        muzzleFlash.SetReferences();

        if (weapons[currentWeaponIndex] != null)
        {
            weapons[currentWeaponIndex].SetActive(true);
        }
        // A special controller is handed its item before it is used, and again after every switch.
        currentSpecialWeaponController = specialWeaponsControllers[currentWeaponIndex];
        if (currentSpecialWeaponController != null)
        {
            currentSpecialWeaponController.SetItem(CurrentWeapon);
        }

        // Starting animation: idle with the current weapon's animation set.
        animationController.stateAction = "idle";
		animationController.stateWeapon = CurrentWeapon.animationWeaponName;

		UpdateAIMPosture(AimPosture, true);
         
        // Must be assigned before UpdateBulletsLabel, which reads the clip count from it.
        currentWeaponState = weaponsStates[currentWeaponIndex];

        // Static hook through which the hit helpers reach this instance.
        EnemyHitHelpers.playerWeapon = this;
        
        UpdateBulletsLabel();
        
        Unload_unused_animations();
    }

    void Unload_unused_animations()
    {
    }

    private void EnableShooting()
    {
        // Second shooting gate, driven only by events and combined with _shootingEnabled in
        // ShootingEnabled.
        _shootingEnabled2 = true;
    }

    private void DisableShooting()
    {
        _shootingEnabled2 = false;
    }

    /// <summary>
    /// While set, SwitchToSecondary refuses the primary-to-secondary branch; it is toggled by the
    /// LockSecondary and UnlockSecondary events.
    /// </summary>
    private bool secondaryIsLocked = false;
    private void LockSecondary()
    {
        secondaryIsLocked = true;
    }

    private void UnlockSecondary()
    {
        secondaryIsLocked = false;
    }

    private void RegisterEvents()
    {
        // Each event name maps to one handler. UnregisterEvents must pass the same method groups
        // so the same registrations are removed.
        EvtBase<EvtDelegate>.Register("SwitchToSecondaryButton", SwitchToSecondary);
        EvtBase<EvtDelegate>.Register("EnableShooting", EnableShooting);
        EvtBase<EvtDelegate>.Register("DisableShooting", DisableShooting);
        EvtBase<EvtDelegate>.Register("LockSecondary", LockSecondary);
        EvtBase<EvtDelegate>.Register("UnlockSecondary", UnlockSecondary);
        EvtBase<EvtDelegate>.Register("MakeWeaponsAndHandVisible", MakeWeaponsAndHandVisible);
        EvtBase<EvtDelegate>.Register("MakeWeaponsAndHandInvisible", MakeWeaponsAndHandInvisible);
    }

    private void UnregisterEvents()
    {
        EvtBase<EvtDelegate>.Unregister("SwitchToSecondaryButton", SwitchToSecondary);
        EvtBase<EvtDelegate>.Unregister("EnableShooting", EnableShooting);
        EvtBase<EvtDelegate>.Unregister("DisableShooting", DisableShooting);
        EvtBase<EvtDelegate>.Unregister("LockSecondary", LockSecondary);
        EvtBase<EvtDelegate>.Unregister("UnlockSecondary", UnlockSecondary);
        EvtBase<EvtDelegate>.Unregister("MakeWeaponsAndHandVisible", MakeWeaponsAndHandVisible);
        EvtBase<EvtDelegate>.Unregister("MakeWeaponsAndHandInvisible", MakeWeaponsAndHandInvisible);
    }

    void Update()
    {
        // Nothing runs while the player manager is paused, so every timer freezes.
        if (UnityHelpers.MonoSingleton<PlayerManager>.instance.paused)
            return;

        UpdateAwesomeAmmo();

        UpdateMegaClip();

        UpdateSecondaryWeaponColldown();

        // Counters can go slightly below zero. The fire check uses <= 0, and ShootStart clamps
        // them back to 0.
        if (timeLeftToNextShoot > 0)
            timeLeftToNextShoot -= Time.deltaTime;
        if (timeLeftToSetDelayAsFirstShoot > 0)
            timeLeftToSetDelayAsFirstShoot -= Time.deltaTime;
        // Only one phase runs per frame, in priority order: aim, switch, reload, fire.
        if (aiming)
        {
            // An early return here also skips processSwitchSecWeapon for this frame.
            if (shooting)
                return;

            timeSinceAimStart += Time.deltaTime;
            // The aim lock clears after AIM_TIME, about 0.5 s of unpaused time.
            if (timeSinceAimStart > AIM_TIME)
            {
                FinishAim();
            }
        }
        else if (switching)
        {
            if (shooting) // avoid shooting animation at camera
                return;

            timeSinceSwitchStart += Time.deltaTime;
            // A negative switchingCustomTime means the weapon's switchTime is used. The hide phase
            // and the show phase each wait that long, so a 0.4 s switchTime takes about 0.8 s in
            // all, and the show phase uses the new weapon's time.
            if (timeSinceSwitchStart > (switchingCustomTime<0?CurrentWeapon.switchTime:switchingCustomTime))
            {
                if (switchingFirstPhase)
                {
                    StartSwitchSecondPhase();
                }
                else
                {
                    FinishSwitch();
                }
            }
        }
        else if (reloading)
        {
            if (shooting) // avoid shooting animation at camera
                return;

            timeSinceReloadStart += Time.deltaTime;
            // The reload ends after the weapon's ReloadTime; FinishReload then fills the clip.
            if (timeSinceReloadStart > CurrentWeapon.ReloadTime)
            {
                FinishReload();
            }
        }
        else if (ShouldShoot && timeLeftToNextShoot <= 0)
        {
            // Weapons with a spin-up controller fire only once it reports maximum speed.
            if (currentSpecialWeaponController != null)
            {
                if (currentSpecialWeaponController.SpeedIsMax)
                {
                    Shoot();
                }
            }
            else
            {
                Shoot();
            }
        }

        // Runs every unpaused frame after the phase branch, unless one of the early returns above
        // fired.
        processSwitchSecWeapon();
    }

    public bool IsCurrentWeaponTrail(){
        // A weapon picked up through Switch(name), which is neither the primary nor the secondary.
        return  (currentWeaponIndex != primaryWeaponIndex && currentWeaponIndex != secondaryWeaponIndex);
    }

    public bool IsCurrentWeaponSecondary()
    {
        return  currentWeaponIndex == secondaryWeaponIndex;
    }
    

    # region secondary weapon cooldown section

    bool secondaryWeaponColldown = false;
    float secondaryWeaponColldownElapsed = 0;

    /// <summary>
    /// While a weapon other than the secondary is current, the timer counts up to 1 s. It then
    /// resets, clears the flag and dispatches secondaryWeaponCooldownEnd.
    /// </summary>
    void UpdateSecondaryWeaponColldown()
    {
        if(secondaryWeaponColldown && currentWeaponIndex != secondaryWeaponIndex)
        {
            secondaryWeaponColldownElapsed += Time.deltaTime;
            if(secondaryWeaponColldownElapsed >= 1)
            {
                secondaryWeaponColldownElapsed = 0;
                secondaryWeaponColldown = false;
                Evt.Dispatch("secondaryWeaponCooldownEnd");
            }
        }
    }

    #endregion

    /// <summary>
    /// The posture maps to the crouch or stand animation and the action returns to idle. The
    /// instant parameter is not read here.
    /// </summary>
    public void UpdateAIMPosture(bool aimPosture, bool instant = false)
    {
        // fix for shooting sequence animation had been interrupted by AIM sequence - #2114 start
        CancelStopShootingAnimation();
        // fix end

        animationController.statePosture = aimPosture ? "crouch" : "stand";
        // The aim sign is shown unless the player aims with a weapon that hides it, or the reload
        // notification is visible. Example: aiming with alwaysShowSign false hides it; standing
        // shows it.
        animationController.stateAction = "idle";
        if (aimSign != null)
        {
            aimSign.SetActive(!(aimPosture && !CurrentWeapon.alwaysShowSign) && !reloadNotification.IsVisible);
        }
        else
        {
            DDebug.LogWarning("Aim sign was not set.");
        }
        // The new posture is written to prefs on every call, including calls that only reapply the
        // current posture.
        AimPosture = aimPosture;
		SaveAIMState (aimPosture);
    }

	/// <summary>
	/// Stores 1 or 0 under "aimPosture" and saves at once.
	/// </summary>
	public static void SaveAIMState(bool posture)
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("aimPosture", posture ? 1 : 0);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
	}

	/// <summary>
	/// If the key is missing, the default is written and saved, so the first run seeds the stored
	/// value.
	/// </summary>
	public static bool GetSavedAIMState(bool defaultState = false)
	{
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("aimPosture")) 
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("aimPosture") == 1;
		} 
		else 
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("aimPosture", defaultState ? 1 : 0);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			return defaultState;
		}
	}

    /// <summary>
    /// Toggles the posture and blocks other actions for AIM_TIME. Any running aim, reload, switch
    /// or shot ignores the call.
    /// </summary>
    public void Aim()
    {
        if (!_aimEnabled || aiming || reloading || switching || shooting)
            return;

        AimPosture = !AimPosture;

        timeSinceAimStart = 0;
        aiming = true;
		UpdateAIMPosture(AimPosture);
    }

    private void FinishAim()
    {
        aiming = false;
    }

    /// <summary>
    /// Starts a burst. Leftover negative timers are clamped to 0, while a positive cooldown is
    /// kept, so pressing fire again cannot skip it.
    /// </summary>
    public void ShootStart()
    {
        ShouldShoot = true;

        firstShoot = true;
        timeLeftToSetDelayAsFirstShoot = timeLeftToSetDelayAsFirstShoot > 0 ? timeLeftToSetDelayAsFirstShoot : 0;
        timeLeftToNextShoot = timeLeftToNextShoot > 0 ? timeLeftToNextShoot : 0;

        if (currentSpecialWeaponController != null)
        {
            currentSpecialWeaponController.OnShootingStart();
            // The spin-up sound plays only when the clip is full or one short. Example: capacity
            // 100 needs 99 or 100 bullets left.
            if (CurrentWeapon.startShootingSounds.Length > 0 && currentWeaponState.clipBulletsLeft >= CurrentWeapon.ClipCapacity - 1)
            {
                AudioClip startSound = CurrentWeapon.startShootingSounds[UnityEngine.Random.Range(0, CurrentWeapon.startShootingSounds.Length)];
                // startTime is the clip length minus the spin-up time. Example: a 1.5 s clip with
                // a 1.0 s spin-up gives 0.5 and plays at once. A 0.8 s clip gives -0.2 and plays
                // after 0.2 s, so the sound ends when full speed is reached.
                float startTime = startSound.length - currentSpecialWeaponController.TimeToMaxSpeed;
                audioSource.clip = startSound; // audio source is a singleton
                audioSource.loop = false;
                if (startTime > 0)
                {
                    audioSource.time = startSound.length - startTime;
                    NGUITools.PlaySound(startSound, AudioListener.volume);
                }
                else
                {
                    audioSource.time = 0;
                    UnityHelpers.Delayed.Call(-startTime, () => {
                        NGUITools.PlaySound(startSound, AudioListener.volume);
                    }, gameObject);
                }
                // Once full speed is reached, the looping fire sound starts if fire is still held;
                // otherwise the stop logic runs.
                UnityHelpers.Delayed.Call(currentSpecialWeaponController.TimeToMaxSpeed, () => {
                    if (ShouldShoot)
                    {
                        StartShootingSound();
                    }
                    else
                    {
                        StopShootingSound();
                    }
                }, gameObject);
            }
        }
    }

    /// <summary>
    /// Ends a burst and records the time. For a spin-up weapon, the looping between-shots sound
    /// plays only if fire was really held, and audio stops instead while the game is paused.
    /// </summary>
    public void ShootStop()
    {
        bool shouldShootState = ShouldShoot;
        ShouldShoot = false;
        lastShootingTime = Time.time;

        StopShootingSound();

        if (currentSpecialWeaponController != null)
        {
            currentSpecialWeaponController.OnShootingStop();
            if (shouldShootState == false)
            {
                return;
            }
            if (!UnityHelpers.MonoSingleton<PlayerManager>.instance.paused)
            {
                audioSource.clip = CurrentWeapon.betweenShotsSounds[UnityEngine.Random.Range(0, CurrentWeapon.betweenShotsSounds.Length)];
                audioSource.loop = true;
                audioSource.Play();
            }
            else
            {
                audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// The looping sound is used only by weapons whose shoot sound is not played per shot. The echo
    /// flag is set either way, so the next stop plays one echo.
    /// </summary>
    private void StartShootingSound()
    {
        if(CurrentWeapon != null && CurrentWeapon.shootSounds.Length > 0 && !CurrentWeapon.shootSoundIsSingle){
			audioSource.clip = CurrentWeapon.shootSounds [UnityEngine.Random.Range(0, CurrentWeapon.shootSounds.Length)]; // audio source is a singleton
			audioSource.loop = true;
			audioSource.Play ();
		}
        shouldPlayEchoSound = true;
	}

	/// <summary>
	/// For a spin-up weapon with bullets left, this returns at once, keeping the loop and skipping
	/// the echo. Once the clip is empty, it stops the source and plays a random stop sound, unless
	/// the source's clip is already one of the stop sounds.
	/// </summary>
	private void StopShootingSound()
	{
        if (currentSpecialWeaponController != null)
        {
            if (currentWeaponState.clipBulletsLeft <= 0)
            {
                // Inside this loop the local clip hides the mega clip field.
                foreach (var clip in CurrentWeapon.stopShootingSounds)
                {
                    if (clip == audioSource.clip)
                        return;
                }
                audioSource.Stop();
                NGUITools.PlaySound(CurrentWeapon.stopShootingSounds[UnityEngine.Random.Range(0, CurrentWeapon.stopShootingSounds.Length)], AudioListener.volume);
            }
            else
            {
                return;
            }
        }

        if(CurrentWeapon != null && CurrentWeapon.shootSounds.Length > 0 && !CurrentWeapon.shootSoundIsSingle){
			audioSource.Stop ();
		}
        // echo sound
        if (shouldPlayEchoSound && CurrentWeapon != null && CurrentWeapon.echoSounds.Length > 0)
        {
            // The flag is cleared before playing, so each burst produces at most one echo.
            shouldPlayEchoSound = false;
            ExtraShootSounds sounds = gameObject.GetComponent<ExtraShootSounds>();
            if (CurrentWeapon.echoSounds.Length > 0)
            {
                if (audioSource == null)
                {
                    audioSource = gameObject.SafeComponent<AudioSource>();
                }
                AudioClip clip;
                // For one specific gearName, an ExtraShootSounds component supplies the echo at
                // its currentNumber, the same index Shoot uses for that weapon's shot clip.
                if (sounds && CurrentWeapon.gearName == "AK 47")
                {
                    clip = sounds.echoSounds[sounds.currentNumber];
                }
                else
                {
                    clip = CurrentWeapon.echoSounds[UnityEngine.Random.Range(0, CurrentWeapon.echoSounds.Length)];
                }
                audioSource.PlayOneShot(clip); // audio source is a singleton
            }
        }
	}

	public void Reload()
	{
		// Reloading is allowed only while the primary is the selected target and no other action
		// runs. A full clip also returns early.
		if (!switchToPrimary || !_reloadingEnabled || aiming || reloading || switching || shooting) return;
		
		if(currentWeaponState.clipBulletsLeft >= CurrentWeapon.ClipCapacity)
			return;

		StopShootingSound();

		if (AimPosture)
		{
            UpdateAIMPosture(AimPosture);
		}

        // Unlike UpdateAIMPosture, there is no null check here, so aimSign must be assigned.
        aimSign.SetActive(!AimPosture || CurrentWeapon.alwaysShowSign); // always if not aiming

		timeSinceReloadStart = 0;
		reloading = true;

		CancelStopShootingAnimation();
		animationController.stateAction = "reload";
		animationController.SetStatesLength(CurrentWeapon.ReloadTime, " ", " ", " ", "reload", " ", " ");

		if (CurrentWeapon.reloadSound)
		{
			// The reload sound is delayed by reloadSoundDelay and tied to this gameObject.
			UnityHelpers.Delayed.Call(CurrentWeapon.reloadSoundDelay, () => { audioSource.PlayOneShot(CurrentWeapon.reloadSound); }, gameObject); // audio source is a singleton
		}
	}

	/// <summary>
	/// Refills the secondary and then the primary to capacity without touching the label. Each part
	/// is skipped when its index is out of range or when the two indices are equal.
	/// </summary>
	public void fullAllWeapon()
	{
		if(secondaryWeaponIndex >= 0 && secondaryWeaponIndex < weaponsStates.Count && secondaryWeaponIndex != primaryWeaponIndex)
		{
			WeaponItem weaponItem = collection.items[secondaryWeaponIndex] as WeaponItem;

			if(weaponItem != null)
			{
				WeaponState ws = weaponsStates[secondaryWeaponIndex];
				ws.clipBulletsLeft = weaponItem.ClipCapacity;
			}
		}
		

		if(primaryWeaponIndex >= 0 && primaryWeaponIndex < weaponsStates.Count && secondaryWeaponIndex != primaryWeaponIndex)
		{
			WeaponItem weaponItem = collection.items[primaryWeaponIndex] as WeaponItem;
			
			if(weaponItem != null)
			{
				WeaponState ws = weaponsStates[primaryWeaponIndex];
				ws.clipBulletsLeft = weaponItem.ClipCapacity;
			}
		}

	}
	
    /// <summary>
    /// Fills the clip, applies the first-shot delay, returns to idle and notifies the score
    /// manager. A re-applied aim posture refreshes the aim sign.
    /// </summary>
    private void FinishReload()
    {
        if (AimPosture)
        {
            UpdateAIMPosture(AimPosture);
        }
        firstShoot = true;
        timeLeftToNextShoot = CurrentWeapon.FirstShootDelay;
        reloading = false;
		currentWeaponState.clipBulletsLeft = CurrentWeapon.ClipCapacity;

		UpdateBulletsLabel();

        CancelStopShootingAnimation();
        animationController.stateAction = "idle";
        ScoreManager.Instance.Reload();
    }
	
	
	public bool SecondaryColldown()
	{
		return secondaryWeaponColldown;
	}

    /// <summary>
    /// Each flag stays set while its popup is open, so repeated empty-clip checks do not open it
    /// again. The popup callbacks clear them.
    /// </summary>
    private bool performArmoryTryPanel = false;
    private bool performAddBulletsPanel = false;
    private bool performReplenishClipPanel = false;

    /// <summary>
    /// Switching needs more than one weapon and no running switch, aim, reload or shot.
    /// </summary>
    private bool SwitchIsAvailable()
    {
        if (collection == null || collection.items == null)
        {
            return false;
        }
        return _switchingEnabled && !switching && !aiming && !reloading && !shooting && collection.items.Count > 1;
    }

    /// <summary>
    /// Index of the weapon named in the last Switch(name) call, used when neither target flag is
    /// set.
    /// </summary>
    private int currentDropWeaponIndex = 1;

	/// <summary>
	/// Bound to the SwitchToSecondaryButton event. From the primary it switches to the secondary,
	/// refilling it for one unit of hard currency or through a purchase popup when it is empty.
	/// From the secondary it switches back to the primary. With a picked-up weapon current, both
	/// flags are false and it returns.
	/// </summary>
	public void SwitchToSecondary()
	{
		if(!switchToPrimary && !switchToSecondary)
			return;

		if (!SwitchIsAvailable())
            return;

		// The secondary must differ from the primary and have an index above 0, so a secondary at
		// index 0 is never chosen here.
		if (switchToPrimary && !secondaryIsLocked && secondaryWeaponIndex != primaryWeaponIndex && secondaryWeaponIndex > 0)
		{
			// A boost lets an empty secondary be selected, because StartSwitchSecondPhase gives it
			// the sentinel.
			if(weaponsStates[secondaryWeaponIndex].clipBulletsLeft > 0 || clip != null || infinityClip != null)
			{
                ScoreManager.Instance.SecondaryWeaponUsed(collection.items[secondaryWeaponIndex].gearName);
				Switch(string.Empty, true);
			}
			else
			{
				// Example: with 3 units the balance drops to 2, the secondary gets a full clip,
				// and the switch begins.
				if(UserPreferences.HardCurrency >= 1)
				{	
					UserPreferences.HardCurrency -= 1;
                    GlobalTalkingDate.DateCount("Consume", "DanJiaYC", 0, 1);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save ();

					WeaponItem weaponItem = collection.items[secondaryWeaponIndex] as WeaponItem;

					weaponsStates[secondaryWeaponIndex].clipBulletsLeft = weaponItem != null ? weaponItem.ClipCapacity : 0;
                    ScoreManager.Instance.SecondaryWeaponUsed(collection.items[secondaryWeaponIndex].gearName);
                    Switch(string.Empty, true);
				}
				else if (Global.Instance.LocalMisc.PurchaseInGame)
				{
                    // The success callback deducts one unit, refills the secondary and switches.
                    // Either callback clears performAddBulletsPanel.
                    if (!performAddBulletsPanel)    // popup add bullets panel
                    {
                        performAddBulletsPanel = true;
                        EvtDelegate onCompleteAfterSuccessPurchase = new EvtDelegate(() =>
                        {
                            UserPreferences.HardCurrency -= 1;
                            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

                            WeaponItem weaponItem = collection.items[secondaryWeaponIndex] as WeaponItem;

                            weaponsStates[secondaryWeaponIndex].clipBulletsLeft = weaponItem != null ? weaponItem.ClipCapacity : 0;
                            ScoreManager.Instance.SecondaryWeaponUsed(collection.items[secondaryWeaponIndex].gearName);

                            performAddBulletsPanel = false;

                            Switch(string.Empty, true); 
                        });

                        UnityHelpers.MonoSingleton<PlayerManager>.instance.ShowPurchaseClipPopup(1, false, onCompleteAfterSuccessPurchase, () =>
                        {
                            performAddBulletsPanel = false;
                        });
                    }
				}
                else
                {
                    // Only this purchase branch sets performAddBulletsPanel, so the notice shows
                    // unless a purchase popup is still open.
                    if (!performAddBulletsPanel)
                    {
                        UIManager.Instance.ShowNotEnoughEagles();
                    }
                }
			}
		}
        else if(switchToSecondary)
		{
            Switch();
		}
	}

    /// <summary>
    /// A negative value means each weapon's switchTime is used. switchToPrimary and
    /// switchToSecondary choose the target; with both false, StartSwitchSecondPhase uses
    /// currentDropWeaponIndex.
    /// </summary>
    private float switchingCustomTime = -1;
    private bool switchToPrimary = true;
    private bool switchToSecondary = false;

    /// <summary>
    /// Starts only the hide phase. The weapon itself changes in StartSwitchSecondPhase, and
    /// FinishSwitch runs after the show phase. An empty secondary without a boost leaves the flags
    /// as they were, but the hide phase still runs toward the old target.
    /// </summary>
    public void Switch(string weaponName = "", bool secondary = false, float customTime = -1.0f)
    {
        if (!SwitchIsAvailable())
            return;
        
        if (String.IsNullOrEmpty(weaponName))
        {
            if(secondary)
            {
                if(weaponsStates[secondaryWeaponIndex].clipBulletsLeft > 0 || clip != null || infinityClip != null)
                {
                    switchToSecondary = true;
                    switchToPrimary = false;
                    Evt<string>.Dispatch("switchToSecondary", collection.items[secondaryWeaponIndex].itemKey);
                }
            }
            else
            {
                switchToSecondary = false;
                switchToPrimary = true;
                Evt<string>.Dispatch("switchToPrimary", collection.items[primaryWeaponIndex].itemKey);
            }
        }
        else
        {
            // A named weapon clears both target flags; this is what marks it as a picked-up
            // weapon.
            switchToPrimary = switchToSecondary = false;

            Evt.Dispatch("switchToOther");

            int i = 0;
            foreach (var weapon in collection.items)
            {
                if (weapon.itemKey == weaponName)
                {
                    break;
                }
                i++;
            }
            
            // A name not found is only logged, leaving the index at Count.
            if (i >= collection.items.Count)
            {
                TestFlightUnity.PassCheckpointWithLogError("Wrong weapon name");
            }
            
            currentDropWeaponIndex = i;
            Evt<string>.Dispatch("switchToOther", collection.items[currentDropWeaponIndex].itemKey);
        }
        
        // set custom switch time
        switchingCustomTime = customTime;
        
        if (AimPosture)
        {
            UpdateAIMPosture(AimPosture);
        }
        
        firstShoot = true;
        // Uses the outgoing weapon's FirstShootDelay. StartSwitchSecondPhase sets it again for the
        // new weapon.
        timeLeftToNextShoot = CurrentWeapon.FirstShootDelay;
        StopShootingSound();
        
        timeSinceSwitchStart = 0;
        // Both flags are set, so Update runs the hide phase first.
        switching = switchingFirstPhase = true;
        
        CancelStopShootingAnimation();
        animationController.stateAction = "hideWeapon";
        animationController.SetStateLength(switchingCustomTime < 0 ? CurrentWeapon.switchTime : switchingCustomTime, " ", " ", " ", "hideWeapon", " ", " ");
        aimSign.SetActive(!AimPosture || CurrentWeapon.alwaysShowSign); // always if not aiming
    }

    /// <summary>
    /// Hides the old weapon, puts the real count back into its state if a boost covered it, and
    /// moves the index to the target. It then stashes the new weapon's count and writes the
    /// sentinel if a boost covers it, rebinds the muzzle, animation and controller, and shows the
    /// new model.
    /// </summary>
    private void StartSwitchSecondPhase()
    {
        if (weapons[currentWeaponIndex] != null)
        {
            if (currentSpecialWeaponController != null)
            {
                currentSpecialWeaponController.OnWeaponHide();
            }
            weapons[currentWeaponIndex].SetActive(false);
        }
        timeSinceSwitchStart = 0;
        switching = true;
        switchingFirstPhase = false;

        // This must run before the index changes, while currentWeaponState still points to the
        // outgoing weapon.
        if (clip != null || (infinityClip != null && (currentWeaponIndex == primaryWeaponIndex || currentWeaponIndex == secondaryWeaponIndex)))
        {
            currentWeaponState.clipBulletsLeft = previousBulletsLeft;
        }

        if (switchToPrimary)
        {
            currentWeaponIndex = primaryWeaponIndex;
        }
        else if (switchToSecondary)
        {
            currentWeaponIndex = secondaryWeaponIndex;
        }
        else
        {
            currentWeaponIndex = currentDropWeaponIndex;
        }
        CurrentWeapon = collection.items[currentWeaponIndex] as WeaponItem;
        currentWeaponState = weaponsStates[currentWeaponIndex];

        // Checked again with the new index, because the infinity clip covers only the primary and
        // secondary weapons.
        if (clip != null || (infinityClip != null && (currentWeaponIndex == primaryWeaponIndex || currentWeaponIndex == secondaryWeaponIndex)))
        {
            if (switchToPrimary)
            {
                previousBulletsLeft = currentWeaponState.clipBulletsLeft;
            }
            else if (switchToSecondary)
            {
                previousBulletsLeft = currentWeaponState.clipBulletsLeft;
            }
            else
            {
                // A picked-up weapon's real count is its full capacity, so it has a full clip when
                // the boost ends.
                previousBulletsLeft = CurrentWeapon.ClipCapacity;
            }
            currentWeaponState.clipBulletsLeft = infinityBullets;
        }
        else if (!switchToPrimary && !switchToSecondary)
        {
            // Without a boost, a picked-up weapon always starts with a full clip.
            currentWeaponState.clipBulletsLeft = CurrentWeapon.ClipCapacity;
        }
        
        timeLeftToNextShoot = CurrentWeapon.FirstShootDelay;
        bulletSource = bulletSources[currentWeaponIndex];
        if (bulletSource == null)
        {
            DDebug.LogError("Bullet source is null for " + CurrentWeapon.name);
        }
        else
        {
            muzzleFlash.muzzleFx = bulletSource.FindGameObjectWithNameInChilds("MuzzleFx");
        }
        muzzleFlash.SetReferences();
        
        CancelStopShootingAnimation();
        animationController.stateAction = "showWeapon";
        animationController.stateWeapon = CurrentWeapon.animationWeaponName;
        animationController.SetStatesLength(switchingCustomTime < 0 ? CurrentWeapon.switchTime : switchingCustomTime, " ", " ", " ", "showWeapon", " ", " ");
        
        if (weapons[currentWeaponIndex] != null)
        {
            weapons[currentWeaponIndex].SetActive(true);
        }
        
        currentSpecialWeaponController = specialWeaponsControllers[currentWeaponIndex];
        
        // With an empty clip and no mega clip, the aim sign stays hidden.
        if (currentWeaponState.clipBulletsLeft <= 0 && clip == null)
        {
            aimSign.SetActive(false);
        }
        currentSpecialWeaponController = specialWeaponsControllers[currentWeaponIndex];
        if (currentSpecialWeaponController != null)
        {
            currentSpecialWeaponController.SetItem(CurrentWeapon);
        }

        UpdateBulletsLabel();
    }

    /// <summary>
    /// Ends the show phase. A re-applied aim posture refreshes the aim sign, and an empty clip can
    /// chain into a reload, popup or switch.
    /// </summary>
    private void FinishSwitch()
    {
        if (AimPosture)
        {
            UpdateAIMPosture(AimPosture);
        }

        firstShoot = true;
        timeLeftToNextShoot = CurrentWeapon.FirstShootDelay;

        switching = false;
        animationController.stateAction = "idle";

        PerformReloadingAndSwitchingActivities();
    }

    /// <summary>
    /// Returns 0 before Start or for an index out of range. While a boost covers that weapon, the
    /// value is the sentinel.
    /// </summary>
    public int PrimaryWeaponBulletsLeft()
    {
        if (weaponsStates == null || primaryWeaponIndex < 0 || primaryWeaponIndex >= weaponsStates.Count)
        {
            return 0;
        }
        return weaponsStates[primaryWeaponIndex].clipBulletsLeft;
    }

    /// <summary>
    /// Same guards as PrimaryWeaponBulletsLeft, applied to the current index.
    /// </summary>
    public int CurrentWeaponBulletsLeft()
    {
        if (currentWeaponIndex < 0 || weaponsStates == null || currentWeaponIndex >= weaponsStates.Count)
        {
            return 0;
        }
        return weaponsStates[currentWeaponIndex].clipBulletsLeft;
    }

	public int SecondaryWeaponBulletsLeft()
	{
		// Used every frame by processSwitchSecWeapon. Returns 0 when states are missing or the
		// index is out of range.
		if (weaponsStates != null && secondaryWeaponIndex >= 0 && secondaryWeaponIndex < weaponsStates.Count)
		{
			return weaponsStates[secondaryWeaponIndex].clipBulletsLeft;
		}
		else 
		{
			return 0;
		}
	}

    public int CurrentWeaponClipCapacity()
    {
        // Requires CurrentWeapon, which Start sets unless the collection is empty.
        return CurrentWeapon.ClipCapacity;
    }

    /// <summary>
    /// Fires one shot. It plays the sounds, consumes a bullet unless a boost covers the weapon, and
    /// rolls accuracy. It then casts one ray per pellet, schedules the delayed hit, bullet and
    /// spark handling, and predicts kills from the summed damage.
    /// </summary>
    private void Shoot()
    {
        if(!ShootingEnabled)
        {
            StopShootingSound();
            return;
        }
		
        // A shot happens when the clip has bullets, a mega clip is active, or an infinity clip
        // covers the current weapon.
        if(currentWeaponState.clipBulletsLeft <= 0 && clip == null && (infinityClip == null || (currentWeaponIndex != primaryWeaponIndex && currentWeaponIndex != secondaryWeaponIndex)))
        {
            StopShootingSound();
            return;
        }

        bool hitEnemy = false;
        
        if (firstShoot)
        {
            firstShoot = false;
            StartShootingSound();
        }

        lastShootingTime = Time.time;
        
        timeLeftToSetDelayAsFirstShoot = CurrentWeapon.FirstShootDelay;

		muzzleFlash.StartSingleShoot();
        ScoreManager.Instance.Shoot();
        Evt.Dispatch("shoot_start");
		
		if(CurrentWeapon != null && CurrentWeapon.shootSounds.Length > 0 && CurrentWeapon.shootSoundIsSingle)
		{
			audioSource.loop = false;
			// audio source is a singleton
            AudioClip shootAudioClip;
            ExtraShootSounds sounds = gameObject.GetComponent<ExtraShootSounds>();
            // For one specific gearName, an ExtraShootSounds component chooses the per-shot clip
            // at its currentNumber; other weapons pick one at random.
            if (sounds && CurrentWeapon.gearName == "AK 47")
            {
                shootAudioClip = sounds.shootSounds[sounds.currentNumber];
            }
            else
            {
                shootAudioClip = CurrentWeapon.shootSounds[UnityEngine.Random.Range(0, CurrentWeapon.shootSounds.Length)];
            }
			audioSource.PlayOneShot(shootAudioClip);
		}

        // The same cover test as above: bullets are consumed only when no boost covers the weapon.
        if (clip == null && (infinityClip == null || (currentWeaponIndex != primaryWeaponIndex && currentWeaponIndex != secondaryWeaponIndex)))
        {
            currentWeaponState.clipBulletsLeft--;
        }

        UpdateBulletsLabel();

        // Example: rate 10 gives a shootDelay of 0.1, so shots come at most once per 0.1 s.
        // Because the check runs once per frame, a low frame rate fires more slowly.
        timeLeftToNextShoot = currentWeaponState.shootDelay;

        ScoreManager.Instance.multiBulletShot = CurrentWeapon.BulletsPerShot > 1;

        float hitRadius = 0.0f;

        // apply accuracy here
        if (sightReadCross && CurrentWeapon)
        {
            // Example: accuracy 0.8 times a multiplier of 1.0 gives an 80% chance that the first
            // pellet flies straight. On a miss, each axis of its direction gets a random offset
            // within 0.15 times the sight's radius scale.
            float accuracy = CurrentWeapon.accuracy * sightReadCross.getCurAccuracyMul();
     		if (UnityEngine.Random.Range(0.0f, 1.0f) <= accuracy)
            {
                hitEnemy = true;
            }
            else
            {
                hitRadius = sightReadCross.getCurRealRadiusScale() * .15f;
            }

            sightReadCross.onShoot(CurrentWeapon.recoil);
        }
         
        // Number of pellets whose ray hit any collider at all.
        int bulletsHited = 0;

		// Damage, last distance and last headshot flag for each enemy hit by this shot, summed
		// over pellets.
		var enemyHitInfo = new Dictionary<Enemy, float>(4);
        var enemyHitInfoDistance = new Dictionary<Enemy, float>(4);
        var enemyHitInfoHeadshot = new Dictionary<Enemy, bool>(4);

        for (int i = 0, n = CurrentWeapon.BulletsPerShot; i < n; ++i)
        {
            Transform bullet = UnityHelpers.MonoSingleton<BulletsPool>.instance.GetPlayerBullet();
            bullet.position = bulletSource.transform.position;
            Ray ray;
            // Pellets after the first always get a random offset of up to 0.1 on each axis of the
            // camera's forward vector.
            if (i > 0)
            {
                ray = new Ray(playerCamera.transform.position, 
                    playerCamera.transform.forward + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f)));    // hard code?
            }
            else 
            {
                if (hitEnemy)
                {
                    ray = new Ray(playerCamera.transform.position, playerCamera.transform.forward);
                }
                else
                {
                    ray = new Ray(playerCamera.transform.position, 
                        playerCamera.transform.forward + new Vector3(UnityEngine.Random.Range(-hitRadius, hitRadius), UnityEngine.Random.Range(-hitRadius, hitRadius), UnityEngine.Random.Range(-hitRadius, hitRadius)));    // hard code?
                }
            }
            // Distance doubles as the flight time in seconds for MakeHit, the bullet move, sparks
            // and bullet removal. A miss uses 0.5; a hit uses 1% of the range, so 30 units gives
            // 0.3 s.
            float distance = 0.5f;
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo))
            {
                bulletsHited++;
                
                var hitCollider = hitInfo.collider.gameObject;
                var point = hitInfo.point;
                var hash = new Hashtable();
                hash.Add("collider", hitCollider);
                hash.Add("hitInfo", hitInfo);
                hash.Add("ray", ray);
                // The skin bonus is part of the damage stored for the delayed hit.
                hash.Add("damage", CurrentWeapon.Damage + AdditionalSkinDamage());
                hash.Add("hitPosition", point);

                var offset = point - playerCamera.transform.position;
                distance = offset.magnitude * 0.01f;
				
                if (hitCollider.tag == "Enemy" || hitCollider.tag == "EnemyHead")
                {
					// Damage is predicted only when the accuracy roll succeeded. That single roll
					// covers every pellet of this shot.
					if (hitEnemy)
					{
	                    Enemy enemy = null;
	                    bool headshot = false;

	                    if (hitCollider.tag == "EnemyHead")
	                    {
	                        EnemyPointer enemyPointer = hitCollider.GetComponent<EnemyPointer>();
	                        if (enemyPointer != null)
	                        {
	                            enemy = enemyPointer.enemyPointer;
	                        }
	                        else
	                        {
	                            DDebug.LogWarning("Enemy should have EnemyPointer script attached to head");                            
	                        }
	                        headshot = true;
	                    }
	                    else if(hitCollider.tag == "Enemy")
	                    {
                       EnemyPointer enemyPointer = hitCollider.GetComponent<EnemyPointer>();
                       if (enemyPointer != null)
	                        {
	                            enemy = enemyPointer.enemyPointer;
	                        }
	                        else
	                        {
	                            DDebug.LogWarning("Enemy should have EnemyPointer script attached to body");
	                        }
	                    }

	                    // enemy.Equals(null) also catches a destroyed Unity object that is not a
	                    // plain null reference.
	                    if (enemy != null && !enemy.Equals(null) && enemy.alive)
	                    {
                            var damage = EnemyHitHelpers.ComputeDamage(CurrentWeapon.Damage + AdditionalSkinDamage(), headshot);

                            if (!enemyHitInfo.ContainsKey(enemy))
	                        {
	                            enemyHitInfo.Add(enemy, 0);
	                            enemyHitInfoDistance.Add(enemy, distance);
                                enemyHitInfoHeadshot.Add(enemy, headshot);
	                        }

	                        // Damage adds up across pellets, while the distance and headshot flag
	                        // take the last pellet's values.
	                        enemyHitInfo[enemy] += damage;
	                        enemyHitInfoDistance[enemy] = distance;
                            enemyHitInfoHeadshot[enemy] = headshot;
	                    }
	                }
                }
                UnityHelpers.Delayed.Call(distance, () => MakeHit(hash), gameObject);
                (new UnityHelpers.MoveTo(point, distance)).Start(bullet.gameObject);
                bullet.LookAt(point);
                AddSparks(hitCollider, point - playerCamera.transform.position, point, hitInfo.normal, distance);
			}
			else
			{
                bullet.LookAt(playerCamera.transform.position + playerCamera.transform.forward * 100);
                LeanTween.move(bullet.gameObject, playerCamera.transform.position + playerCamera.transform.forward * 100, distance);
            }
            var selfHash = new Hashtable();
            selfHash.Add("bullet", bullet);
            UnityHelpers.Delayed.Call(distance, () => RemoveBullet(selfHash), gameObject);
		}

        // futureHp predicts a death before the delayed MakeHit applies the real damage. The loop
        // stops at the first predicted death, so enemies iterated after it keep their futureHp
        // unchanged for this shot.
        foreach (var enemyHit in enemyHitInfo)
        {
            var enemy = enemyHit.Key;
            var distance = enemyHitInfoDistance[enemy];
            var headshot = enemyHitInfoHeadshot[enemy];
            enemy.futureHp -= enemyHit.Value;
            if (enemy.futureHp <= 0)
            {            
                Evt<Enemy, float, bool>.Dispatch("enemyDie", enemy, distance, headshot);
                break;
            }
        }
		
		// shooting stays true until the shoot animation's length has passed, when
		// StopShootingAnimation is called by name.
		shooting = true;
		
		animationController.stateAction = "shoot";
        animationController.SetCurrentAnim(0.033f, false, true);

		CancelStopShootingAnimation();
		shootingCallHandle = LeanTween.delayedCall(gameObject, animationController.GetCurrentLength(), "StopShootingAnimation");

        if (currentSpecialWeaponController != null)
        {
            currentSpecialWeaponController.OnShoot();
        }

        // When no pellet hit anything, no MakeHit is scheduled, so the miss and the empty-clip
        // check happen here instead.
        if (bulletsHited == 0)
        {
            ScoreManager.Instance.Miss();
            PerformReloadingAndSwitchingActivities();
            Evt.Dispatch("shoot_miss");
        }
    }

    /// <summary>
    /// Decides what an empty clip leads to. The primary reloads when autoReload is set. A picked-up
    /// weapon offers the armory try panel. The secondary offers the replenish panel when that is
    /// enabled, and otherwise switches back to the primary.
    /// </summary>
    private void PerformReloadingAndSwitchingActivities()
    {
        // no reload when infinity clip
        if (clip != null || (infinityClip != null && (currentWeaponIndex == primaryWeaponIndex || currentWeaponIndex == secondaryWeaponIndex)))
        {
            return;
        }
        // A switch, a reload or an open panel already handles the empty clip, so nothing more
        // starts.
        if (currentWeaponState.clipBulletsLeft <= 0 && !switching && !reloading && !performArmoryTryPanel && !performReplenishClipPanel)
        {
            if (currentWeaponIndex == primaryWeaponIndex)
            {
                if(autoReload)
                	Reload();
                else
				{
					aimSign.SetActive(false);
				}
            }
            else if (currentWeaponIndex != secondaryWeaponIndex)
            {
                // The captured index ties the callbacks to the weapon that ran dry. onComplete
                // makes it the new secondary with a full clip and switches to it; onSkip switches
                // back to the primary.
                int weaponIndex = currentWeaponIndex;
                WeaponItem weaponItem = collection.items[weaponIndex] as WeaponItem;

                performArmoryTryPanel = true;
                EvtDelegate onComplete = new EvtDelegate(() => { 
                    secondaryWeaponIndex = weaponIndex;
                    weaponsStates[secondaryWeaponIndex].clipBulletsLeft = weaponItem.ClipCapacity; 
                    ScoreManager.Instance.SecondaryWeaponUsed(collection.items[secondaryWeaponIndex].gearName);
                    performArmoryTryPanel = false;
                    Evt.Dispatch("OnWeaponChanged");
                    Switch(string.Empty, true); });
                EvtDelegate onSkip = new EvtDelegate(() => { performArmoryTryPanel = false; Switch(); });

                EquipmentManager.Instance.PopupArmoryTryPanel = false;
                
                UnityHelpers.MonoSingleton<PlayerManager>.instance.ShowArmoryTryPanel(weaponItem, onComplete, onSkip);
            }
			else if (Global.Instance.LocalMisc.ReplenishClip)
			{
                // Three outcomes: onComplete refills the secondary, onReload grants an infinity
                // clip, and onSkip returns to the primary. Each one clears
                // performReplenishClipPanel.
                EvtDelegate onComplete = new EvtDelegate(() =>
                {
                    performReplenishClipPanel = false;
                    WeaponItem weaponItem = collection.items[secondaryWeaponIndex] as WeaponItem;
                    weaponsStates[secondaryWeaponIndex].clipBulletsLeft = weaponItem != null ? weaponItem.ClipCapacity : 0;
                }
                );
				EvtDelegate onReload = new EvtDelegate(() => { 
                    performReplenishClipPanel = false;
					if(ApplyInfinityClip(EquipmentManager.Instance.GetPowerupItem<MegaClipItem>()))
					{
						Evt.Dispatch("activate_unlimitedAmmo");
					}});
				EvtDelegate onSkip = new EvtDelegate(() => { 
                    performReplenishClipPanel = false;
					Switch();});

				performReplenishClipPanel = true;
				UnityHelpers.MonoSingleton<PlayerManager>.instance.ShowReplenishClipPanel(onComplete, onReload, onSkip);
			}
            else
            {
				// Replenishing is disabled, so an empty secondary switches straight back to the
				// primary.
				Switch();
            }
        }
    }

    private void RemoveBullet(Hashtable hash)
    {
    }

    /// <summary>
    /// Handle of the pending LeanTween call that ends the shoot animation; -1 means none is
    /// pending.
    /// </summary>
    int shootingCallHandle = -1;

    /// <summary>
    /// Cancels the pending end-of-shot call and clears shooting. It runs before every animation
    /// state change, so a stale callback cannot reset a newer action to idle.
    /// </summary>
    private void CancelStopShootingAnimation()
    {
        shooting = false;
		if(shootingCallHandle >= 0)
		{
            LeanTween.cancel(gameObject, shootingCallHandle);			
			shootingCallHandle = -1;
		}
    }

    /// <summary>
    /// Called by name through LeanTween.delayedCall once the shoot animation's length has passed.
    /// </summary>
    private void StopShootingAnimation()
    {
        shooting = false;
        animationController.stateAction = "idle";
		shootingCallHandle = -1;
    }

    /// <summary>
    /// Runs after the flight delay, and the collider may have been destroyed by then; Unity's null
    /// test on hitCollider catches that. The tag chooses the outcome, and every path except that
    /// early return ends in the empty-clip check.
    /// </summary>
    private void MakeHit(Hashtable hash)
    {
        GameObject hitCollider = hash["collider"] as GameObject;
        // The hitInfo entry always holds a RaycastHit, so reading Value through the nullable cast
        // succeeds.
        Transform hitTransform = (hash["hitInfo"] as RaycastHit?).Value.transform;
        if (!hitCollider)
        {
            PerformReloadingAndSwitchingActivities();
            return;
        }

        if (hitCollider.tag == "Enemy")
        {
            EnemyPointer enemyPointer = hitCollider.GetComponent<EnemyPointer>();
            if (enemyPointer != null)
            {
                Enemy enemy = enemyPointer.enemyPointer;
                if (enemy != null && !enemy.Equals(null) && enemy.alive)
                {
                    EnemyHitHelpers.HitEnemyLogic(
                        enemy,
                        CurrentWeapon.Damage + AdditionalSkinDamage(), 
                        (Vector3)hash["hitPosition"], 
                        CurrentWeapon, false);
                }
            }
        }
        else if (hitCollider.tag == "EnemyHead")
        {
            EnemyPointer enemyPointer = hitCollider.GetComponent<EnemyPointer>();
            if (enemyPointer != null)
            {
                Enemy enemy = enemyPointer.enemyPointer;
                if (enemy != null && !enemy.Equals(null) && enemy.alive)
                {
                    // On a headshot the muzzle effect is looked up again under the current bullet
                    // source and switched off and on before the headshot logic runs.
                    muzzleFlash.muzzleFx.SetActive(false);
                    bulletSource = bulletSources[currentWeaponIndex];
                    muzzleFlash.muzzleFx = bulletSource.FindGameObjectWithNameInChilds("MuzzleFx");
                    muzzleFlash.muzzleFx.SetActive(true);
                    muzzleFlash.SetReferences();

                    EnemyHitHelpers.HeadshotHitEnemyLogic(
                        enemy,
                        CurrentWeapon.Damage + AdditionalSkinDamage(),
                        (Vector3)hash["hitPosition"],
                        CurrentWeapon);
                }
            }
        }
        else if (hitCollider.tag == "Grenade")
        {
            EnemyHitHelpers.GrenadeHit(hitCollider);
        }
        else if (hitCollider.tag == "Exploding Object")
        {
            var metalSound = playerSoundSet.GetMetalSound();
            if (metalSound)
            {
                var hitSource = hitTransform.gameObject.SafeComponent<AudioSource>();
                hitSource.PlayOneShot(metalSound);
            }
            ObjectExplosion exp = hitCollider.GetComponentInChildren<ObjectExplosion>();
            if (exp != null)
            {
                exp.StartExplosion();

                Evt.Dispatch("TaskBreakBarrelEvent");
            }
            Evt.Dispatch("shoot_exploding_object");
        }
        else if (hitCollider.tag == "DroppedItem" || hitCollider.tag == "DroppedItemHologram" || hitCollider.tag == "DroppedItemMesh")
        {
            DroppedItem droppedItem;
            if (hitCollider.tag == "DroppedItem")
            {
                droppedItem = hitCollider.GetComponent<DroppedItem>();
            }
            else if (hitCollider.tag == "DroppedItemHologram")
            {
                // For the hologram tag the DroppedItem sits on the parent; for the mesh tag it
                // sits on the grandparent.
                droppedItem = hitCollider.transform.parent.gameObject.GetComponent<DroppedItem>();
            }
            else
            {
                droppedItem = hitCollider.transform.parent.parent.gameObject.GetComponent<DroppedItem>();
            }
            // An item already being hidden is ignored, so it cannot be collected twice.
            if (droppedItem && !droppedItem.HiddingInProgress)
            {
                Evt<string>.Dispatch("TaskCollectEvent", droppedItem.name);
                Evt<string>.Dispatch("TaskCollectWithoutVacuumEvent", droppedItem.name);
                droppedItem.ActivateBonus();
                if (droppedItem.itemType == DroppableItemEnum.coin)
                {
                    ScoreManager.Instance.CoinHit();
                }
                
                CoinCollectSound coinCollectSound = droppedItem.GetComponent<CoinCollectSound>();
                if(coinCollectSound)
                {
                    coinCollectSound.PlayCollectSound();
                }
                
                var dropItemRigidbody = droppedItem.gameObject.rigidbody;
                if (dropItemRigidbody)
                {
                    // A coin bag is pushed with a sideways force of random depth, while other
                    // drops are pushed straight up.
                    if (droppedItem.itemType == DroppableItemEnum.coin_bag)
                    {
                        EnemyHitHelpers.CoinHit((Vector3)hash["hitPosition"], dropItemRigidbody, 
                            droppedItem.GetComponent<SimpleRotateItem>(), new Vector3(-15, 1, UnityEngine.Random.Range(-1.5f, 1.5f)));
                    }
                    else
                    {
                        EnemyHitHelpers.CoinHit((Vector3)hash["hitPosition"], dropItemRigidbody, droppedItem.GetComponent<SimpleRotateItem>(), new Vector3(0, 3, 0));
                    }
                }
            }
        }
        else if (String.IsNullOrEmpty(hitCollider.tag) || hitCollider.tag == "Untagged") // miss
        {
            var metalSound = playerSoundSet.GetMetalSound();
            if (metalSound)
            {
                var hitSource = hitTransform.gameObject.SafeComponent<AudioSource>();
                hitSource.PlayOneShot(metalSound);
            }
            ScoreManager.Instance.Miss();
            bulletDecals.CreateGenericBullet((Vector3)hash["hitPosition"], (Ray)hash["ray"], (RaycastHit)hash["hitInfo"]);
        }
        else if (hitCollider.tag == "Concrete")
        {
            var metalSound = playerSoundSet.GetMetalSound();
            if (metalSound)
            {
                var hitSource = hitTransform.gameObject.SafeComponent<AudioSource>();
                hitSource.PlayOneShot(metalSound);
            }
            ScoreManager.Instance.Miss();
            Evt.Dispatch("shoot_miss");
            bulletDecals.CreateConcreteBullet((Vector3)hash["hitPosition"], (Ray)hash["ray"], (RaycastHit)hash["hitInfo"]);
        }
        else if (hitCollider.tag == "Metal")
        {
            var metalSound = playerSoundSet.GetMetalSound();
            if (metalSound)
            {
                var hitSource = hitTransform.gameObject.SafeComponent<AudioSource>();
                hitSource.PlayOneShot(metalSound);
            }
            ScoreManager.Instance.Miss();
            Evt.Dispatch("shoot_miss");
            bulletDecals.CreateMetalBullet((Vector3)hash["hitPosition"], (Ray)hash["ray"], (RaycastHit)hash["hitInfo"]);
        }
        else if (hitCollider.tag == "Wood")
        {
            var woodSound = playerSoundSet.GetWoodSound();
            if (woodSound)
            {
                var hitSource = hitTransform.gameObject.SafeComponent<AudioSource>();
                hitSource.PlayOneShot(woodSound);
            }
            ScoreManager.Instance.Miss();
            Evt.Dispatch("shoot_miss");
            bulletDecals.CreateWoodenBullet((Vector3)hash["hitPosition"], (Ray)hash["ray"], (RaycastHit)hash["hitInfo"]);
        }
        else if (hitCollider.tag == "Object")
        {
            var objectSound = playerSoundSet.GetObjectSound();
            if (objectSound)
            {
                var hitSource = hitTransform.gameObject.SafeComponent<AudioSource>();
                hitSource.PlayOneShot(objectSound);
            }
            ScoreManager.Instance.Miss();
            Evt.Dispatch("shoot_miss");
            bulletDecals.CreateGenericBullet((Vector3)hash["hitPosition"], (Ray)hash["ray"], (RaycastHit)hash["hitInfo"]);
        }
        else // no blood decal for miss
        {
            ScoreManager.Instance.Miss();
            Evt.Dispatch("shoot_miss");
        }

        PerformReloadingAndSwitchingActivities();
    }

	/// <summary>
	/// Schedules the effect method by name after the same flight time. Wood gets wooden effects,
	/// while Metal and Untagged get metal effects. Enemy and other tags get none.
	/// </summary>
	private void AddSparks(GameObject collider, Vector3 missileDirection, Vector3 hitPosition, Vector3 normal, float time)
	{
		Hashtable hash = new Hashtable();
		hash.Add("hitPosition", hitPosition);
		hash.Add("normal", normal);
		hash.Add("missileDirection", missileDirection);

		if (collider.tag == "Enemy" || collider.tag == "EnemyHead")
		{

		}
		else if (collider.tag == "Wood") 
		{
            LeanTween.delayedCall(gameObject, time, "WoodenHitEffects", hash, null);
		}
		else if (collider.tag == "Metal")
		{
            LeanTween.delayedCall(gameObject, time, "MetalHitEffects", hash, null);
		}
		else if (collider.tag == "Untagged")
		{
            LeanTween.delayedCall(gameObject, time, "MetalHitEffects", hash, null);
		}
	}
	
	private void MetalHitEffects(Hashtable hash) // spawn each particle from pool and place it in hitPosition
	{
		// Rotates both effects along the direction reflected off the surface normal, then tilts
		// them 90 degrees on X. Example: travelling along (0,0,1) into a normal of (0,0,-1)
		// reflects to (0,0,-1).
		Transform metalSparks = UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetMetalSparksParticles();
		Transform sparksAround = UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetMetalSparksAroundParticles();
		metalSparks.position = (Vector3)hash["hitPosition"];
		sparksAround.position = (Vector3)hash["hitPosition"];
		
		UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetActualMetalSparksParticleSystem().Play();
		UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetActualMetalSparksAroundParticleSystem().Play();

        Vector3 normal = (Vector3)hash["normal"];
        Vector3 reflection = Vector3.Reflect((Vector3)hash["missileDirection"], normal);
        metalSparks.rotation = Quaternion.LookRotation(reflection)
            * Quaternion.Euler(90, 0, 0);
        sparksAround.rotation = Quaternion.LookRotation(reflection)
            * Quaternion.Euler(90, 0, 0);
	}
	
	/// <summary>
	/// Only the sparks are turned to the reflected direction; the smoke keeps the rotation it had
	/// from the pool.
	/// </summary>
	private void WoodenHitEffects(Hashtable hash)
	{
		Transform smoke = UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetWhiteSmokeParticles();
		Transform sparks = UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetWoodenSparksParticles();
		smoke.position = (Vector3)hash["hitPosition"];
		sparks.position = (Vector3)hash["hitPosition"];
		
		UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetActualWhiteSmokeParticleSystem().Play();
		UnityHelpers.MonoSingleton<ParticlesPool>.instance.GetActualWoodenSparkParticleSystem().Play();
		
        Vector3 reflection = Vector3.Reflect((Vector3)hash["missileDirection"], (Vector3)hash["normal"]);
        sparks.rotation = Quaternion.LookRotation(reflection)
                * Quaternion.Euler(90, 0, 0);
	}

	/// <summary>
	/// Needs currentWeaponState, and replays the label animation on every call. It is called after
	/// each change to the clip count, including when the sentinel is written.
	/// </summary>
	private void UpdateBulletsLabel()
    {
		bulletsLeftLabel.text = currentWeaponState.clipBulletsLeft.ToString();
		bulletsLeftAnimation.Rewind ();
		bulletsLeftAnimation.Play ();
    }

	/// <summary>
	/// Uses the shared audio source, so the taunt overlaps the weapon sounds instead of replacing
	/// them.
	/// </summary>
	public void PlayerKillTauntSound()
	{
		SoundAsset tauntSound = playerSoundSet.getKillTauntSound();
		if(tauntSound){
			audioSource.PlayOneShot(tauntSound.clip, tauntSound.volume); // audio source is a singleton
		}
	}

	public void PlayerHeadshotTauntSound()
    {
		SoundAsset tauntSound = playerSoundSet.getHeadshotTauntSound();
		if(tauntSound){
			audioSource.PlayOneShot(tauntSound.clip, tauntSound.volume); // audio source is a singleton
		}
    }

	/// <summary>
	/// Called every frame from Update. Whenever the primary is current and the secondary has
	/// bullets, it asks to switch to the secondary. Switch ignores the request while another action
	/// runs, so it is retried on later frames.
	/// </summary>
	public void processSwitchSecWeapon()
	{
		if(currentWeaponIndex == primaryWeaponIndex)
		{
			int secWeaponBulltesLeft = SecondaryWeaponBulletsLeft();

			if(secWeaponBulltesLeft > 0)
			{
				Switch(string.Empty, true);
			}
		}
	}
}
