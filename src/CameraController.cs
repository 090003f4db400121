/*
 * Drives the first-person player camera: each frame, unless locked or dead, it turns the view from
 * device rotation or from accumulated swipe drags. Device rotation comes from the Unity gyroscope,
 * an OpenDiveController component, the compass or accelerometer, or the mouse in the editor. Yaw
 * is kept within rotationYRange of baseRotationY. Navigation calls move and turn the object
 * through tweens, switch rotation, shooting and reloading on or off, and then re-anchor the gyro
 * so the new heading becomes the reference. Before rotation, an aim-assist pass picks a collider
 * by raycasts and screen distance and nudges the view toward it through the same UpdateCommon path
 * the sensors use. angleOffset, cameraBase, referanceRotation and the cached clamp window are
 * shared state, so resetAllGyro and CacheValues refresh them together whenever the heading
 * changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExtensionMethods;
using UnityHelpers;

public class CameraController : MonoBehaviour
{
  /// <summary>
  /// Seconds for a walk or turn when NavigateToPoint is given no duration; also the starting value
  /// of currentDuration.
  /// </summary>
  public const float defaultDuration = 2.5f;
  private const float lowPassFilterFactor = 0.4f;
  /// <summary>
  /// Swipe delta summed by AddDrag since the last UpdateDrag; while nonzero it also blocks aim
  /// nudges and forces re-targeting when an enemy body is hit.
  /// </summary>
  private Vector2 dragAmount = Vector2.zero;
  /// <summary>
  /// Rotation captured by playerDies so revivePlayer can tween back to it.
  /// </summary>
  private Quaternion onDeadRotation = Quaternion.identity;
  public ControlsType currentControlsType;
  private float swipeSensitivity = 0.4f;
  private float keyboardExtra = 0.4f;
  /// <summary>
  /// True while a navigation is in progress; it gates distance scoring and switches off aim assist
  /// and keyboard target input.
  /// </summary>
  public bool currentlyNavigating;
  public bool stopAfterNavigation;
  public bool playerDead;
  public bool playerRotationEnabled = true;
  public float baseRotationX;
  /// <summary>
  /// Centre yaw of the allowed look window; CacheValues must run after it changes, or the clamp in
  /// UpdateCommon keeps using the old window.
  /// </summary>
  public float baseRotationY = 200f;
  public float baseRotationZ;
  public float rotationYRange = 70f;
  /// <summary>
  /// Set by NavigateToPoint and read later by moveToPosition and rotateToRotation, so those two use
  /// the duration of the last NavigateToPoint call.
  /// </summary>
  public float currentDuration = 2.5f;
  public float sensitivity = 1f;
  /// <summary>
  /// While true, UpdateCommon and UpdateEditorMouse ease toward the target instead of snapping, and
  /// Update keeps running even when the player is dead.
  /// </summary>
  private bool lerpRotations;
  private readonly bool cameraControllEnabled = true;
  public GameObject playerWeapon;
  public PlayerWeapon playerWeaponComponent;
  public UISmoothShowAndHide waitNotification;
  public UILabel gyroLabel;
  public GameObject PlayerBody;
  private float oldBaseRotationY;
  public static CameraBehavior _cameraBehavior;
  /// <summary>
  /// Direction of the held arrow key in viewport terms, with up as (0,1); zero means no key held.
  /// </summary>
  private Vector2 _inputDir = new Vector2(0, 0);
  private float _inputTimer = 0;
  /// <summary>
  /// Seconds between automatic target switches while an arrow key stays held.
  /// </summary>
  private readonly float _INPUT_INTERVAL = 0.5f;
  /// <summary>
  /// Chooses keyboard-driven aim assist in Update; set by _startInput and cleared only when
  /// UpdateDrag applies a swipe.
  /// </summary>
  public bool isControlFromKeyboard = false;

  private Quaternion baseIdentity = Quaternion.Euler(0, 0, 0);
  private Quaternion baseOrientation = Quaternion.Euler(0, 0, 0);
  /// <summary>
  /// Yaw-only rotation that places the gyro frame at the player's heading; rebuilt by
  /// UpdateCameraBaseRotation or SetCameraBaseRotation.
  /// </summary>
  private Quaternion cameraBase = Quaternion.identity;
  /// <summary>
  /// Rotation taken from the device's pose at reset time, later inverted into referanceRotation.
  /// </summary>
  private Quaternion calibration = Quaternion.identity;
  private readonly Quaternion baseOrientationRotationFix = Quaternion.identity;
  /// <summary>
  /// Inverse of baseOrientation times inverse of calibration, so gyro readings are measured
  /// relative to the pose at the last reset.
  /// </summary>
  private Quaternion referanceRotation = Quaternion.identity;
  /// <summary>
  /// Extra yaw in degrees applied between cameraBase and the gyro rotation; resetAllGyro sets it,
  /// and UpdateCommon shifts it whenever the view is clamped.
  /// </summary>
  private float angleOffset;
  /// <summary>
  /// Counter rather than flag, so nested LockUserControlls calls need the same number of unlocks;
  /// Update stops at any nonzero value, negative included.
  /// </summary>
  private int locked = 0;
  /// <summary>
  /// Stays true until the gyro returns a non-identity reading, so the one-time calibration in
  /// Update waits for real sensor data.
  /// </summary>
  private bool firstUpdate = true;
  private Transform gameObjectTransform;
  /// <summary>
  /// gyroUsed, setGyroUsed, lastUsedGyro and gyroOffset let the editor mouse view be frozen with
  /// Space and resumed without a jump.
  /// </summary>
  private bool gyroUsed = true;
  private Quaternion lastUsedGyro = Quaternion.identity;
  private Quaternion gyroOffset = Quaternion.identity;
  private Vector3 lastPosition;
  private bool setGyroUsed = true;
  private Quaternion _correction = Quaternion.identity;
  private Quaternion _targetCorrection = Quaternion.identity;
  private Quaternion _compassOrientation = Quaternion.identity;
  /// <summary>
  /// Clamp window cached by CacheValues from baseRotationY and rotationYRange; UpdateCommon reads
  /// these every call.
  /// </summary>
  private float rotationYRangeDouble;
  private float minAngle;
  private float maxAngle;
  private float leftAngle;
  private AnimationStateController animationController;
  private Vector3 lastValidOffset = Vector3.zero;
  private Vector3 previousAcceleration;
  private float previousCompass;
  private float lastUsedCompassBeforeLerp;
  private Vector3[] rotationValues;
  private Vector3[] accelerationValues;
  private readonly int vectorSize = 5;
  private bool shouldPlayWalkingSound = false;
  private bool walkingSoundEnabled = true;
  public float swipeLerp = 50f;
  private bool monitorLooksUp = false;

  #region Optimisation

  /// <summary>
  /// Set in Awake for device models matched by substring; it selects Input.gyro and a 90 degree
  /// base orientation instead of the OpenDiveController.
  /// </summary>
  private bool useUnityGyro = false;
  private OpenDiveController androidDiveController;
  private readonly Vector2 _cachedCenter = new Vector2(0.5f, 0.5f);
  private readonly Vector2 _cachedZero = Vector2.zero;
  private Vector3 _cachedEuler = Vector3.zero;
  private Quaternion swipeTargetRotation = Quaternion.identity;
  private Quaternion _newRotation = Quaternion.identity;
  private Vector3 _eu = Vector3.zero;

  /// <summary>
  /// Pitch in degrees captured by SetVerticalOffset and subtracted by UpdateGyro, so the pitch held
  /// at that moment is treated as level.
  /// </summary>
  private float currentVerticalOffset = 0;

  #endregion Optimisation

  public virtual void Awake()
  {
    // Restores the stored volume, with full volume (1) when no value has been saved yet.
    AudioListener.volume = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("volume", 1f);

    currentControlsType = UserPreferences.currentControlsType;
    swipeSensitivity = UserPreferences.SwipeSensitivity;
    Evt.Register("controlsTypeChanged", UpdateControlsType);
    Evt<float>.Register("swipeSensitivityChanged", SwipeSensitivityChanged);

    gameObjectTransform = gameObject.transform;
    // The initial facing comes from the inspector base angles, and swipeTargetRotation then starts
    // from it.
    transform.rotation = Quaternion.Euler(new Vector3(baseRotationX, baseRotationY, baseRotationZ));

    swipeTargetRotation = gameObjectTransform.localRotation;

    rotationValues = new Vector3[vectorSize];
    accelerationValues = new Vector3[vectorSize];
    // Only these model substrings switch to Unity's gyro and compass; every other device relies on
    // an OpenDiveController found later in Update.
    if (SystemInfo.deviceModel.Contains("KFAP") || SystemInfo.deviceModel.Contains("KFTH") || SystemInfo.deviceModel.Contains("KFJW") || SystemInfo.deviceModel.Contains("KFTT"))
    {
      useUnityGyro = true;
      Input.gyro.enabled = true;
      Input.compass.enabled = true;
      baseIdentity = Quaternion.Euler(90, 0, 0);
      baseOrientation = Quaternion.Euler(90, 0, 0);
    }

    Evt.Register("MakeWeaponsAndHandVisible", SwitchWalkingSoundsOn);
    Evt.Register("MakeWeaponsAndHandInvisible", SwitchWalkingSoundsOff);
  }

  public void PauseSounds()
  {
    // Mutes only this object's own audio source, not the global AudioListener volume.
    audio.mute = true;
  }

  public void ResumeSounds()
  {
    audio.mute = false;
  }

  public void MonitorLooksUp()
  {
    monitorLooksUp = true;
  }

  public void FinishMonitorLooksUp()
  {
    monitorLooksUp = false;
  }

  #region CameraAdjust

  /// <summary>
  /// Aim-nudge tuning: a nudge of CAMERA_ADJUST_MAX_DURATION seconds runs CAMERA_ADJUST_MAX_STEPS
  /// steps of CAMERA_ADJUST_MAX_MOVEMENT degrees, stops within CAMERA_ADJUST_MAX_EPSILON of screen
  /// centre, and the nearest-target search reaches CAMERA_NEAREST_MAX_DISTANCE viewport units.
  /// </summary>
  private static readonly float CAMERA_ADJUST_MAX_STEPS = 15;
  private static readonly float CAMERA_ADJUST_MAX_MOVEMENT = 0.1f;
  private static readonly float CAMERA_ADJUST_MAX_DURATION = 0.3f;
  private static readonly float CAMERA_ADJUST_MAX_EPSILON = 0.005f;
  private static readonly float CAMERA_NEAREST_MAX_DISTANCE = 0.15f;

  #endregion CameraAdjust

  private void OnDestroy()
  {
    Evt.Unregister("controlsTypeChanged", UpdateControlsType);
    Evt<float>.Unregister("swipeSensitivityChanged", SwipeSensitivityChanged);
  }

  private void UpdateControlsType()
  {
    currentControlsType = UserPreferences.currentControlsType;
  }

  private void SwipeSensitivityChanged(float value)
  {
    swipeSensitivity = value;
  }

  /// <summary>
  /// Sets the static behaviour shared by every instance; Update calls it on a frame where the
  /// behaviour is NotSet and only starts rotating on the next frame.
  /// </summary>
  public static void DetectBehavior()
  {
    if (SystemInfo.supportsGyroscope)
    {
      _cameraBehavior = CameraBehavior.AndroidGyro;
    }
    else if (SystemInfo.supportsAccelerometer)
    {
      _cameraBehavior = CameraBehavior.AndroidCompass;
    }
    else
    {
      _cameraBehavior = CameraBehavior.RequirementsNotMet;
    }
  }

  public bool playerShootingEnabled
  {
    // Reports false when no weapon component is assigned; the setter then does nothing.
    get
    {
      return playerWeaponComponent != null && playerWeaponComponent.ShootingEnabled;
    }
    set
    {
      if (playerWeaponComponent != null)
        playerWeaponComponent.ShootingEnabled = value;
    }
  }

  public bool playerReloadingEnabled
  {
    get
    {
      return playerWeaponComponent != null && playerWeaponComponent.RelaodingEanabled;
    }
    set
    {
      if (playerWeaponComponent != null)
        playerWeaponComponent.RelaodingEanabled = value;
    }
  }

  /// <summary>
  /// Teleports without a tween, so lastPosition is set to the target and no walked distance is
  /// scored. The new yaw becomes baseRotationY and CacheValues recentres the clamp window on it.
  /// resetAllGyro then makes the current device pose map to that heading. ShootStop is called
  /// without a null check, so playerWeaponComponent must be assigned.
  /// </summary>
  public void NavigateToPointInstantly(Vector3 point, Quaternion rotation, bool rotationEnabled = false, bool shootingEnabled = false, bool reloadingEnabled = false, bool stoppingAfterNavigation = false)
  {
    if (playerDead)
      TestFlightUnity.PassCheckpointWithLogError("Player dead and trying to navigate!");

    currentlyNavigating = true;

    playerRotationEnabled = rotationEnabled;
    playerShootingEnabled = shootingEnabled;
    playerReloadingEnabled = reloadingEnabled;
    stopAfterNavigation = stoppingAfterNavigation;

    oldBaseRotationY = baseRotationY;

    gameObjectTransform.position = point;
    lastPosition = point;

    gameObjectTransform.rotation = rotation;
    baseRotationY = rotation.eulerAngles.y;

    CacheValues();

    currentlyNavigating = false;

    // When the navigation ends the segment, all controls come back and the wait notice hides;
    // otherwise the notice shows while shooting stays off.
    if (stopAfterNavigation)
    {
      playerRotationEnabled = true;
      playerShootingEnabled = true;
      playerReloadingEnabled = true;

      if (waitNotification != null)
        waitNotification.Hide();
    }
    else if (!shootingEnabled && waitNotification != null)
    {
      waitNotification.Show();
    }

    resetAllGyro();
    playerWeaponComponent.ShootStop();
    AimNearestCol = false;
  }

  /// <summary>
  /// Starts an animated walk; the rotation tween runs only when rotation is disabled, because
  /// rotateToRotation checks playerRotationEnabled, which was just set from rotationEnabled. The
  /// end-of-walk work (idle animation, re-enabling controls, gyro re-anchor) happens later in
  /// playerPointReached.
  /// </summary>
  public void NavigateToPoint(Vector3 point, Quaternion rotation, float duration = defaultDuration, bool rotationEnabled = false, bool shootingEnabled = false, bool reloadingEnabled = false, bool stoppingAfterNavigation = false, bool forceStateIdle = false)
  {
    currentDuration = duration;
    if (playerDead)
      TestFlightUnity.PassCheckpointWithLogError("Player dead and trying to navigate!");

    if (waitNotification != null)
    {
      if (!shootingEnabled)
      {
        waitNotification.Show();
      }
      else
      {
        waitNotification.Hide();
      }
    }

    currentlyNavigating = true;

    playerRotationEnabled = rotationEnabled;
    playerShootingEnabled = shootingEnabled;
    playerReloadingEnabled = reloadingEnabled;
    stopAfterNavigation = stoppingAfterNavigation;

    oldBaseRotationY = baseRotationY;
    // forceStateIdle leaves the body animation as it is instead of switching it to walking.
    if (!forceStateIdle && animationController != null)
    {
      animationController.stateMoving = "walk";
    }

    moveToPosition(point);
    if (!rotationEnabled)
    {
      rotateToRotation(rotation.eulerAngles);
      playerWeaponComponent.ShootStop();
    }
    AimNearestCol = false;
  }

  public void moveToPosition(Vector3 position)
  {
    // Determine which sound to play
    if (walkingSoundEnabled)
    {
      // A height change above 0.1 units plays the climb sound instead of the walk sound.
      if (Mathf.Abs(transform.position.y - position.y) > 0.1f)
      {
        PlayerManager.instance.PlayClimbSound();
      }
      else
      {
        PlayerManager.instance.PlayWalkSound();
      }
    }
    // Remembered so SwitchWalkingSoundsOff can end a walking sound that is still running.
    shouldPlayWalkingSound = true;

    // The move tween runs for currentDuration and then calls playerPointReached, which ends the
    // navigation.
    new Sequence(
      new MoveTo(position, currentDuration),
      new Call(playerPointReached)
    ).Start(gameObject);
  }

  /// <summary>
  /// baseRotationY and the clamp window move to the target yaw even when no tween starts, so
  /// player-controlled rotation is re-centred on the new heading.
  /// </summary>
  public void rotateToRotation(Vector3 rotation)
  {
    if (!playerRotationEnabled)
    {
      new RotateQuaternionSpherically(Quaternion.Euler(rotation), currentDuration).Start(gameObject);
    }
    baseRotationY = rotation.y;
    CacheValues();
  }

  private void baseRotationYSet(float rotation)
  {
    baseRotationY = rotation;
    CacheValues();
  }

  private void UpdateWeapon()
  {
    if ((bool)playerWeapon)
    {
      playerWeaponComponent = playerWeapon.GetComponent<PlayerWeapon>();
    }
  }

  #region Unity callbacks

  private void Start()
  {
    if (PlayerBody == null)
    {
      return;
    }

    animationController = PlayerBody.GetComponent<AnimationStateController>();
    if (animationController != null)
    {
      animationController.stateMoving = "idle";
    }
  }

  private void Update()
  {
    // Without Unity gyro, the whole Update is skipped until an OpenDiveController exists on this
    // object, including drag and aim; the lookup repeats every frame until one is found.
    if (!useUnityGyro && androidDiveController == null)
    {
      androidDiveController = gameObject.GetComponent<OpenDiveController>();
      if (androidDiveController == null)
        return;
      androidDiveController.enabled = true;
    }

    // One-time gyro anchoring. The order matters: calibration and base orientation must be set
    // before RecalculateReferenceRotation combines them, and angleOffset starts as the yaw of the
    // calibrated reading.
    if (firstUpdate && currentControlsType == ControlsType.GYROSCOPE)
    {
      Quaternion gyroQuat = GetGyroQuaternion();
      if (Mathf.Abs(gyroQuat.x) >= float.Epsilon || Mathf.Abs(gyroQuat.y) >= float.Epsilon || Mathf.Abs(gyroQuat.z) >= float.Epsilon)
      {
        lastUsedGyro = GetGyroQuaternion();
        ResetBaseOrientation();
        UpdateCalibration(true);
        UpdateCameraBaseRotation(true);
        RecalculateReferenceRotation();

        angleOffset = ConvertRotation(referanceRotation * GetGyroQuaternion()).eulerAngles.y;

        CacheValues();
        firstUpdate = false;

        previousCompass = Input.compass.magneticHeading;
        previousAcceleration = Input.acceleration;
        lastUsedCompassBeforeLerp = lastUsedGyro.eulerAngles.y;
      }
      // Runs every frame until the anchoring succeeds, so the weapon component is picked up even
      // if playerWeapon is assigned late.
      UpdateWeapon();
    }

    // A dead player keeps control only during the revive ease-in window, when lerpRotations is
    // true.
    if ((playerDead && !lerpRotations) || locked != 0)
    {
      return;
    }

    // Aim assist runs before the rotation update, so a nudge made here can be replaced by this
    // frame's gyro or drag rotation.
    updateInput();
    if (isControlFromKeyboard)
    {
      AutoAdjustAimKeyBoard();
    }
    else
    {
      AutoAdjustAim();
    }
    if (currentControlsType == ControlsType.GYROSCOPE)
    {
      if (playerRotationEnabled)
      {
        switch (_cameraBehavior)
        {
          case CameraBehavior.NotSet:
            DetectBehavior();
            break;

          case CameraBehavior.RequirementsNotMet:
            break;

          case CameraBehavior.EditorMouse:
            UpdateEditorMouse();
            break;

          case CameraBehavior.IOSGyro:
            UpdateGyro();
            break;

          case CameraBehavior.AndroidGyro:
            UpdateGyro();
            break;

          case CameraBehavior.AndroidGyroCompass:
            break;

          case CameraBehavior.AndroidCompass:

            UpdateAndroidCompass();

            break;
        }
      }
    }
    else
    {
      UpdateDrag();
    }

    if (currentlyNavigating)
    {
      // Scores walked distance in chunks: only after moving more than 0.5 units (squared 0.25) is
      // the length reported and the reference point moved.
      float distSquare = (lastPosition - gameObjectTransform.position).sqrMagnitude;
      if (distSquare > 0.25)
      {
        ScoreManager.Instance.DistancePassed(Mathf.Sqrt(distSquare));
        lastPosition = gameObjectTransform.position;
      }
    }

    if (monitorLooksUp)
    {
      // In swipe mode any frame counts as looking up; otherwise pitch must be just above 0 or just
      // below 360 degrees, that is, near level. Exactly 0 does not count.
      if (currentControlsType == ControlsType.SWIPE)
      {
        Evt.Dispatch("TutorialPlayerLooksUp");
      }
      else
      {
        float xAngle = transform.localRotation.eulerAngles.x;
        if ((xAngle > 0 && xAngle < 5) || (xAngle > 355 && xAngle < 360))
        {
          Evt.Dispatch("TutorialPlayerLooksUp");
        }
      }
    }
  }

  /// <summary>
  /// Applies the frame's swipe once and then clears it. For example, a drag of (10, 5) at
  /// sensitivity 0.4 becomes (4, 2): yaw +4 and pitch x −2, which tilts the camera up in Unity. The
  /// result goes through UpdateCommon's yaw clamp.
  /// </summary>
  private void UpdateDrag()
  {
    if (dragAmount != _cachedZero)
    {
      dragAmount *= swipeSensitivity;
      _cachedEuler = gameObjectTransform.eulerAngles;
      swipeTargetRotation = Quaternion.Euler(_cachedEuler.x - dragAmount.y, _cachedEuler.y + dragAmount.x, _cachedEuler.z);
      UpdateCommon(swipeTargetRotation);

      dragAmount = _cachedZero;
      isControlFromKeyboard = false;
    }
  }

  #endregion Unity callbacks

  /// <summary>
  /// Called by the move sequence when the walk tween ends.
  /// </summary>
  private void playerPointReached()
  {
    if (animationController != null)
    {
      animationController.stateMoving = "idle";
    }
    currentlyNavigating = false;
    if (stopAfterNavigation)
    {
      playerRotationEnabled = true;
      playerShootingEnabled = true;
      playerReloadingEnabled = true;

      if (waitNotification != null)
        waitNotification.Hide();

      PlayerManager.instance.WalkingFinished();
      shouldPlayWalkingSound = false;
    }

    // The gyro is re-anchored to the arrival heading, and rotation eases for 0.5 s so the change
    // of reference does not snap. disableLerp is called by name, so its name must match the
    // string.
    resetAllGyro();
    lerpRotations = true;
    dragAmount = Vector2.zero;
    LeanTween.delayedCall(gameObject, 0.5f, "disableLerp");
  }

  /// <summary>
  /// Makes the current device pose produce the current heading. cameraBase becomes the current yaw,
  /// calibration and the reference are rebuilt, and angleOffset is the difference between the
  /// actual yaw and the yaw the gyro would give. For example, actual 200 and gyro-derived 230 give
  /// angleOffset −30.
  /// </summary>
  private void resetAllGyro()
  {
    oldBaseRotationY = baseRotationY;
    SetCameraBaseRotation(transform.rotation.eulerAngles.y);
    UpdateCalibration(true);
    RecalculateReferenceRotation();

    lastUsedGyro = GetGyroQuaternion();

    Quaternion a = Quaternion.identity;
    if (useUnityGyro)
    {
      a = cameraBase * ConvertRotation(referanceRotation * GetGyroQuaternion());
    }
    else
    {
      // On the OpenDiveController path the yaw first snaps back to baseRotationY, keeping pitch
      // and roll.
      transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, baseRotationY, transform.rotation.eulerAngles.z);
      a = cameraBase * GetGyroQuaternion();
    }

    angleOffset = transform.rotation.eulerAngles.y - a.eulerAngles.y;

    CacheValues();
  }

  private void disableLerp()
  {
    lerpRotations = false;
  }

  /// <summary>
  /// Returns identity whenever no sensor source is available, which also happens outside gyroscope
  /// mode without Unity gyro. Update's first-frame check reads identity as "no data yet".
  /// </summary>
  private Quaternion GetGyroQuaternion()
  {
    if (useUnityGyro)
    {
      return Input.gyro.attitude;
    }
    if (androidDiveController == null)
    {
      if (currentControlsType == ControlsType.GYROSCOPE)
      {
        androidDiveController = gameObject.GetComponent<OpenDiveController>();
        if (androidDiveController == null)
          return Quaternion.identity;
      }
      else
      {
        return Quaternion.identity;
      }
    }
    return androidDiveController.GetRotation();
  }

  #region EditorControls

  private void UpdateEditorMouse()
  {
    // Maps the mouse to −1..1 on each axis, then to yaw within ±rotationYRange of baseRotationY
    // and pitch within ±90. For example, the right edge with base 200 and range 70 gives yaw 270.
    float x = (((float)Input.mousePosition.x / (float)Screen.width) * 2f) - 1f;
    float y = (((float)Input.mousePosition.y / (float)Screen.height) * 2f) - 1f;
    x *= rotationYRange;
    x += baseRotationY;
    y *= 90f;
    Quaternion quaternion = Quaternion.Euler(new Vector3(-y, x, 0f));
    // When Space has turned tracking off, lastUsedGyro freezes; on resume, gyroOffset takes in the
    // difference, so the view continues from where it stopped.
    if (setGyroUsed)
    {
      if (!gyroUsed)
      {
        gyroOffset = Quaternion.Euler((gyroOffset.eulerAngles + quaternion.eulerAngles) - lastUsedGyro.eulerAngles);
        gyroUsed = true;
      }
      lastUsedGyro = quaternion;
    }
    else
    {
      gyroUsed = false;
    }
    quaternion = Quaternion.Euler(lastUsedGyro.eulerAngles - gyroOffset.eulerAngles);
    if (cameraControllEnabled)
    {
      transform.localRotation = lerpRotations ? Quaternion.Lerp(transform.rotation, quaternion, Time.deltaTime * 3f) : quaternion;
    }
    HandleEditorMovement();
  }

  #endregion EditorControls

  #region UnityGyroControls

  /// <summary>
  /// Builds the target as cameraBase, then the angleOffset yaw, then the gyro. On the Unity-gyro
  /// path the reading is first made relative by referanceRotation and converted by ConvertRotation.
  /// Pitch is brought into −180..180, scaled by sensitivity only on this path, clamped to ±90, and
  /// the stored vertical offset is removed.
  /// </summary>
  private void UpdateGyro()
  {
    if (useUnityGyro)
    {
      Quaternion newRotation = cameraBase * Quaternion.Euler(0, angleOffset, 0) * ConvertRotation(referanceRotation * GetGyroQuaternion());
      Vector3 newRotationEuler = newRotation.eulerAngles;

      if (gyroLabel)
      {
        // Shows the raw pitch, before it is wrapped and scaled.
        gyroLabel.text = newRotationEuler.x.ToString();
      }

      if (newRotationEuler.x > 180)
      {
        newRotationEuler.x -= 360;
      }

      newRotationEuler.x *= sensitivity;
      newRotationEuler.x = Mathf.Clamp(newRotationEuler.x, -90f, 90f);
      // Yaw is scaled around the base heading. For example, with sensitivity 2, base 200 and yaw
      // 220, the result is 240.
      newRotationEuler.y = ((newRotationEuler.y - baseRotationY) * sensitivity) + baseRotationY;

      newRotation = Quaternion.Euler(newRotationEuler);
      newRotation *= Quaternion.Euler(-currentVerticalOffset, 0, 0);

      UpdateCommon(newRotation);
    }
    else
    {
      _newRotation = cameraBase * Quaternion.Euler(0, angleOffset, 0) * GetGyroQuaternion();
      _eu = _newRotation.eulerAngles;

      if (_eu.x > 180)
      {
        _eu.x -= 360;
      }

      if (_eu.x < -180)
      {
        _eu.x += 360;
      }

      _eu.x = Mathf.Clamp(_eu.x, -90f, 90f);
      _newRotation = Quaternion.Euler(_eu);
      _newRotation = _newRotation * Quaternion.Euler(-currentVerticalOffset, 0, 0);

      UpdateCommon(_newRotation);
    }
  }

  /// <summary>
  /// Stores the current device pitch, wrapped to −180..180, scaled and clamped to ±clampOverride,
  /// as the offset UpdateGyro removes, so the present tilt becomes the new horizon.
  /// </summary>
  public void SetVerticalOffset(float clampOverride = 45)
  {
    if (useUnityGyro)
    {
      _newRotation = cameraBase * Quaternion.Euler(0, angleOffset, 0) * ConvertRotation(referanceRotation * GetGyroQuaternion());
    }
    else
    {
      _newRotation = cameraBase * Quaternion.Euler(0, angleOffset, 0) * GetGyroQuaternion();
    }

    _eu = _newRotation.eulerAngles;

    if (_eu.x > 180)
    {
      _eu.x -= 360;
    }

    _eu.x *= sensitivity;
    _eu.x = Mathf.Clamp(_eu.x, -clampOverride, clampOverride);

    currentVerticalOffset = _eu.x;
  }

  /// <summary>
  /// Shared sink for gyro, drag and aim-nudge rotations. It measures the target yaw against the
  /// cached window, clamps it to an edge when it falls outside, and moves the excess into
  /// angleOffset, so later gyro frames start from the clamped heading. It writes the transform only
  /// while player rotation is enabled.
  /// </summary>
  private void UpdateCommon(Quaternion newRotation)
  {
    float rotationProgress = 0f;
    float angle = newRotation.eulerAngles.y;

    // Window fully inside 0..360. Example: base 200 and range 70 give min 130 and max 270. Yaw 300
    // gives angle 170, and 170/140 ≈ 1.21 > 1, so angleOffset drops by (170 − 270) + 130 = 30 and
    // yaw is set to 270.
    if (minAngle > 0f && maxAngle < 360f)
    {
      angle -= minAngle;

      if (angle > leftAngle)
      {
        rotationProgress = -1f;
      }
      else
      {
        rotationProgress = angle / rotationYRangeDouble;
      }
    }
    else if (minAngle < 0f && maxAngle < 360f)
    {
      angle -= minAngle;

      if (angle > 360)
      {
        angle -= 360;
      }

      if (angle > leftAngle)
      {
        rotationProgress = -1f;
      }
      else
      {
        rotationProgress = angle / rotationYRangeDouble;
      }
    }
    else if (minAngle > 0f && maxAngle > 360f)
    {
      angle += (360 - minAngle);

      if (angle > 360f)
      {
        angle -= 360f;
      }

      if (angle > leftAngle)
      {
        rotationProgress = -1f;
      }
      else
      {
        rotationProgress = angle / rotationYRangeDouble;
      }
    }

    // Angles above leftAngle (180 + range) are marked −1 and count as past the lower edge; any
    // other value above 1 is past the upper edge. If min is exactly 0, max is exactly 360, or
    // range covers both sides, no branch runs and nothing is clamped.
    if (rotationProgress > 1f)
    {
      angleOffset -= (angle - maxAngle) + minAngle;

      if (angleOffset > 360)
      {
        angleOffset -= 360;
      }

      newRotation = Quaternion.Euler(newRotation.eulerAngles.x, baseRotationY + rotationYRange, newRotation.eulerAngles.z);
    }
    else if (rotationProgress < 0f)
    {
      // Lower-edge case. For example, yaw 100 with min 130 gives angle −30, so angleOffset grows
      // by 30 and yaw is pinned to base − range.
      angleOffset -= angle;

      newRotation = Quaternion.Euler(newRotation.eulerAngles.x, baseRotationY - rotationYRange, newRotation.eulerAngles.z);
    }

    if (cameraControllEnabled && playerRotationEnabled)
    {
      if (!useUnityGyro && currentControlsType == ControlsType.GYROSCOPE && Input.deviceOrientation == DeviceOrientation.LandscapeRight)
      {
        // In LandscapeRight the OpenDiveController rotation is rolled 180 degrees so the picture
        // stays upright.
        newRotation *= Quaternion.Euler(0, 0, 180);
      }

      // Eases by 3 × deltaTime per frame while lerpRotations is set, otherwise snaps.
      transform.localRotation = lerpRotations ? Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * 3f) : newRotation;
    }
  }

  private void SetAngleOffsetAfterNavigation()
  {
    // Moves angleOffset by the yaw change since navigation began. For example, old 200 and new 290
    // give −90.
    angleOffset += oldBaseRotationY - baseRotationY;
  }

  #endregion UnityGyroControls

  /// <summary>
  /// Fallback without a gyroscope. Yaw comes from the magnetic heading when the raw compass vector
  /// is nonzero, otherwise from sideways tilt (acceleration.x × −70). Pitch is acceleration.z × 45
  /// + 90, so z = −1 gives 45 and z = 0 gives 90. Each call moves 10% of the way to the target.
  /// </summary>
  private void UpdateAndroidCompass()
  {
    float z = 0;
    Vector3 raw = Input.compass.rawVector;
    if (Mathf.Abs(raw.x) >= float.Epsilon || Mathf.Abs(raw.y) > float.Epsilon || Mathf.Abs(raw.z) > float.Epsilon)
    {
      z = -Input.compass.magneticHeading;
    }
    else
    {
      z = Input.acceleration.x * -70f;
    }

    transform.rotation = Quaternion.Slerp(
      transform.rotation,
      cameraBase * ConvertRotation(
        referanceRotation *
        Quaternion.Euler(new Vector3(0f, 0f, z)) *
        Quaternion.Euler(new Vector3(Input.acceleration.z * 45f + 90f, 0, 0))), 0.1f);
  }

  /// <summary>
  /// Re-runs Awake, which reloads preferences, registers the event handlers again and resets the
  /// rotation, then forces the gyro path for all instances.
  /// </summary>
  public void ForceGyro()
  {
    Awake();
    _cameraBehavior = CameraBehavior.IOSGyro;
  }

  public void ForceCompass()
  {
    Awake();
    _cameraBehavior = CameraBehavior.AndroidCompass;
  }

  /// <summary>
  /// Recomputes the clamp window. For example, base 200 and range 70 give a double range of 140,
  /// min 130, max 270, and leftAngle 360 − 220/2 = 250, the cut-off between the two sides of the
  /// excluded arc.
  /// </summary>
  private void CacheValues()
  {
    rotationYRangeDouble = 2f * rotationYRange;
    minAngle = baseRotationY - rotationYRange;
    maxAngle = baseRotationY + rotationYRange;
    leftAngle = 360f - (360f - rotationYRangeDouble) / 2f;
  }

  #region EditorHandlers

  /// <summary>
  /// The else-if chain handles at most one mouse action per frame, and a release stops shooting
  /// only while shooting is enabled.
  /// </summary>
  private void HandleEditorShooting()
  {
    if (Input.GetMouseButtonDown(0))
    {
      if (playerShootingEnabled)
        playerWeaponComponent.ShootStart();
    }
    else if (Input.GetMouseButtonUp(0))
    {
      if (playerShootingEnabled)
        playerWeaponComponent.ShootStop();
    }
    else if (Input.GetMouseButtonDown(1) && playerReloadingEnabled)
    {
      playerWeaponComponent.Reload();
    }
  }

  /// <summary>
  /// Editor free movement at 10 units per second, or 30 with Shift, flattened to the horizontal
  /// plane. Movement and animation states are applied only when an AnimationStateController exists.
  /// Ctrl forces idle and skips movement. With several keys held, the last matching direction
  /// (right over left over back over forward) sets stateDirection.
  /// </summary>
  private void HandleEditorMovement()
  {
    bool isSpeedUp = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
    bool isPaused = (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
    bool isForward = (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W));
    bool isDown = (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S));
    bool isLeft = (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A));
    bool isRight = (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D));
    float speed = isSpeedUp ? 30 : 10;
    bool isMoving = false;
    if (animationController != null)
    {
      if (isPaused)
      {
        animationController.stateMoving = "idle";
      }
      else
      {
        if (isForward)
        {
          transform.position += new Vector3(transform.forward.x, 0, transform.forward.z) * Time.deltaTime * speed;
          isMoving = true;
          animationController.stateDirection = "forward";
        }
        if (isDown)
        {
          transform.position += new Vector3(transform.forward.x, 0, transform.forward.z) * Time.deltaTime * -speed;
          isMoving = true;
          animationController.stateDirection = "back";
        }
        if (isLeft)
        {
          transform.position += new Vector3(transform.right.x, 0, transform.right.z) * Time.deltaTime * -speed;
          isMoving = true;
          animationController.stateDirection = "left";
        }
        if (isRight)
        {
          transform.position += new Vector3(transform.right.x, 0, transform.right.z) * Time.deltaTime * speed;
          isMoving = true;
          animationController.stateDirection = "right";
        }
        if (isMoving)
        {
          animationController.stateMoving = isSpeedUp ? "run" : "walk";
        }
        else
        {
          animationController.stateMoving = "idle";
        }
      }
    }
    // GetKey fires these every frame the key is held, unlike the Space and M toggles below.
    if (Input.GetKey(KeyCode.E))
    {
      playerWeaponComponent.SwitchToSecondary();
    }
    if (Input.GetKey(KeyCode.Q))
    {
      playerWeaponComponent.Aim();
    }
    if (Input.GetKeyDown(KeyCode.Space))
    {
      setGyroUsed = !setGyroUsed;
    }
    if (Input.GetKeyUp(KeyCode.M))
    {
      // Toggles between mute and full volume; SetVolume stores and saves the value at once.
      SetVolume(AudioListener.volume > 0 ? 0 : 1);
    }
  }

  private void SetVolume(float volume)
  {
    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("volume", volume);
    AudioListener.volume = volume;

    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
  }

  #endregion EditorHandlers 
  
  private void ResetBaseOrientation()
  {
    baseOrientation = baseIdentity;
  }

  private void UpdateCalibration(bool onlyHorizontal)
  {
    if (onlyHorizontal)
    {
      // Projects the device's backward axis onto its x–y plane. calibration is the turn from up to
      // that direction, or identity when the device lies flat and the projection is zero.
      Vector3 from = GetGyroQuaternion() * -Vector3.forward;
      from.z = 0;

      calibration = from == Vector3.zero ?
        Quaternion.identity :
        Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, from);
    }
    else
    {
      calibration = GetGyroQuaternion();
    }
  }

  private void UpdateCameraBaseRotation(bool onlyHorizontal)
  {
    if (onlyHorizontal)
    {
      Vector3 from = transform.forward;
      // Only the horizontal part of the current facing is kept, so cameraBase carries yaw but no
      // pitch; looking straight up or down gives identity.
      from.y = 0;

      cameraBase = from == Vector3.zero ?
        Quaternion.identity :
        Quaternion.FromToRotation(Vector3.forward, from);
    }
    else
    {
      cameraBase = transform.rotation;
    }
  }

  private void RecalculateReferenceRotation()
  {
    referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
  }

  private void SetCameraBaseRotation(float rotationY)
  {
    // A yaw within float epsilon of zero gives exactly identity.
    cameraBase = Mathf.Abs(rotationY) < float.Epsilon ?
      Quaternion.identity :
      Quaternion.Euler(0, rotationY, 0);
  }

  private static Quaternion ConvertRotation(Quaternion q)
  {
    // Since q and −q are the same rotation, this equals negating x and y, which mirrors the
    // rotation axis in x and y and keeps z.
    return new Quaternion(q.x, q.y, -q.z, -q.w);
  }

  #region Interface

  /// <summary>
  /// Stops fire on the PlayerWeapon of this object and tips the view 90 degrees on each local axis
  /// over 0.5 s. Update then ignores input until revivePlayer.
  /// </summary>
  public void playerDies()
  {
    gameObject.GetComponent<PlayerWeapon>().ShootStop();
    playerDead = true;
    onDeadRotation = gameObjectTransform.rotation;
    LeanTween.rotateLocal(
      gameObject,
      gameObjectTransform.localRotation.eulerAngles - new Vector3(90f, 90f, 90f),
      0.5f,
      new Hashtable()
      {
        { "ease", LeanTweenType.easeOutQuad }
      });
  }

  /// <summary>
  /// Lerping is turned on first so Update runs again during the 0.5 s turn back. After 0.7 s, both
  /// by-name delayed calls turn lerping off and mark the player alive.
  /// </summary>
  public void revivePlayer()
  {
    lerpRotations = true;
    LeanTween.rotate(gameObject, onDeadRotation.eulerAngles, 0.5f, new Hashtable()
		{
			{"ease", LeanTweenType.easeOutQuad}
		});
    LeanTween.delayedCall(gameObject, 0.7f, "disableLerp");
    LeanTween.delayedCall(gameObject, 0.7f, "setPlayerAlive");
  }

  private void setPlayerAlive()
  {
    playerDead = false;
    // Drag gathered while dead is dropped so it is not applied on the first live frame.
    dragAmount = Vector2.zero;
  }

  public void LockUserControlls()
  {
    locked++;
  }

  public void UnlockUserControlls()
  {
    locked--;
  }

  /// <summary>
  /// Re-anchors the gyro to the current heading and makes the current tilt level, limited to ±45
  /// degrees.
  /// </summary>
  public void ResetGyroAndCenter()
  {
    resetAllGyro();
    SetVerticalOffset(45f);
  }

  public void SwitchWalkingSoundsOn()
  {
    walkingSoundEnabled = true;
  }

  public void SwitchWalkingSoundsOff()
  {
    walkingSoundEnabled = false;
    // Ends a walking sound that is running when the weapon and hand are hidden.
    if (shouldPlayWalkingSound)
    {
      PlayerManager.instance.WalkingFinished();
    }
  }

  /// <summary>
  /// TraceCol is the current aim target and persists between frames. DragTime is the time of the
  /// last swipe. Dynamic and Static are scene roots cached after the first lookup by name.
  /// </summary>
  private Collider TraceCol;
  private float DragTime;
  private GameObject Dynamic;
  private GameObject Static;
  /// <summary>
  /// When true, the next target search uses the wider CAMERA_NEAREST_MAX_DISTANCE radius instead of
  /// 0.08.
  /// </summary>
  private bool AimNearestCol;

  public void AddDrag(Vector2 currentDrag)
  {
    dragAmount += currentDrag;
    // Aim nudges resume only 0.2 s after the last drag, and reach full length 0.5 s after it.
    DragTime = Time.time;
  }

  private bool CameraMovie = false;

  public void OnCameraMovie(bool movieCamera)
  {
    CameraMovie = movieCamera;
  }

  /// <summary>
  /// Moves the view toward the collider's screen centre in fixed steps, rechecking each step. For
  /// example, a duration of 0.3 gives 15 steps of 0.1 degrees; 0.15 gives about 7 steps of 0.05; 0
  /// gives no steps and returns false. It returns true once within 0.005 viewport units. The steps
  /// go through UpdateCommon, so the yaw clamp and lerping apply.
  /// </summary>
  private bool AdjustAimAt(Collider sourceCol, float duration)
  {
    int steps = (int)(CAMERA_ADJUST_MAX_STEPS * duration / CAMERA_ADJUST_MAX_DURATION);
    float movement = CAMERA_ADJUST_MAX_MOVEMENT * duration / CAMERA_ADJUST_MAX_DURATION;

    for (int i = 0; i < steps; i++)
    {
      Vector3 center = new Vector3(0.5f, 0.5f, 0);
      Vector3 actual = Camera.main.WorldToViewportPoint(sourceCol.bounds.center);
      actual.z = 0;

      // If reach the target, break
      if ((actual - center).magnitude <= CAMERA_ADJUST_MAX_EPSILON)
      {
        return true;
      }

      Vector2 delta = new Vector2();
      if (Mathf.Abs(center.x - actual.x) > float.Epsilon)
      {
        // Each axis moves by a fixed step in the needed direction rather than proportionally, so
        // the view can only step past the centre, never jump far past it.
        delta.x = center.x > actual.x ? (-movement) : movement;
      }
      if (Mathf.Abs(center.y - actual.y) > float.Epsilon)
      {
        delta.y = center.y > actual.y ? (-movement) : movement;
      }

      // Update gyro with only the correct offset directions
      Vector3 euler = gameObject.transform.eulerAngles;
      UpdateCommon(Quaternion.Euler(euler.x - delta.y, euler.y + delta.x, euler.z));
    }

    return false;
  }

  /// <summary>
  /// Keeps the candidate only if it is enabled and active, strictly inside the viewport, closer to
  /// screen centre than both the best so far and maxDistance, and the first thing a ray from the
  /// camera hits. On success it updates the running best through the ref parameters.
  /// </summary>
  private bool AdjustColliderToAim(Collider sourceCol, float maxDistance, ref Collider targetCol, ref float minDistance)
  {
    if (sourceCol == null ||
      !sourceCol.enabled ||
      sourceCol.gameObject == null ||
      !sourceCol.gameObject.activeInHierarchy)
    {
      return false;
    }

    Vector3 actual = Camera.main.WorldToViewportPoint(sourceCol.bounds.center);
    if (actual.x <= 0f || actual.x >= 1f || actual.y <= 0f || actual.y >= 1f)
    {
      return false;
    }

    // If the current object is too far, reject to move camera
    float distance = Vector2.Distance(_cachedCenter, new Vector2(actual.x, actual.y));
    if (distance >= minDistance || distance >= maxDistance)
    {
      return false;
    }

    Ray ray = new Ray(Camera.main.transform.position, (sourceCol.bounds.center - Camera.main.transform.position).normalized);
    RaycastHit hit;
    if (Physics.Raycast(ray, out hit) && hit.collider == sourceCol)
    {
      minDistance = distance;
      targetCol = sourceCol;

      return true;
    }

    return false;
  }

  /// <summary>
  /// Returns the visible enemy-pointer or dropped-item collider nearest to screen centre within
  /// maxDistance, or null. It finds nothing during a camera movie or when no object named "Dynamic"
  /// exists.
  /// </summary>
  private Collider FindColliderToAim(float maxDistance)
  {
    if (CameraMovie || Dynamic == null && (Dynamic = GameObject.Find("Dynamic")) == null)
    {
      return null;
    }

    Collider targetCol = null;
    float targetDistance = float.MaxValue;

    // Enemey (pointer only)
    List<Enemy> enemies = Dynamic.FindAllGameObjectsWithComponentInChilds<Enemy>();
    foreach (Enemy enemy in enemies)
    {
      if (enemy == null || !enemy.alive || enemy.isHostage)
      {
        continue;
      }

      EnemyPointer[] pointers = enemy.gameObject.GetComponentsInChildren<EnemyPointer>();
      foreach (EnemyPointer pointer in pointers)
      {
        Collider[] cols = pointer.GetComponents<Collider>();
        foreach (Collider col in cols)
        {
          // Re-adjust enemy head if possible
          AdjustColliderToAim(col, maxDistance, ref targetCol, ref targetDistance);
        }
      }
    }


    // DroppedItem
    List<DroppedItem> droppedItems = Dynamic.FindAllGameObjectsWithComponentInChilds<DroppedItem>();
    foreach (DroppedItem droppedItem in droppedItems)
    {
      if (droppedItem == null ||
        droppedItem.gameObject == null ||
        !droppedItem.gameObject.activeInHierarchy)
      {
        continue;
      }

      // Dropped items with x greater than the player's x are skipped, as are coins and coin bags.
      if (droppedItem.transform.position.x > PlayerManager.instance.CameraControllerOwner.transform.position.x)
      {
        continue;
      }

      // Exclude Coin and CoinBag
      if (droppedItem.itemType == DroppableItemEnum.coin ||
        droppedItem.itemType == DroppableItemEnum.coin_bag)
      {
        continue;
      }

      Collider[] cols = droppedItem.gameObject.GetComponentsInChildren<Collider>();
      foreach (Collider col in cols)
      {
        AdjustColliderToAim(col, maxDistance, ref targetCol, ref targetDistance);
      }
    }

    return targetCol;
  }

  /// <summary>
  /// Prefers the given collider when a ray reaches it unblocked. Otherwise it returns the first
  /// child collider tagged Enemy or EnemyHead with a clear ray, or null when the enemy is gone, a
  /// hostage or fully hidden.
  /// </summary>
  private Collider FindTargetToAimOnEnemy(Enemy enemy, Collider defaultCol)
  {
    if (enemy == null || !enemy.alive || enemy.isHostage)
    {
      return null;
    }

    if (defaultCol != null)
    {
      Ray ray0 = new Ray(Camera.main.transform.position, (defaultCol.bounds.center - Camera.main.transform.position).normalized);
      RaycastHit hit0;
      if (Physics.Raycast(ray0, out hit0))
      {
        if (hit0.collider == defaultCol)
          return defaultCol;
      }
    }

    Collider[] cols = enemy.gameObject.GetComponentsInChildren<Collider>();
    foreach (Collider col in cols)
    {
      if (col == defaultCol)
      {
        continue;
      }

      if (col.gameObject.tag != "Enemy" && col.gameObject.tag != "EnemyHead")
      {
        continue;
      }

      // check raycast
      Ray ray = new Ray(Camera.main.transform.position, (col.bounds.center - Camera.main.transform.position).normalized);
      RaycastHit hit;
      if (Physics.Raycast(ray, out hit))
      {
        if (hit.collider == col)
        {
          return col;
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Pointer and swipe aim assist. A centre raycast picks or keeps a target; the target is dropped
  /// if its enemy died or it is hidden; a radius search refills it when empty; and the view is
  /// nudged only while not firing, shooting is enabled and no drag is pending.
  /// </summary>
  private void AutoAdjustAim()
  {
    if (PlayerBody == null ||
      Camera.main == null ||
      playerWeaponComponent == null ||
      currentlyNavigating ||
      CameraMovie)
    {
      return;
    }

    // Check if the player is targeting an enemy 
    Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
    RaycastHit hit;
    bool hitTarget = false;
    if (Physics.Raycast(ray, out hit))
    {
      GameObject hitObject = hit.collider.gameObject;//Cache

      if (hitObject.tag == "EnemyHead")
      {
        Enemy enemy = hitObject.GetComponentInParent<Enemy>();
        if (enemy != null && enemy.alive && !enemy.isHostage)
        {
          TraceCol = enemy.gameObject.FindComponentWithTagInChilds<Collider>("EnemyHead");
          AimNearestCol = true;
          hitTarget = true;
        }
      }
      // Shield
      else if (hitObject.transform.parent != null && hitObject.transform.parent.tag == "Shield")
      {
        Enemy enemy = hitObject.GetComponentInParent<Enemy>();
        if (enemy != null && enemy.alive && !enemy.isHostage)
        {
          Collider head = enemy.gameObject.FindComponentWithTagInChilds<Collider>("EnemyHead");
          TraceCol = FindTargetToAimOnEnemy(enemy, head);
          AimNearestCol = AimNearestCol || TraceCol != null; // Do not overwrite AimNearestCol as true
          hitTarget = true;
        }
      }
      // Enemy
      else if (hitObject.tag == "Enemy")
      {
        Enemy enemy = hitObject.GetComponentInParent<Enemy>();
        if (enemy != null && enemy.alive && !enemy.isHostage)
        {
          // A body hit keeps an existing head lock on the same enemy, unless the player is
          // dragging.
          if (TraceCol == null ||
            TraceCol.gameObject.tag != "EnemyHead" ||
            TraceCol.gameObject.GetComponentInParent<Enemy>() != enemy ||
            dragAmount != _cachedZero)
          {
            TraceCol = FindTargetToAimOnEnemy(enemy, hit.collider);
            AimNearestCol = AimNearestCol || TraceCol != null; // Do not overwrite AimNearestCol as true
          }
          hitTarget = true;
        }
      }
      // DroppedItem
      else if (hitObject.tag == "DroppedItem" ||
        hitObject.tag == "DroppedItemHologram" ||
        hitObject.tag == "DroppedItemMesh")
      {
        DroppedItem droppedItem = hitObject.GetComponentInParent<DroppedItem>();
        if (droppedItem != null &&
          // Exclude Coin and Coin bag
          droppedItem.itemType != DroppableItemEnum.coin &&
          droppedItem.itemType != DroppableItemEnum.coin_bag)
        {
          TraceCol = hitObject.collider;
          AimNearestCol = true;
          hitTarget = true;
        }
      }
    }

    // If the player do not aim anything, re-draw again and set the nearest mode to true
    if (!hitTarget)
    {
      // Aiming at nothing clears the target and widens the next search.
      TraceCol = null;
      AimNearestCol = true;
    }

    // If the target is not enabled, something is wrong so set the target to null and recalculate the target.
    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy)
    {
      if (TraceCol.gameObject.tag == "Enemy" || TraceCol.gameObject.tag == "EnemyHead")
      {
        Enemy enemy = TraceCol.GetComponentInParent<Enemy>();
        if (enemy == null || !enemy.alive || enemy.isHostage)
        {
          TraceCol = null;
          AimNearestCol = true;
        }
      }
    }
    // Check raycast so that it should be more precise
    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy)
    {
      Ray ray2 = new Ray(Camera.main.transform.position, (TraceCol.bounds.center - Camera.main.transform.position).normalized);
      RaycastHit hit2;
      if (!Physics.Raycast(ray2, out hit2) || hit2.collider != TraceCol)
      {
        TraceCol = null;
      }
    }

    // If there are no enemies heads or bodies near the player, try to determine any enemies, dropped items or any interactive objects
    if (TraceCol == null || !TraceCol.enabled ||
      TraceCol.gameObject == null ||
      !TraceCol.gameObject.activeInHierarchy)
    {
      // The wide radius applies once, then nearest mode resets to false.
      TraceCol = FindColliderToAim(AimNearestCol ? CAMERA_NEAREST_MAX_DISTANCE : 0.08f);
      AimNearestCol = false;
    }

    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy &&
      !playerWeaponComponent.ShouldShoot &&
      playerWeaponComponent.ShootingEnabled &&
      dragAmount == _cachedZero)
    {
      AdjustAimAt(TraceCol, Mathf.Clamp(Time.time - DragTime - 0.2f, 0f, CAMERA_ADJUST_MAX_DURATION));
    }

  }

  #region Behavior/Rotation utility functions


  /// <summary>
  /// Only the first matching key in each chain counts per frame; pressing a key starts directional
  /// target stepping, and releasing one of the arrows stops it.
  /// </summary>
  private void updateInput()
  {
    if (PlayerBody == null ||
      Camera.main == null ||
      playerWeaponComponent == null ||
      currentlyNavigating ||
      CameraMovie)
    {
      return;
    }

    if (Input.GetKeyDown(KeyCode.LeftArrow))
    {
      _startInput(new Vector3(-1, 0, 0));
    }
    else if (Input.GetKeyDown(KeyCode.RightArrow))
    {
      _startInput(new Vector3(1, 0, 0));
    }
    else if (Input.GetKeyDown(KeyCode.DownArrow))
    {
      _startInput(new Vector3(0, -1, 0));
    }
    else if (Input.GetKeyDown(KeyCode.UpArrow))
    {
      _startInput(new Vector3(0, 1, 0));
    }

    if (Input.GetKeyUp(KeyCode.LeftArrow))
    {
      _endInput();
    }
    else if (Input.GetKeyUp(KeyCode.RightArrow))
    {
      _endInput();
    }
    else if (Input.GetKeyUp(KeyCode.DownArrow))
    {
      _endInput();
    }
    else if (Input.GetKeyUp(KeyCode.UpArrow))
    {
      _endInput();
    }
  }

  /// <summary>
  /// Keyboard variant of aim assist. It also drops targets that are already exploded grenades or
  /// objects, and refills the target by searching in the held arrow's direction instead of by raw
  /// distance.
  /// </summary>
  private void AutoAdjustAimKeyBoard()
  {
    if (PlayerBody == null ||
      Camera.main == null ||
      playerWeaponComponent == null ||
      currentlyNavigating ||
      CameraMovie)
    {
      return;
    }

    _updateInput();

    // If the target is not enabled, something is wrong so set the target to null and recalculate the target.
    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy)
    {
      if (TraceCol.gameObject.tag == "Enemy" || TraceCol.gameObject.tag == "EnemyHead")
      {
        Enemy enemy = TraceCol.GetComponentInParent<Enemy>();
        if (enemy == null || !enemy.alive || enemy.isHostage)
        {
          TraceCol = null;
          AimNearestCol = true;
        }
      }
      else if (TraceCol.gameObject.tag == "Exploding Object")
      {
        ObjectExplosion target = TraceCol.gameObject.GetComponentInChildren<ObjectExplosion>();
        if (target != null && target.alreadyExploded)
        {
          TraceCol = null;
          AimNearestCol = true;
        }
      }
      else if (TraceCol.gameObject.tag == "Grenade")
      {
        GrenadeExplosion target = TraceCol.gameObject.GetComponentInChildren<GrenadeExplosion>();
        if (target != null && target.exploded)
        {
          TraceCol = null;
          AimNearestCol = true;
        }
      }
    }

    // Check raycast so that it should be more precise
    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy)
    {
      Ray ray2 = new Ray(Camera.main.transform.position, (TraceCol.bounds.center - Camera.main.transform.position).normalized);
      RaycastHit hit2;
      if (!Physics.Raycast(ray2, out hit2) || hit2.collider != TraceCol)
      {
        TraceCol = null;
      }
    }

    // If there are no enemys heads or bodys near the player, try to deldet near enemy heads or bodys
    if (TraceCol == null || !TraceCol.enabled ||
      TraceCol.gameObject == null ||
      !TraceCol.gameObject.activeInHierarchy)
    {
      TraceCol = FindColliderToAimWithDir(AimNearestCol ? CAMERA_NEAREST_MAX_DISTANCE : 0.08f, _inputDir);
      AimNearestCol = false;
    }

    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy &&
      !playerWeaponComponent.ShouldShoot &&
      playerWeaponComponent.ShootingEnabled &&
      dragAmount == _cachedZero)
    {
      AdjustAimAt(TraceCol, Mathf.Clamp(Time.time - DragTime - 0.2f, 0f, CAMERA_ADJUST_MAX_DURATION));
    }
  }

  /// <summary>
  /// The timer starts full, so the very next _updateInput call picks a new target at once; later
  /// picks follow every _INPUT_INTERVAL while the key stays held.
  /// </summary>
  private void _startInput(Vector2 dir)
  {
    _inputTimer = _INPUT_INTERVAL;
    _inputDir = dir;
    isControlFromKeyboard = true;
  }

  private void _endInput()
  {
    _inputDir = Vector2.zero;
    _inputTimer = 0;
  }

  private void _updateInput()
  {
    if (_inputDir.Equals(Vector2.zero))
    {
      return;
    }

    // Adds Time.fixedDeltaTime per call; with a 0.02 fixed step, 25 calls reach 0.5 and trigger
    // the next pick.
    if (_inputTimer < _INPUT_INTERVAL)
    {
      _inputTimer += Time.fixedDeltaTime;
    }
    else
    {
      _inputTimer = 0;
      processFindNextTarget();
    }
  }

  /// <summary>
  /// Directional candidate check. It skips the current target so stepping moves on, and requires
  /// the candidate to lie within 90 degrees of dir from screen centre. For example, with dir (1,0),
  /// a target in direction (0.6,0.8) gives dot 0.6 and passes, while (−0.6,0.8) gives −0.6 and
  /// fails. Closest to centre wins if a ray reaches it.
  /// </summary>
  private bool AdjustColliderToAimWithDir(Collider sourceCol, float maxDistance, Vector2 dir, ref Collider targetCol, ref float minDistance)
  {
    if (sourceCol == null ||
      !sourceCol.enabled ||
      sourceCol.gameObject == null ||
      !sourceCol.gameObject.activeInHierarchy)
    {
      return false;
    }

    if (dir.Equals(Vector2.zero))
    {
      return false;
    }

    Vector2 m_CamViewPortCenter = _cachedCenter;
    if (TraceCol != null && TraceCol.enabled &&
      TraceCol.gameObject != null &&
      TraceCol.gameObject.activeInHierarchy &&
      TraceCol == sourceCol)
    {
      return false;
    }

    Vector3 actual = Camera.main.WorldToViewportPoint(sourceCol.bounds.center);
    Vector2 m_ActualCenter = new Vector2(actual.x, actual.y);
    float distance = Vector2.Distance(m_CamViewPortCenter, m_ActualCenter);
    Vector2 m_ActualDir = (m_ActualCenter - m_CamViewPortCenter).normalized;
    float m_ActualDirectionFactor = Vector2.Dot(m_ActualDir, dir);

    // If the current object is too far or not in direction of input dir, reject to move camera
    if (distance >= minDistance || m_ActualDirectionFactor < 0)
    {
      return false;
    }

    Ray ray = new Ray(Camera.main.transform.position, (sourceCol.bounds.center - Camera.main.transform.position).normalized);
    RaycastHit hit;
    if (Physics.Raycast(ray, out hit) && hit.collider == sourceCol)
    {
      minDistance = distance;
      targetCol = sourceCol;

      return true;
    }

    return false;
  }

  /// <summary>
  /// Like FindColliderToAim but filtered by direction, and it also considers grenades and
  /// unexploded objects under the "Static" root. It returns null if dir is zero or either root is
  /// missing.
  /// </summary>
  private Collider FindColliderToAimWithDir(float maxDistance, Vector2 dir)
  {
    if (dir.Equals(Vector2.zero))
    {
      return null;
    }

    if (CameraMovie || Dynamic == null && (Dynamic = GameObject.Find("Dynamic")) == null)
    {
      return null;
    }

    if (Static == null)
    {
      if ((Static = GameObject.Find("Static")) == null)
      {
        return null;
      }
    }

    Collider targetCol = null;
    float targetDistance = float.MaxValue;

    // Enemey (pointer only)
    List<Enemy> enemies = Dynamic.FindAllGameObjectsWithComponentInChilds<Enemy>();
    foreach (Enemy enemy in enemies)
    {
      if (enemy == null || !enemy.alive || enemy.isHostage)
      {
        continue;
      }

      EnemyPointer[] pointers = enemy.gameObject.GetComponentsInChildren<EnemyPointer>();
      foreach (EnemyPointer pointer in pointers)
      {
        Collider[] cols = pointer.GetComponents<Collider>();
        foreach (Collider col in cols)
        {
          // Re-adjust enemy head if possible
          AdjustColliderToAimWithDir(col, maxDistance, dir, ref targetCol, ref targetDistance);
        }
      }
    }

    // DroppedItems
    List<DroppedItem> droppedItems = Dynamic.FindAllGameObjectsWithComponentInChilds<DroppedItem>();
    foreach (DroppedItem droppedItem in droppedItems)
    {
      if (droppedItem == null ||
        droppedItem.gameObject == null ||
        !droppedItem.gameObject.activeInHierarchy)
      {
        continue;
      }

      // Dropped items get 10 extra units past the player's x here; grenades and exploding objects
      // must not lie beyond the player's x at all.
      if (droppedItem.transform.position.x > PlayerManager.instance.CameraControllerOwner.transform.position.x + 10f)
      {
        continue;
      }

      // Exclude Coin and CoinBag
      if (droppedItem.itemType == DroppableItemEnum.coin ||
        droppedItem.itemType == DroppableItemEnum.coin_bag)
        continue;

      Collider[] cols = droppedItem.gameObject.GetComponentsInChildren<Collider>();
      foreach (Collider col in cols)
      {
        AdjustColliderToAimWithDir(col, maxDistance, dir, ref targetCol, ref targetDistance);
      }
    }

    // Grenade
    List<GrenadeExplosion> grenades = Dynamic.FindAllGameObjectsWithComponentInChilds<GrenadeExplosion>();
    foreach (GrenadeExplosion grenade in grenades)
    {
      if (grenade == null ||
        grenade.gameObject == null ||
        !grenade.gameObject.activeInHierarchy)
      {
        continue;
      }

      if (grenade.transform.position.x > PlayerManager.instance.CameraControllerOwner.transform.position.x)
      {
        continue;
      }

      Collider[] cols = grenade.gameObject.GetComponentsInChildren<Collider>();
      foreach (Collider col in cols)
      {
        AdjustColliderToAimWithDir(col, maxDistance, dir, ref targetCol, ref targetDistance);
      }
    }

    // Exploding Objects
    List<ObjectExplosion> explodingObjects = Static.FindAllGameObjectsWithComponentInChilds<ObjectExplosion>();
    foreach (ObjectExplosion explodingObject in explodingObjects)
    {
      if (explodingObject == null ||
        explodingObject.gameObject == null ||
        !explodingObject.gameObject.activeInHierarchy ||
        !explodingObject.enabled ||
        explodingObject.alreadyExploded)
      {
        continue;
      }

      if (explodingObject.transform.position.x > PlayerManager.instance.CameraControllerOwner.transform.position.x)
      {
        continue;
      }

      // The collider may sit on the explosive object itself or on a parent.
      Collider col = explodingObject.gameObject.GetComponentInParent<Collider>();
      if ((bool)col)
        AdjustColliderToAimWithDir(col, maxDistance, dir, ref targetCol, ref targetDistance);
    }

    return targetCol;
  }

  private void processFindNextTarget()
  {
    // May set TraceCol to null when nothing lies in that direction; nearest mode stays true once
    // it has been set.
    TraceCol = FindColliderToAimWithDir(
      AimNearestCol ? CAMERA_NEAREST_MAX_DISTANCE : 0.08f,
      _inputDir);
    AimNearestCol = AimNearestCol || TraceCol != null;
  }

  #endregion Behavior/Rotation utility functions

  #endregion Interface
}
