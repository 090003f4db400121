/*
 * Drives an enemy's gunfire from a timeline built in advance. AddShootingActions and
 * AddOtherActivities append EnemyShootingAction entries, each with a type and a duration, and
 * Update plays them in order, moving on once the current action's time runs out. Hits are decided
 * while the timeline is built, not when bullets land: queued durations add up in timeSinceHit, and
 * a shot becomes a hit once that sum passes a randomly drawn gap. ApplyCurrentAction turns each
 * action into animation, pooled bullets or a delayed grenade or rocket throw. PredictHit then sums
 * durations up to the next queued hit to drive the on-screen countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityHelpers;
using ExtensionMethods;

[RequireComponent (typeof (Enemy))]
public class EnemyShooting : MonoBehaviour {

	/// <summary>
	/// This timer destroys only the instantiated grenade and rocket projectiles; ordinary bullets
	/// come from a pool.
	/// </summary>
	private const float bulletDestroyTime = 60; // in seconds
	public ShootingMode shootingMode;
	public float shotsPerSecond = 10;
	public float delayBetweenSeries = .3f;
	public float serieDuration = .5f;
	public float accurancy = 1;
	public float spread = .2f;
	public float startDelay = .2f;
	public int bulletsPerShoot = 1;
	public float damage = .5f;
	public int magCapacity = 10;
	public bool reloadingEnabled = true;
	public float reloadingDuration = 3;
	public GameObject bullet;
	public string oponentTag = "Player";
	public bool grenadeThrower = false;
	public bool bazookaThrower = false;
	public float grenadeAngle = 20;
	public float grenadeThrowDelay = 0.5f; // It will start throwing after this amount of time aiming
	public float throwTime = 1.5f; // in seconds
	public float bulletVelocity = 40;
	public float startHitMin = 0;
	public float startHitMax = .5f;
	public float continueHitMin = 3; // if you choose 3 and 10 : there will be one hit each 3 to 10 seconds
	public float continueHitMax = 10;
	public GameObject bulletSpawnPointPrefab;
	public WeaponItem weaponSettings;
	public GameObject counterObject;
	/// <summary>
	/// Index into shootingActions of the action being played, kept in step with
	/// currentShootingAction.
	/// </summary>
	private int currentShootingActionNumber = 0;
	private EnemyShootingAction currentShootingAction = null;
	/// <summary>
	/// Seconds left on the current action, counted down in Update; it can go negative, and the
	/// excess is not carried into the next action.
	/// </summary>
	private float currentShootingActionDuration;
	private List<EnemyShootingAction> shootingActions = new List<EnemyShootingAction>();
	private float totalTime = 0;
	private float totalTimeLapsed = 0;
	/// <summary>
	/// Every queued duration advances it once shooting has begun, idle periods included, and
	/// queuing a hit resets it to 0.
	/// </summary>
	private float timeSinceHit = -1; // time since the last hit, -1 means first started shooting
	/// <summary>
	/// Update counts it down each frame, and PredictHit recomputes it whenever an action is
	/// applied.
	/// </summary>
	private float predictedHitTime = -1; // estimated time of the next hit, -1 means inifinity / will not hit
	private float endlessShootingPeriods = 25f; // each 25 seconds it will be added by another shoot actions
	public bool endlessShooting = false;
	[HideInInspector]
	public float bulletVelocityRPG;
	[HideInInspector]
	public float bulletVelocityGrenade;
	[HideInInspector]
	public float nextHitTime = -1; // next hit in seconds
	private Enemy enemy;
	private GameObject bulletSpawnPoint;
	private bool started = false;
	private int firedShoots = 0;
	private bool _isReloading = false;
	private GameObject _oponentObject;
	private Transform _oponentHead;
	private IMortalGameObject _oponent;
	private bool _isThrowing = false;
	private AnimationStateController anim;
	private AudioSource audioSource;
	private float shootingTime;
	private ShootNotificationSetter shootNotification;
	private TextMesh textMesh;
	private UILabel label;
	private Fx_MuzzleFlash muzzleFlash;

	/// <summary>
	/// The default is returned unchanged when the enemy has no balance object or is a boss;
	/// otherwise the balance data may override it.
	/// </summary>
	private float GetBalanceValue(string prop, float def) {
		return enemy.balance == null || enemy.boss ? def : enemy.balance.Get(prop, def);
	}

	/// <summary>
	/// The same name is used both to read this component's default and as the key in the balance
	/// data.
	/// </summary>
	private float Get(string prop) {
		return GetBalanceValue(prop, this.GetValue<float>(prop));
	}

	public float ShotsPerSecond {
		get {
			return Get("shotsPerSecond"); 
		}
	}

	public float SerieDuration {
		get {
			return Get("serieDuration");
		}
	}

	public float DelayBetweenSeries {
		get {
			return Get("delayBetweenSeries");
		}
	}

	public float Accurancy {
		get {
			return Get("accurancy");
		}
	}

	public float StartDelay {
		get {
			return Get("startDelay");
		}
	}

	/// <summary>
	/// After the local balance lookup, the value goes through the global enemy balance for this
	/// enemy's type name, and that result is returned.
	/// </summary>
	public float Damage {
		get {
			EnemyBalance b = Global.Instance.enemyBalance;
			return b.GetHurt(enemy.getTypeName(), Get("damage"));
		}
	}

	public float ReloadingDuration {
		get {
			return Get("reloadingDuration");
		}
	}
	/// <summary>
	/// Both thrower velocities equal bulletVelocity after Awake copies it into the hidden fields,
	/// so they differ only when balance data overrides them.
	/// </summary>
	public float BulletVelocity {
		get {
			if (grenadeThrower) {
				return Get("bulletVelocityGrenade");
			} else if (bazookaThrower) {
				return Get("bulletVelocityRPG");
			} else {
				// The balance table has no plain bulletVelocity entry, so the inspector value is used.
				return bulletVelocity;
			}
		}
	}

	/// <summary>
	/// The four hit-timing bounds go through the global balance per type name, in the same way as
	/// Damage.
	/// </summary>
	public float StartHitMin {
		get {
			EnemyBalance b = Global.Instance.enemyBalance;
			return b.GetStartHitMin(enemy.getTypeName(), Get("startHitMin"));
		}
	}

	public float StartHitMax {
		get {
			EnemyBalance b = Global.Instance.enemyBalance;
			return b.GetStartHitMax(enemy.getTypeName(), Get("startHitMax"));
		}
	}

	public float ContinueHitMin {
		get {
			EnemyBalance b = Global.Instance.enemyBalance;
			return b.GetContinueHitMin(enemy.getTypeName(), Get("continueHitMin"));
		}
	}

	public float ContinueHitMax {
		get {
			EnemyBalance b = Global.Instance.enemyBalance;
			return b.GetContinueHitMax(enemy.getTypeName(), Get("continueHitMax"));
		}
	}

	public bool isReloading
	{
		get {
			return _isReloading;
		}
	}

	public bool isThrowing
	{
		get {
			return _isThrowing;
		}
	}

	public bool Started {
		get {
			return started;
		}
	}

	public void Awake() {
		enemy = gameObject.GetComponent<Enemy>();
		bulletVelocityRPG = bulletVelocity;
		bulletVelocityGrenade = bulletVelocity;

		// Setting the parent keeps the world pose, so the prefab's local position, scale and
		// rotation are put back afterwards and act as offsets from Gun_bone.
		if (bulletSpawnPointPrefab) {
			bulletSpawnPoint = Instantiate(bulletSpawnPointPrefab) as GameObject;
			GameObject gunBone = gameObject.FindGameObjectWithNameInChilds("Gun_bone");
			Transform t = bulletSpawnPoint.transform;
			Vector3 pos = t.localPosition;
			Vector3 scale = t.localScale;
			Quaternion rotation = t.localRotation;
			t.parent = gunBone.transform;
			t.localPosition = pos;
			t.localScale = scale;
			t.localRotation = rotation;
			bulletSpawnPoint.name = "bulletSpawnPoint";
		}
	}

	public void Start() {
		audioSource = gameObject.SafeComponent<AudioSource>();
		if (dynamicNode == null) {
			dynamicNode = GameObject.Find("Dynamic").transform;
		}

		// Finds the point made in Awake by its name, or a child that already has that name when no
		// prefab was set.
		bulletSpawnPoint = gameObject.FindGameObjectWithNameInChilds("bulletSpawnPoint");
		_oponentObject = GameObject.FindWithTag(oponentTag);
		// When this child exists it becomes the aim point instead of the opponent's own position.
		GameObject head = _oponentObject.FindGameObjectWithNameInChilds("Camera - Transparent");
		if (head != null) {
			this._oponentHead = head.transform;
		}
		_oponent = _oponentObject.GetComponent(typeof(IMortalGameObject)) as IMortalGameObject;

		anim = GetComponent<AnimationStateController>();
		if (anim == null) {
			anim = GetComponentInChildren<AnimationStateController>();
		}

		muzzleFlash = gameObject.GetComponent<Fx_MuzzleFlash>();

		// Cached interval between shots; for example, 10 shots per second gives a 0.1 second wait.
		shootingTime = (1 / ShotsPerSecond);

		if (counterObject) {
			textMesh = counterObject.GetComponent<TextMesh>();
			label = counterObject.GetComponent<UILabel>();
		}

		shootNotification = gameObject.GetComponent<ShootNotificationSetter>();

		// MissNearbyHitAction checks for a destroyed component before it touches any state.
		EvtBase<EvtDelegate>.Register ("endBulletAnimation", new EvtDelegate (MissNearbyHitAction));
	}

	public void StartShooting() {
		started = true;
		// Passing true lets playback leave an idle NOT_SHOOTING action, which TryToSetNextAction
		// otherwise refuses to do.
		TryToSetNextAction(true);
		// A non-single shoot sound is started once here and stopped in StopShooting; single sounds
		// play per shot in EmitBullet.
		if (weaponSettings != null
		    && weaponSettings.shootSounds != null
		    && weaponSettings.shootSounds.Length > 0
		    && !weaponSettings.shootSoundIsSingle
				) {
			audioSource.clip = weaponSettings.shootSounds[Random.Range(0, weaponSettings.shootSounds.Length)];
			audioSource.Play();
		}
	}

	public void StopShooting() {
		// The echo plays only when shooting was actually under way.
		if (this.started && weaponSettings != null && weaponSettings.echoSounds != null && weaponSettings.echoSounds.Length > 0) 
		{
			audioSource.PlayOneShot(weaponSettings.echoSounds[Random.Range(0, weaponSettings.echoSounds.Length)]);
		}
		started = false;
		// A running reload animation is left in place for StopReloading to clear.
		if (!isReloading) {
			anim.stateAction = " ";
		}
		// A living enemy jumps ahead to its next idle action, so the queued shots are dropped
		// without clearing the list; a dead enemy loses the whole queue.
		if (enemy.alive) {
			SetNextActionIdle();
		} else {
			RemoveShootingActions();
		}
		if (weaponSettings != null 
		    && weaponSettings.shootSounds != null 
		    && weaponSettings.shootSounds.Length > 0 
		    && !weaponSettings.shootSoundIsSingle) {
			audioSource.Stop();
		}
	}
	
	public void AddOtherActivities(float period) {
		// add other means for activity
		shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.NOT_SHOOTING, period));
		// Idle time counts toward a hit only after the first shooting period has begun, so waiting
		// before the first volley does not bring the first hit forward.
		if (timeSinceHit >= 0) {
			timeSinceHit += period;
		}
		totalTime += period;
	}

	public void AddShootingActions(float period) {
		// Prepares actions to perform for the next period of time
		float timeForActions = 0;
		float timeFromLastShootDelay = 0;
		// The first call draws the first gap from the start range.
		if (timeSinceHit < 0) {
			nextHitTime = Random.Range(StartHitMin, StartHitMax);
			timeSinceHit = 0;
		}
		// A period of -1 turns on endless mode: this chunk lasts 25 seconds, and playback appends
		// more chunks as it nears the end of the list.
		if (period == -1) {
			period = endlessShootingPeriods;
			endlessShooting = true;
		}

		// Add startup delay
		float startDelay = AddStartingShootDelayAction();
		timeForActions += startDelay;
		timeSinceHit += startDelay;
		timeFromLastShootDelay += startDelay;
		totalTime += startDelay;

		// Each pass adds a zero-length shot followed by exactly one timed action: a reload, a
		// series delay or a wait. For example, with a 0.1 second wait and a SerieDuration of 0.45,
		// the aim delay plus four waits reach 0.5, so the fifth shot is followed by the series
		// delay instead of a wait.
		while (timeForActions < period) {
			// Perform shoot action
			// It will calculate if the shoot is a hit or a miss
			AddShootAction();

			// Add reload weapon action after magCapacity shoots
			float reloadDelay = AddReloadAction();
			if (reloadDelay > 0) {
				timeForActions += reloadDelay;
				timeSinceHit += reloadDelay;
				totalTime += reloadDelay;
				// After a reload the series check is skipped and timeFromLastShootDelay does not
				// grow, so reload time is not counted in the series length.
				continue;
			}

			if (shootingMode == ShootingMode.series 
			    && timeFromLastShootDelay > SerieDuration) {
				// It's a series and it's a time for delay after series
				// Add delay after serie
				float seriesDelay = AddSerieDelayAction();
				timeForActions += seriesDelay;
				timeSinceHit += seriesDelay;
				totalTime += seriesDelay;
				// The series clock restarts without counting the delay itself; it is local, so
				// each call also starts a fresh series.
				timeFromLastShootDelay = 0;
				continue;
			}
			// Add shoot delay
			float shootDelay = AddShootDelayAction();
			timeForActions += shootDelay;
			timeSinceHit += shootDelay;
			timeFromLastShootDelay += shootDelay;
			totalTime += shootDelay;
		}

		// Last action's duration should be lowered to get exactly the period duration
		shootingActions[shootingActions.Count - 1].duration -= timeForActions - period;
		totalTime -= timeForActions - period;
	}

	private bool AddShootAction() {
		// Throwers hit on every shot. For other shooters a shot hits only once timeSinceHit
		// exceeds nextHitTime, and then a new gap is drawn from the continue range.
		if (timeSinceHit > nextHitTime || grenadeThrower || bazookaThrower) {
			// HIT!!!
			shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.SHOOT_AND_HIT, 0));
			timeSinceHit = 0;
			nextHitTime = Random.Range(ContinueHitMin, ContinueHitMax);
			return true;
		}
		shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.SHOOT_AND_MISS, 0));
		return false;
	}

	private float AddReloadAction() {
		if (!reloadingEnabled) {
			return 0;
		}
		// Reload the weapon after shooting {magCapacity} bullets
		firedShoots++;
		if (firedShoots >= magCapacity) {
			firedShoots = 0;
			shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.RELOAD, ReloadingDuration));
			return ReloadingDuration;
		}
		return 0;
	}
	
	private float AddShootDelayAction() {
		// shootingTime is still 0 when actions are queued before Start runs, so it is computed
		// here on demand.
		if (shootingTime <= 0) {
			shootingTime = 1 / ShotsPerSecond;
		}
		shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.WAIT_FOR_SHOOT, shootingTime));
		return shootingTime;
	}

	private float AddStartingShootDelayAction() {
		// Every shooting period opens with this fixed 0.1 second pause, which ApplyCurrentAction
		// uses to start the shoot animation.
		shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.WAIT_FOR_AIM, .1f));
		return .1f;
	}

	private float AddSerieDelayAction() {
		shootingActions.Add(new EnemyShootingAction(EnemyShootingActionType.SERIE_DELAY, DelayBetweenSeries));
		return DelayBetweenSeries;
	}
	
	private void RemoveShootingActions() {
		// With the current action null, Update starts again from index 0 once new actions arrive.
		currentShootingAction = null;
		shootingActions.RemoveRange(0, shootingActions.Count);
	}

	private void RefreshText() {
		if (shootNotification) {
			if (enemy.alive) {
				shootNotification.timeLeft(predictedHitTime);
			} else {
				shootNotification.enemyKilled();
			}
		} else {
			// When this object has no notification component, one found on a child is cached and
			// used from the next refresh on.
			shootNotification = gameObject.GetComponentInChildren<ShootNotificationSetter>();
		}
		// The counter shows only when the hit is at most one second away, because CeilToInt gives
		// 2 or more for anything above 1. The time is shown in milliseconds, so 0.734 seconds
		// reads 734.
		if (!enemy.alive || Mathf.CeilToInt(predictedHitTime) > 1.5 || predictedHitTime == -1) {
			if (textMesh) {
				textMesh.text = string.Empty;
			}
			if (label) {
				label.text = string.Empty;
			}
		} else if (counterObject) {
			if (textMesh) {
				textMesh.text = (predictedHitTime * 1000f).ToString("F0");
			}
			if (label) {
				label.text = (predictedHitTime * 1000f).ToString("F0");
			}
		}
	}

	private void SetShootingAction(int actionNumber) {
		// An index out of range is logged and ignored, and the current action and its remaining
		// time stay as they are.
		if (actionNumber >= shootingActions.Count) {
			TestFlight.TestFlightUnity.PassCheckpointWithLogError("Action number out of range!" + actionNumber + " / " + shootingActions.Count);
			return;
		}
		currentShootingAction = shootingActions[actionNumber];
		currentShootingActionDuration = currentShootingAction.duration;
		ApplyCurrentAction();
	}

	private void TryToSetNextAction(bool startShooting = false) {
		if (currentShootingActionNumber + 1 < shootingActions.Count) {
			EnemyShootingAction action = shootingActions[currentShootingActionNumber + 1];
			// This path never enters an idle action; playback stays on the current action, and
			// Update retries every frame.
			if (action.type == EnemyShootingActionType.NOT_SHOOTING) {
				return; // Waiting for further actions to be added by shooting behaviour
			}
			// Leaving an idle action needs startShooting, which only StartShooting passes.
			if (startShooting || 
			    (currentShootingAction != null && currentShootingAction.type != EnemyShootingActionType.NOT_SHOOTING)) {
				SetShootingAction(currentShootingActionNumber += 1);
			}
		} else if (endlessShooting && currentShootingActionNumber + 3 > shootingActions.Count) {
			AddShootingActions(endlessShootingPeriods);
			TryToSetNextAction(startShooting);
		}
	}
	
	private void SetNextActionIdle() {
		if (shootingActions[currentShootingActionNumber].type == EnemyShootingActionType.NOT_SHOOTING) {
			return;
		}
		// The skipped actions are not applied. If no idle action follows, the index ends on the
		// last action and nothing new is applied.
		while (currentShootingActionNumber + 1 < shootingActions.Count) {
			EnemyShootingAction action = shootingActions[currentShootingActionNumber += 1];
			if (action.type == EnemyShootingActionType.NOT_SHOOTING) {
				currentShootingAction = shootingActions[currentShootingActionNumber];
				currentShootingActionDuration = currentShootingAction.duration;
				ApplyCurrentAction();
				return; // Waiting for further actions to be added by shooting behaviour
			}
		}
	}
	

	
	
	private void ApplyCurrentAction() {
		switch(currentShootingAction.type) {
		case EnemyShootingActionType.SHOOT_AND_HIT:
			EmitBullet(true);
			break;
						
		case EnemyShootingActionType.SHOOT_AND_MISS:
			EmitBullet(false);
			break;
			
		case EnemyShootingActionType.RELOAD:
			// The flag is read again here, so turning reloading off also skips RELOAD entries that
			// are already queued.
			if (reloadingEnabled) {
				ReloadWeapon();
			}
			break;
			
		case EnemyShootingActionType.SERIE_DELAY:
			if (enemy.isStrafeing) {
				PlayShootStrafe();
			} else {
				anim.stateAction = " ";
			}
			break;
			
		case EnemyShootingActionType.WAIT_FOR_AIM:
			if (enemy.isStrafeing) {
				PlayShootStrafe();
			} else {
				anim.stateAction = "shoot";
				if (shootingMode == ShootingMode.burst) {
					anim.SetCurrentAnim(.1f, false, true);
				} else {
					anim.SetCurrentAnim(.1f, false, false);
				}
			}
			break;
			
		case EnemyShootingActionType.WAIT_FOR_SHOOT:
			// The shot was fired by the action before this one; the wait only uses up time.
			break;
			
		default:
			break;
		}
		
		// Every applied action recomputes the prediction, so the countdown is brought back in line
		// with the queue at each step.
		PredictHit();
	}

	public void PredictHit() {
		int actionNumberToCheck = currentShootingActionNumber;
		predictedHitTime = 0;
		bool willHit = false;
		// In endless mode the queue is topped up while fewer than five actions remain from the
		// current one.
		if (endlessShooting 
		    && currentShootingActionNumber + 5 > shootingActions.Count) {
			AddShootingActions(endlessShootingPeriods);
		}
		// Sums full durations from the current action up to the first queued hit. For example,
		// WAIT 0.1, MISS 0, WAIT 0.1, HIT gives 0.2, and a current HIT gives 0. With no hit queued
		// the result is -1.
		for (; actionNumberToCheck < shootingActions.Count; actionNumberToCheck++) {
			EnemyShootingAction action = shootingActions[actionNumberToCheck];
			if (action.type == EnemyShootingActionType.SHOOT_AND_HIT) {
				willHit = true;
				break;
			}
			predictedHitTime += action.duration;
		}
		if (!willHit) {
			predictedHitTime = -1;
		}
		RefreshText();
	}

	public void MissNearbyHitAction() {
		// Unity's overloaded equality reports a destroyed component as null, so a late event on a
		// destroyed shooter does nothing.
		if (this == null) {
			return;
		}
		int actionNumberToCheck = currentShootingActionNumber;
		// Because time starts at -1, the scan runs until the summed durations pass 5 seconds or
		// the list ends, and it turns at most one hit into a miss.
		float time = -1;
		while(actionNumberToCheck < shootingActions.Count) {
			EnemyShootingAction action = shootingActions[actionNumberToCheck];
			if (action.type == EnemyShootingActionType.SHOOT_AND_HIT) {
				action.type = EnemyShootingActionType.SHOOT_AND_MISS;
				break;
			}
			time += action.duration;
			actionNumberToCheck++;
			if (time > 4) {
				break;
			}
		}
		PredictHit();
		RefreshText();
	}
	
	public void Update() {
		if (enemy.IsPaused) {
			return; 
		}

		if (!enemy.alive) {
			predictedHitTime = -1;
			RefreshText();
			return;
		}

		// The first action is applied as soon as any action exists, even before StartShooting.
		if (currentShootingAction == null
		    && shootingActions.Count > 0) {
			currentShootingActionNumber = 0;
			SetShootingAction(currentShootingActionNumber);
			return;
		}
		// Each action, even a zero-length shot, stays current for at least one frame, so a shot
		// and its wait take two frames or more; at 60 frames per second that caps fire at about 30
		// shots per second.
		if (currentShootingActionDuration <= 0) {
			TryToSetNextAction();
		}
		currentShootingActionDuration -= Time.deltaTime;
		totalTimeLapsed += Time.deltaTime;
		// The prediction is decreased every frame between action changes and recomputed only when
		// an action is applied. -1 (no hit queued) stays as it is.
		if (predictedHitTime != -1) {
			predictedHitTime = predictedHitTime - Time.deltaTime;
		}
		RefreshText();	
	}
	private static Transform dynamicNode = null;
	
	private void EmitBullet(bool shouldHit) {
		if (bullet != null) {
			// While a throw is in progress, further shots are dropped, hits included.
			if (_isThrowing) {
				return;
			}
			if (muzzleFlash) {
				muzzleFlash.StartSingleShoot();
			}

			// Aims at the head child when there is one, otherwise at the opponent's position,
			// moved by up to spread on each axis.
			Vector3 playerPos = (_oponentHead != null ? _oponentHead : _oponentObject.transform).position;
			float spreadValue = spread;
			playerPos += new Vector3(Random.Range(-spreadValue, spreadValue),
									 Random.Range(-spreadValue, spreadValue),
									 Random.Range(-spreadValue, spreadValue));

			Vector3 endPos = playerPos;
			Vector3 lengthVector = endPos - bulletSpawnPoint.transform.position;
			Vector3 shiftVector = lengthVector;
			shiftVector.Normalize();
			// Bullets are tweened 3 units past the aim point along the line of fire, while the
			// flight time uses the distance without that shift.
			shiftVector.Scale(Vector3.one * 3f);
			// The flight time is the straight-line distance divided by BulletVelocity, the
			// thrower's own velocity for grenades and rockets. For example, 20 units at 40 per
			// second gives 0.5 seconds. Grenades reuse this time for their arc.
			float time = lengthVector.magnitude / BulletVelocity;

			float damageToApply = shouldHit ? Damage : 0;

			Enemy enemy = gameObject.GetComponent<Enemy>();
			if (grenadeThrower || bazookaThrower) {
				anim.stateAction = "throwItem";
				anim.SetCurrentLength(throwTime);
				anim.SetCurrentAnim(.3f, false, false);
				_isThrowing = true;
				if (throwTime < grenadeThrowDelay) {
					TestFlight.TestFlightUnity.PassCheckpointWithLogError("throwTime < grenadeThrowDelay");
				}

				// Both delayed calls are stored on the enemy, and each removes itself from inside
				// its own callback.
				List<Action> actions = new List<Action>(2);
				// Clears the throw state 0.2 seconds before throwTime ends, which lets EmitBullet
				// fire again.
				actions.Add(Delayed.Call(throwTime - 0.2f, 
				            () => {
					enemy.GrenadeThrowSound();
					anim.stateAction = " ";
					_isThrowing = false;
					enemy.RemoveAction(actions[0]);
				}, gameObject));

				// Grenade, wait for it
				actions.Add(Delayed.Call(grenadeThrowDelay, () => {
					GameObject bulletInstance = Instantiate(bullet) as GameObject;
					Destroy(bulletInstance, bulletDestroyTime);

					bulletInstance.transform.position = bulletSpawnPoint.transform.position;
					bulletInstance.transform.parent = dynamicNode;
					bulletInstance.transform.LookAt(playerPos);
					if (bazookaThrower) {
						enemy.BazookaLaunchSound();
					}

					GrenadeExplosion grenade = bulletInstance.GetComponent<GrenadeExplosion>();
					grenade.wave = enemy.wave();
					grenade.duration = time;
					grenade.StartCounting();
					Sequence sequence = new Sequence();
					// An angle within 1 degree either side of zero flies straight; larger angles
					// fly an arc.
					if (grenadeAngle > -1 && grenadeAngle < 1) {
						MoveBy action = new MoveBy(lengthVector, time);
						sequence.AddAction(action);
					} else {
						float offset = 1.5f;
						float length = lengthVector.magnitude;
						float y = lengthVector.y;
						// For a level throw of 20 units, the vector shrinks to 18.5 and each half
						// is 9.25, so 20 degrees gives an apex about 9.25 × tan 20° ≈ 3.37 units
						// up. The up and down moves still add up to the shortened vector.
						lengthVector *= (length - offset) / length;
						lengthVector.y = y;

						Vector3 firstShiftVector = lengthVector * 0.5f;
						float heightDiff = firstShiftVector.magnitude * Mathf.Tan(grenadeAngle / 180f * Mathf.PI);

						AttackNotifications.RegisterEnemyGameObject(bulletInstance, -1f);
						Vector3 up = firstShiftVector;
						Vector3 down = firstShiftVector;
						up.y += heightDiff;
						down.y -= heightDiff;

						// Both y ease curves run from 0 to 1, easing out on the rise and in on the
						// fall, which puts the peak at mid-flight.
						MoveBy upAction = new MoveBy(up, time * 0.5f, yEase:delegate(float timeRate) { return Mathf.Sin(timeRate * 0.5f * Mathf.PI); });
						MoveBy downAction = new MoveBy(down, time * 0.5f, yEase:delegate(float timeRate) { return 1f + Mathf.Sin((timeRate + 3f) * 0.5f * Mathf.PI); });
						sequence.AddAction(upAction);
						sequence.AddAction(downAction);
					}
					// Captured at spawn time, so the hit notice points to where the shooter stood
					// when the projectile left.
					Vector3 hitPos = gameObject.transform.position;
					EnemyShooting _this = this;
					// Runs when the flight ends. It applies the damage, which is zero if the hit
					// was turned into a miss, removes the grenade and vibrates the device.
					Call action2 = new Call(() => {
						_oponent.TakeDamage(damageToApply);
						(_oponent as PlayerHealth).gameObject.GetComponent<Fx_GrenadeHit>().GrenadeHit();
						LeanTween.cancel(bulletInstance);
						AttackNotifications.UnregisterEnemyGameObject(bulletInstance);
						AttackNotifications.NotifiHitFromPosition(hitPos, true);
						bulletInstance.GetComponent<GrenadeExplosion>().Remove();

						Handheld.Vibrate();
						// The shooter may be destroyed before the grenade lands, so Unity's null
						// check on the captured reference guards the sound.
						if (_this != null && _this.gameObject != null && _this.weaponSettings != null && _this.weaponSettings.shootSounds != null && _this.weaponSettings.shootSounds.Length > 0) 
						{
							(_oponent as PlayerHealth).gameObject.GetComponent<AudioSource>().PlayOneShot(weaponSettings.shootSounds[Random.Range(0, weaponSettings.shootSounds.Length)]);
						}
					});
					sequence.AddAction(action2);
					sequence.Start(bulletInstance);
					grenade.scheduledExplode.Add(sequence);

					if (grenade.rotate) {
						LeanTween.rotate(bulletInstance, Random.rotation.eulerAngles * 5, time);
					} else {
						// Looks at a point mirrored away from the target, so the projectile's
						// forward axis points away from the player.
						bulletInstance.transform.LookAt(bulletInstance.transform.position + (bulletInstance.transform.position - playerPos));
					}

					enemy.RemoveAction(actions[1]);
				}, gameObject));
				enemy.StoreAction(actions[0]);
				enemy.StoreAction(actions[1]);
			} else {
				if (weaponSettings != null && weaponSettings.shootSounds.Length > 0 && weaponSettings.shootSoundIsSingle) {
					audioSource.PlayOneShot(weaponSettings.shootSounds[Random.Range(0, weaponSettings.shootSounds.Length)]);
				}
				if (enemy.isStrafeing) {
					PlayShootStrafe();
				} else {
					anim.stateAction = "shoot";
					if (shootingMode == ShootingMode.burst) {
						anim.SetCurrentAnim(.1f, false, true);
					} else {
						anim.SetCurrentAnim(.1f, false, false);
					}
				}
				Hashtable param = new Hashtable();
				param.Add("shouldHit", shouldHit);
				param.Add("damage", damageToApply);
				// Damage is applied once per shot, not once per bullet, because a single parameter
				// set travels with all of the bullets.
				if (bulletsPerShoot == 1) {
					Transform bullet = BulletsPool.instance.GetEnemyBullet();
					bullet.position = bulletSpawnPoint.transform.position;
					bullet.LookAt(playerPos);
					LeanTween.move(bullet.gameObject, playerPos + shiftVector, time);
					param.Add("bullet", bullet);
				} else if (bulletsPerShoot > 1) {
					Transform[] bulletsArray = new Transform[bulletsPerShoot];
					for (int i = 0; i < bulletsPerShoot; i++) {
						bulletsArray[i] = BulletsPool.instance.GetEnemyBullet();
						bulletsArray[i].position = bulletSpawnPoint.transform.position;
						bulletsArray[i].LookAt(playerPos);
						LeanTween.move(bulletsArray[i].gameObject, playerPos + shiftVector, time);
						// After each bullet, the next aim point is drawn again around the
						// opponent's own position, not around the head.
						playerPos = _oponentObject.transform.position + new Vector3(Random.Range(-spreadValue, spreadValue), 
							Random.Range(-spreadValue, spreadValue), 
							Random.Range(-spreadValue, spreadValue));
					}
					param.Add("bullet", bulletsArray);
				}
				param.Add("sourcePosition", gameObject.transform.position);
				// The hit is resolved once the flight time has passed, not on contact.
				Delayed.Call(time, delegate { MakeHitAndRemove(param); }, gameObject);
				AttackNotifications.RegisterEnemyGameObject(gameObject, 0.5f);
			}
		}
	}

	private void PlayShootStrafe() {
		Enemy enemy = gameObject.GetComponent<Enemy>();
		anim.Play(enemy.shootingStrafe);
	}
	
	private void MakeHitAndRemove(Hashtable hash) {
		bool causeDamage = (bool)hash["shouldHit"];
		bool hitted = false;
		if (causeDamage && _oponent != null && (_oponent as PlayerHealth).gameObject != null) {
			hitted = _oponent.TakeDamage((float)hash["damage"]);
		}
		// The warning fires when no bullet was stored, which happens when bulletsPerShoot is below
		// 1.
		if (!(hash["bullet"] is Transform) && !(hash["bullet"] is Transform[])) {
			DDebug.LogWarning("Bullet destroying leak!");
		}

		if (causeDamage) {
			AttackNotifications.NotifiHitFromPosition((Vector3)hash["sourcePosition"], hitted);
		}
		int RICOCHET_CHANCE_MAX = 5;
		// Integer Random.Range leaves out the maximum, so the ricochet sound plays on one shot in
		// five, hit or miss.
		if (_oponent != null && (_oponent as PlayerHealth).gameObject != null 
		    && Random.Range(0, RICOCHET_CHANCE_MAX) == 0
		    && weaponSettings != null 
		    && weaponSettings.ricochetSound != null
		    && weaponSettings.ricochetSound.Length > 0) {
			AudioSource src = (_oponent as PlayerHealth).gameObject.GetComponent<PlayerWeapon>().audioSource;
			src.PlayOneShot(weaponSettings.ricochetSound[UnityEngine.Random.Range(0, weaponSettings.ricochetSound.Length)]);
		}
	}

	private void ReloadWeapon() {
		// _isReloading stays true for ReloadingDuration, the same length as the RELOAD action.
		_isReloading = true;
		anim.stateAction = "reload";
		anim.SetCurrentLength(ReloadingDuration);
		Delayed.Call(ReloadingDuration, StopReloading, gameObject);
	}

	private void StopReloading() {
		_isReloading = false;
		anim.stateAction = " ";
	}
}

/// <summary>
/// Both fields are changed in place: AddShootingActions trims the last duration, and
/// MissNearbyHitAction rewrites a hit's type.
/// </summary>
public class EnemyShootingAction {

	public EnemyShootingActionType type;
	public float duration;

	public EnemyShootingAction(EnemyShootingActionType type, float duration) {
		this.type = type;
		this.duration = duration;
	}

}
