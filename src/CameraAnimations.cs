/*
 * Runs a cinematic kill camera. A camera cloned from a prefab replaces the scene's cameras and UI.
 * A chained action sequence flies it toward an enemy while bending the global time scale, and two
 * exit steps then restore the view and the time scale. OnEnter must run before either tween,
 * because it creates movieCamera, hides the originals and records the time scale that
 * OnExitTimeScale may restore. isPlaying is set in OnEnter and cleared only in OnExitTimeScale;
 * while it is set, the enemy death handlers skip their headshot-score and level-complete work.
 */
using System;
using UnityEngine;

public class CameraAnimations : MonoBehaviour
{
    public GameObject cameraPrefab;
    public SoundAsset bulletTimeSound;

    /// <summary>
    /// Clone of cameraPrefab made on each OnEnter. The tweens move it, and OnExit deactivates it
    /// without destroying it.
    /// </summary>
    private GameObject				movieCamera;
    /// <summary>
    /// The scene's camera container. Only its direct children are hidden during the animation, and
    /// in CameraTween2 its children supply the rotations the movie camera eases back to.
    /// </summary>
    private GameObject				originalCamera;

    /// <summary>
    /// Time scale captured on entry. CameraTween2 starts its slow-down from 0.3 times this value,
    /// and OnExitTimeScale restores it only while slow motion is still in effect.
    /// </summary>
    private float					originalTimeScale = 1.0f;
    private GameObject				UI;
    private AmbientSoundManager		soundManager;

    private bool					isPlaying = false;
    /// <summary>
    /// Set when OnEnter makes the player silently immortal, so OnExitTimeScale cancels that exactly
    /// once.
    /// </summary>
    private bool					immortalityApplied = false;

    void Start()
    {
        // Both lookups are skipped when no prefab is assigned, so OnEnter depends on cameraPrefab
        // being set for originalCamera and UI to exist.
        if (cameraPrefab != null)
        {
            originalCamera = GameObject.Find("Cameras Container");

            if (originalCamera == null)
            {
                TestFlightUnity.PassCheckpointWithLogError("Cant find cameras container");
            }

            UI = GameObject.Find("UI");
        }
    }

    void OnEnable()
    {
        // The same delegates are registered on enable and removed on disable, so a disabled
        // component receives no enemy events.
        EvtBase<EvtDelegate<Enemy, float, bool>>.Register("enemyDie", OnHit);
        EvtBase<EvtDelegate<Enemy, float, bool>>.Register("enemyJustDie", OnEnemyJustDie);
    }

    void OnDisable()
    {
        EvtBase<EvtDelegate<Enemy, float, bool>>.Unregister("enemyDie", OnHit);
        EvtBase<EvtDelegate<Enemy, float, bool>>.Unregister("enemyJustDie", OnEnemyJustDie);
    }

    void OnEnter()
    {
        movieCamera = Instantiate(cameraPrefab) as GameObject;
        movieCamera.transform.position = originalCamera.transform.position;
        movieCamera.transform.rotation = originalCamera.transform.rotation;
        movieCamera.SetActive(true);

        // Only the container's children are switched off, so the container object itself stays
        // active.
        EnableChildrens(originalCamera, false);
        UI.SetActive(false);

        // Recorded before any tween changes TimeScale.scale.
        originalTimeScale = TimeScale.scale;
        isPlaying = true;

        PlayerManager playerManager = PlayerManager.instance;
        PlayerWeapon playerWeapon = playerManager.CameraControllerOwner.GetComponent<PlayerWeapon>();

        if (playerWeapon.ShouldShoot)
        {
            playerWeapon.ShootStop();
        }

        immortalityApplied = true;
        playerManager.playerHealth.ApplySilientImmortal();

        // The sound manager is looked up on the player once and cached. OnExit calls it, so it
        // relies on OnEnter having set it.
        if (soundManager == null)
        {
            soundManager = PlayerManager.instance.GetComponent<AmbientSoundManager>();
        }

        soundManager.MenuEntered();

        if (bulletTimeSound != null)
        {
            PlayerManager.instance.audioSource.PlayOneShot(bulletTimeSound.clip, bulletTimeSound.volume);
        }
    }

    void OnExit()
    {
        // Restores the view only. Time scale and immortality are handled by OnExitTimeScale, which
        // both tweens call after this.
        soundManager.MenuLeft();

        movieCamera.SetActive(false);
        EnableChildrens(originalCamera, true);
        UI.SetActive(true);

        Evt.Dispatch("endBulletAnimation");
    }

    void OnExitTimeScale()
    {
        PlayerManager playerManager = PlayerManager.instance;
        // sh is true only when slow motion is applied and not temporarily disabled. Then the
        // recorded scale returns; otherwise the game resumes at 1.0. Example: an entry scale of
        // 0.5 with slow motion active gives 0.5, and without slow motion gives 1.0.
        bool sh =  playerManager.slowMotionIsApplied ? !playerManager.SlowMotionTmpDisabled : false;
        TimeScale.scale = sh ? originalTimeScale : 1.0f;
        isPlaying = false;

        if (immortalityApplied)
        {
            immortalityApplied = false;
            PlayerManager.instance.playerHealth.CancelSilientImmortal();
        }
    }

    private bool _isLastKillEnemy(Enemy enemy)
    {
        bool isLastInLastWave = enemy.wave().IsEnemyLastInWave(enemy);
        bool isLastInModule = enemy.wave().IsEnemyLastInWave(enemy);

        // Counts as the final kill when the enemy is the last in its wave and the player is in the
        // last module.
        return enemy.wave().IsEnemyLastInWave(enemy) &&
            PlayerManager.instance.isInLastModule();
    }

    private void OnHit(Enemy enemy, float time, bool headshot)
    {
        bool haveHelmet = false;

        // A helmet blocks the bonus only when a child tagged Helmet exists and is still active, so
        // a deactivated helmet allows it.
        if (enemy.helmet)
        {
            GameObject helmet = enemy.gameObject.FindGameObjectWithTagInChilds("Helmet");

            haveHelmet = helmet != null && helmet.activeSelf;
        }

        // Headshots on hostages, or during the kill camera, never raise the score multiplier.
        if (!isPlaying && !enemy.isHostage && headshot && !haveHelmet)
        {
            ScoreManager.Instance.ScoreMultiplierWillIncreaseWithHeashot();
        }
    }

    private void OnEnemyJustDie(Enemy enemy, float time, bool headshot)
    {
        if (!isPlaying && !enemy.isHostage)
        {
            // A boss kill completes the level at once. Any other enemy must be the final kill of
            // the last module.
            if (enemy.boss || _isLastKillEnemy(enemy))
            {
                PlayerManager.instance.setLevelComplete();
            }
        }
    }

    private void CameraTween2(Enemy enemy, float time)
    {
        // Both the neck bone and the shootNotification child must exist under the enemy, because
        // they are used without checks.
        GameObject pelvis = enemy.gameObject.FindGameObjectWithNameInChilds("Base HumanNeck");

        GameObject shootNotification = enemy.gameObject.FindGameObjectWithNameInChilds("shootNotification");
        shootNotification.SetActive(false);

        Vector3 cameraPoint = movieCamera.transform.position;
        Vector3 pelvisPosition = pelvis.transform.position + Vector3.up * (0f);
        Vector3 cameraToTarget = (pelvisPosition - cameraPoint);

        // Unit vector perpendicular to the line of sight in the horizontal plane, with a random
        // sign, since Random.Range(0, 2) on ints yields 0 or 1. With the zero horizontal offset
        // below, it does not move the camera.
        Vector3 cameraParallel = Vector3.Cross(cameraToTarget, Vector3.up) * (UnityEngine.Random.Range(0, 2) == 0 ? 1.0f : -1.0f);
        cameraParallel.Normalize();

        Vector3 cameraDirection = cameraToTarget; cameraDirection.Normalize();

        const float cameraHeight = 0.3f;
        float cameraHorizontalOffset = (0.0f);
        float cameraForwardCloseOffset = 2.0f;

        // A sits 2 units short of the neck along the line of sight and 0.3 higher. Example: camera
        // at the origin and neck at (0,0,10) give A = (0,0.3,8) and B = (0,0.3,9), one unit
        // nearer.
        Vector3 cameraPoint_A = cameraPoint + cameraToTarget + Vector3.up * cameraHeight + cameraParallel * cameraHorizontalOffset - cameraDirection * cameraForwardCloseOffset;
        Vector3 cameraPoint_B = cameraPoint_A + cameraDirection;

        float destTimeScale = 0.01f;
        float startTimeScale = 0.3f * originalTimeScale;

        // Time is frozen when the sequence is built, until the time scale easing of the first
        // phase takes over.
        TimeScale.scale = 0.0f;

        // Scales time by the distance to cover (never under 1) over the full distance. Distance 10
        // and time 1 give 9.5 / 10 = 0.95; distance 1 gives 1 / 1 = 1.
        float timeCorrector = time * Mathf.Max(1, (cameraToTarget - cameraDirection * 0.5f).magnitude) / cameraToTarget.magnitude;

        UnityHelpers.ActionInterval ina_movePoint = new UnityHelpers.MoveTo(cameraPoint_A, timeCorrector);

        UnityHelpers.ActionInterval ina_rotateToTarget = new UnityHelpers.UpdateValue(0.0f, 1.0f, timeCorrector, delegate(float timeRate)
        {
            movieCamera.transform.LookAt(pelvis.transform.position + Vector3.up * (0f));
        });

        // During the approach the time scale eases from 0.3 times the entry value down to 0.01, so
        // the game nearly stops as the camera arrives.
        UnityHelpers.ActionInterval ina_timeScaleChanger = new UnityHelpers.EaseSine01Concave(
            new UnityHelpers.UpdateValue(0.0f, 1.0f, timeCorrector, delegate(float timeRate) { TimeScale.scale = startTimeScale * (1.0f - timeRate) + destTimeScale * timeRate; }));

        UnityHelpers.ActionInterval ina_1 = new UnityHelpers.Simultaneity(
            ina_movePoint, ina_rotateToTarget, ina_timeScaleChanger);

        // The one-unit push to B lasts time * 0.5 / distance. Distance 10 and time 1 give 0.05.
        float timeCorrector2 = time * 0.5f / cameraToTarget.magnitude;

        UnityHelpers.ActionInterval ina_movePoint2 = new UnityHelpers.MoveTo(cameraPoint_B, timeCorrector2);

        UnityHelpers.ActionInterval ina_rotateToTarget2 = new UnityHelpers.UpdateValue(0.0f, 1.0f, timeCorrector2, delegate(float timeRate)
        {
            movieCamera.transform.LookAt(pelvis.transform.position + Vector3.up * (0f));
        });

        UnityHelpers.ActionInterval ina_2 = new UnityHelpers.Simultaneity(
            ina_movePoint2, ina_rotateToTarget2);

        //Waiting for showing die animation

        float dieTimeScale = 0.4f;
        // Once close, time runs at 0.4 while the camera keeps looking at the neck for 0.9 * 0.4 =
        // 0.36.
        UnityHelpers.Call ina_ch1 = new UnityHelpers.Call(delegate { TimeScale.scale = dieTimeScale; });

        UnityHelpers.ActionInterval ina_watingDieAnimation = new UnityHelpers.UpdateValue(0.0f, 1.0f, 0.9f * dieTimeScale, delegate(float timeRate)
        {
            movieCamera.transform.LookAt(pelvis.transform.position + Vector3.up * (0f));
        });

        // The return takes 0.7 * 0.4 = 0.28 in total. It is split into 30 percent (0.084), easing
        // in over the first half of the path, and 70 percent (0.196), easing out over the second
        // half.
        float revertTimeCorrector = 0.7f * dieTimeScale;

        UnityHelpers.ActionInterval ina_movePointRev = new UnityHelpers.EaseExponentialIn(
            new UnityHelpers.UpdateValue(0.0f, 0.5f, revertTimeCorrector * 0.3f, delegate(float timeRate)
            {
                movieCamera.transform.position = Vector3.Lerp(cameraPoint_B, cameraPoint, timeRate);
            }));

        UnityHelpers.ActionInterval ina_movePointRev2 = new UnityHelpers.EaseExponentialOut(
            new UnityHelpers.UpdateValue(0.5f, 1.0f, revertTimeCorrector * 0.7f, delegate(float timeRate)
            {
                movieCamera.transform.position = Vector3.Lerp(cameraPoint_B, cameraPoint, timeRate);
            }));

        // n_timeRate maps 0.5..1 to 0..1. Each child of the movie camera's container slerps toward
        // the rotation of the same-named object under originalCamera, so those names must match.
        UnityHelpers.ActionInterval ina_rotateToInitRev = new UnityHelpers.UpdateValue(0.5f, 1.0f, revertTimeCorrector * 0.7f, delegate(float timeRate)
        {
            float n_timeRate = (timeRate - 0.5f) * 2;

            GameObject cc = movieCamera.FindGameObjectWithNameInChilds("container");

            foreach (Transform child in cc.transform)
            {
                GameObject go = originalCamera.FindGameObjectWithNameInChilds(child.gameObject.name);
                child.rotation = Quaternion.Slerp(child.rotation, go.transform.rotation, n_timeRate);
            }
        });

        UnityHelpers.ActionInterval ina_br = new UnityHelpers.Simultaneity(
            ina_movePointRev2, ina_rotateToInitRev);

        // The scene cameras and UI come back before time speeds up again.
        UnityHelpers.ActionInstant ina_ch2 = new UnityHelpers.Call(OnExit);

        // The time scale ramps from 0.4 back to 1 over a duration of 1. Only after that does
        // OnExitTimeScale set the final scale and clear isPlaying.
        UnityHelpers.ActionInterval ina_3 = new UnityHelpers.UpdateValue(dieTimeScale, 1.0f, 1, delegate(float timeRate)
        {
            TimeScale.scale = timeRate;
        }, true);

		UnityHelpers.ActionInstant ina_ch3 = new UnityHelpers.Call(OnExitTimeScale);

        // Phases in order: approach A, push to B, set 0.4, watch the death, return, restore the
        // view, ramp time, restore the time scale.
        UnityHelpers.Action action = new UnityHelpers.Sequence(
            ina_1, ina_2, ina_ch1, ina_watingDieAnimation, ina_movePointRev, ina_br, ina_ch2, ina_3, ina_ch3
            );

        action.Start(movieCamera);
    }

    /// <summary>
    /// Pelvis-targeted sequence: fast approach to the side of the enemy, then a 0.2 time scale push
    /// forward, then OnExit and OnExitTimeScale.
    /// </summary>
    private void CameraTween1(Enemy enemy, float time)
    {
        GameObject pelvis = enemy.gameObject.FindGameObjectWithNameInChilds("Base HumanPelvis");

        GameObject shootNotification = enemy.gameObject.FindGameObjectWithNameInChilds("shootNotification");
        shootNotification.SetActive(false);


        Vector3 cameraPoint = movieCamera.transform.position;
        
        // The aim point is one unit above the enemy's root, not the pelvis bone. The bone is used
        // only for LookAt.
        Vector3 pelvisPosition = enemy.gameObject.transform.position + Vector3.up;

        Vector3 cameraToTarget = pelvisPosition - cameraPoint;
        // Shortens the line of sight by one unit. A target 5 units away gives the factor 4/5, so
        // the camera stops 1 unit short.
        cameraToTarget *= (cameraToTarget.magnitude - 1.0f) / cameraToTarget.magnitude;

        Vector3 cameraParallel = Vector3.Cross(cameraToTarget, Vector3.up) * (UnityEngine.Random.Range(0, 2) == 0 ? 1.0f : -1.0f);
        cameraParallel.Normalize();

        Vector3 cameraDirection = cameraToTarget; cameraDirection.Normalize();

        const float cameraHeight = 0.5f;
        float cameraHorizontalOffset = (1.0f);
        float cameraForwardOffset = 2.0f;

        // A is 0.5 above and 1 unit to a random side of that stopping point. B lies 2 units
        // further along the line of sight.
        Vector3 cameraPoint_A = cameraPoint + cameraToTarget + Vector3.up * cameraHeight + cameraParallel * cameraHorizontalOffset;
        Vector3 cameraPoint_B = cameraPoint_A + cameraDirection * cameraForwardOffset;

        float destTimeScale = 0.2f;

        // The scale is 4.5 times time, and the approach lasts 0.4 times that scale. Time 0.2 gives
        // a scale of 0.9 and a duration of 0.36.
        float timeScaleSpeed = 1.8f * time / (0.4f);
        TimeScale.scale = timeScaleSpeed;

        UnityHelpers.ActionInterval ina_movePoint = new UnityHelpers.EaseExponentialOut(new UnityHelpers.MoveTo(cameraPoint_A, 0.4f * timeScaleSpeed), 0.4f);

        UnityHelpers.ActionInterval ina_rotateToTarget = new UnityHelpers.UpdateValue(0.0f, 1.0f, 0.4f * timeScaleSpeed, delegate(float v)
        {
            movieCamera.transform.LookAt(pelvis.transform.position + Vector3.up * (0.25f));
        });

        UnityHelpers.ActionInterval ina_1 = new UnityHelpers.Simultaneity(
            ina_movePoint, ina_rotateToTarget);

        // This Call, grouped with the push, drops time to 0.2 as the 0.96-long move toward B
        // begins. Meanwhile the camera keeps aiming 0.25 above the pelvis.
        UnityHelpers.Call ina_timeScaleControl = new UnityHelpers.Call(delegate { TimeScale.scale = destTimeScale; });

        UnityHelpers.ActionInterval ina_movePoint2 = new UnityHelpers.MoveTo(cameraPoint_B, 0.96f);

        UnityHelpers.ActionInterval ina_rotateToTarget2 = new UnityHelpers.UpdateValue(0.0f, 1.0f, 0.96f, delegate(float v)
        {
            movieCamera.transform.LookAt(pelvis.transform.position + Vector3.up * (0.25f));
        });

        UnityHelpers.ActionInterval ina_2 = new UnityHelpers.Simultaneity(
            ina_movePoint2, ina_timeScaleControl, ina_rotateToTarget2);


        UnityHelpers.ActionInstant ina_ch = new UnityHelpers.Call(OnExit);

        UnityHelpers.ActionInstant ina_ch3 = new UnityHelpers.Call(OnExitTimeScale);

        // There is no return flight here: OnExit and OnExitTimeScale run right after the push.
        UnityHelpers.Action action = new UnityHelpers.Sequence(
            ina_1, ina_2, ina_ch, ina_ch3);

        action.Start(movieCamera);
    }

    /// <summary>
    /// Toggles only direct children. Deeper objects keep their own active flags and follow their
    /// parent's state.
    /// </summary>
    void EnableChildrens(GameObject obj, bool enable)
    {
        foreach (Transform child in obj.transform)
        {
            child.gameObject.SetActive(enable);
        }
    }
}
