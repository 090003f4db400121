/*
 * Moves an enemy along the waypoints of its path by cloning each waypoint's command and running it
 * from FixedUpdate. Spawn places the enemy on the first point and starts the chain, and
 * ProceedNextPoint moves to the next point each time the current command finishes. The clones are
 * made a fixed number of points ahead, and their estimated durations drive the shooting start and
 * stop bookkeeping passed to EnemyShooting. Pausing is a nesting counter. Remove takes the enemy
 * out of its wave, or waits for the last Resume to do so, then sinks it, destroys the command
 * clones and destroys the object after the sink time. Speeds, score and HP are read by field name
 * and can be overridden by balance data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ExtensionMethods;
using UnityHelpers;
using UnityEngine;
using Object = UnityEngine.Object;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// How many waypoints past the current one get their commands cloned and estimated ahead of
	/// time by InitializeCommandsForward.
	/// </summary>
	public static int SearchForShootingForwardNumber = 10;
		
	[HideInInspector] public EnemyCommand currentCommand;
	[HideInInspector] public bool _alive = true;

	[HideInInspector] public float currentHp;
	[HideInInspector] public float futureHp;
        
	// Current point passed
	private int currentPoint;
	
	public bool isHostage;
	public bool boss;
	public bool helmet;
	public bool shieldReplacement;
	
	// EnemyPath script from current path game object
	private EnemyPath enemyPath;
	// The wave keys its running enemies by the spawn's own path, not by this enemy's copy of it.
	private EnemyPath wavePath;
	
	//define lists for the enemy walkpoints and actions to do
	[HideInInspector]
	public List<EnemyCommandCustom> commands = new List<EnemyCommandCustom>();
	
	private GameObject _path;
	
	public GameObject path
	{
		get
		{
			return _path;
		}
		set
		{
			// A null value is ignored, so the previous path and enemyPath stay in place.
			if(value != null)
			{
				EnemyPath ep = value.GetComponent<EnemyPath>();
				wavePath = ep;

				// The path object is duplicated under the same parent, and only the duplicate gets
				// its shield action swapped, so other enemies on the source path keep the original
				// waypoints.
				if(shieldReplacement && ep.HasSpecificAction(SwapPrefabs.shieldActionToReplace))
				{
					_path = GameObject.Instantiate(value) as GameObject;
					_path.transform.parent = value.transform.parent;
					_path.transform.localPosition = value.transform.localPosition;
					// enemyPath is taken from the new copy held in _path, not from the source path.
					enemyPath = _path.GetComponent<EnemyPath>();
					enemyPath.ChangeWaypoints(SwapPrefabs.shieldActionToReplace, SwapPrefabs.shieldActionAsReplacement);
				}
				else
				{
					_path = value;
					enemyPath = _path.GetComponent<EnemyPath>();
				}
			}
		}
	}
	
	private EnemySwapPrefabs _swapPrefabs;
	private EnemySwapPrefabs SwapPrefabs
	{
		get
		{
			if(_swapPrefabs == null)
			{
				// Looked up by object name on first use and cached afterwards.
				_swapPrefabs = GameObject.Find ("Player container").GetComponent<EnemySwapPrefabs>();
			}
			return _swapPrefabs;
		}
	}
	
	[HideInInspector] public bool rotatedFirstTime = false;
	[HideInInspector] public bool rotatedFirstTimeInEstimations = false;

    public float lastRotation = -1f;

	public Vector3 centerOffset = new Vector3(0, 1, 0);
	
	// For counting time
	private float accumulatedDuration = 0f;
	private EnemyWave _wave;
	private Spawn _spawn;
	
	public EnemyWave wave()
	{
		return _wave;
	}

	public void ForceStopCurrentWave()
	{
		_wave.ForceStop();
	}
	
	private AnimationStateController anim;

	AudioSource audioSource;
	public TerroristSoundSet[] soundSets;
	TerroristSoundSet chosenSoundSet;

	public HostageSoundSet hostageSoundSet;

	public BossSoundSet bossSoundSet;

	public GrenadeThrowerSoundSet grenadeThrowerSoundSet;

	public string enemyType = "";
	
	private EnemyShooting enemyShooting;

	private float lastStartShootingTime;
	
	private float lastStopShootingTime;
	
	private bool shootingStarted;
	
	public float hp = 1.0f;
	[System.NonSerialized]
	public bool isStrafeing;

	public float velocityRun = 5f;
	public float velocityWalk = 3f;
	public float velocityRoll = 3.4f;
	public float velocityRunStrafe = 3f;
	public float killScore = 100f;
	public string statsGroupName = "defaultEnemy";
	public float goldKillValue = 0.5f;
	public float goldRescueValue = 1f;

	/// <summary>
	/// Each of these goes through Get, which reads the field whose name matches the string, so each
	/// string must match a field name exactly; balance data can then override that value.
	/// </summary>
	public float VelocityWalk
	{
		get
		{
			return Get("velocityWalk");
		}
	}
	
	public float VelocityRoll
	{
		get
		{
			return Get("velocityRoll");
		}
	}

	public float VelocityRun
	{
		get
		{
			return Get("velocityRun");
		}
	}
	
	public float VelocityRunStrafe
	{
		get
		{
			return Get("velocityRunStrafe");
		}
	}
	
	public float KillScore
	{
		get
		{
			return Get("killScore");
		}
	}

	public float GoldKillValue
	{
		get
		{
			return goldKillValue;
		}
	}
	
	public float GoldRescueValue
	{
		get
		{
			return goldRescueValue;
		}
	}

	/// <summary>
	/// Taken from the global enemy balance, keyed by getTypeName, with the hp field as the default.
	/// It is read again on every access.
	/// </summary>
	public float Hp
	{
		get
		{
			return GetHP();
		}
	}

	public string tool = "";

	public string kind = "";
	
	public float mediumLandingThreshold = 1.7f;

	public float softLandingThreshold = 0.9f;

	public float rotationSpeed = 360f;
	
	private List<UnityHelpers.Action> storedActions = new List<UnityHelpers.Action>();
	public bool scheduledForDisappear
	{
		get
		{
			// A destroyed Unity object compares false here, so a destroyed enemy counts as
			// scheduled to disappear.
			if(!this)
			{
				return true;
			}
			
			if(enemyPath != null && enemyPath._points != null)
			{
				int lastIndex = enemyPath._points.Count - 1; 
				if(lastIndex >= 0)
				{
					// Only the last waypoint matters: the result is true when its command is named
					// "Disappear", and false for an empty path or a null command.
					var command = enemyPath._points[lastIndex].command;
					if (command == null)
					{
						TestFlightUnity.PassCheckpointWithLogError("command is null");
						return false;
					}
					
					return command.name.Equals("Disappear");
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
	}
	
	public bool alive
	{
		get
		{
			return _alive;
		}
		set
		{
			// Stored actions are aborted only on the change from alive to dead, so setting false a
			// second time does nothing more.
			if(_alive && !value)
			{
				foreach(UnityHelpers.Action act in storedActions)
				{
					act.Abort();
				}
				
				storedActions.Clear();
			}
			
			_alive = value;
		}
	}
	
	public AnimationMix hit;

	public AnimationMix shootingStrafe;

	public GameObject[] prefabsToAdd;
	public GameObject[] enemyPointerPrefabs;
	
	public BalanceEnemy balance;

	void Awake()
	{
		// add things
		foreach (GameObject currPrefab in prefabsToAdd)
		{
			AddPrefabTo(currPrefab, this.transform);
		}

		foreach(GameObject currPrefab in enemyPointerPrefabs)
		{
			var ep = currPrefab.GetComponent<EnemyPointer>();
			var bone = this.gameObject.FindGameObjectWithNameInChilds(ep.parentBoneName);
			var enemyPointer = AddPrefabTo(currPrefab, bone.transform);
			// ep is taken again from the new instance, so the back-reference is set on the
			// instance and not on the prefab.
			ep = enemyPointer.GetComponent<EnemyPointer>();
			ep.enemyPointer = this;
		}

		var helmetObject = gameObject.FindGameObjectWithTagInChilds("Helmet");
		if(helmet)
		{
			if(helmetObject)
			{
				helmetObject.SetActive(true);
			}
		}
		else
		{
			// With no helmet, the helmet object is hidden and its sphere collider is destroyed, so
			// it no longer collides.
			if(helmetObject)
			{
				helmetObject.SetActive(false);
				var sphere = helmetObject.GetComponent<SphereCollider>();
				if(sphere != null)
					Destroy(sphere);
			}
		}

        if(soundSets.Length > 0)
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1.
            chosenSoundSet = soundSets[UnityEngine.Random.Range(0, soundSets.Length)];
        }
        else
        {
            DDebug.LogWarning("No soundSets attached for enemy, should have at least 1");
        }

        audioSource = gameObject.AddComponent("AudioSource") as AudioSource;

		enemyShooting = GetComponent<EnemyShooting>();
	}
	
	void Start ()
	{
		// hit must be assigned and is replaced by its clone, while shootingStrafe is optional.
		// OnDestroy destroys both clones.
		hit = hit.Clone ();
		hit.InitRuntime ();
		
		if(shootingStrafe != null)
		{
			shootingStrafe = shootingStrafe.Clone ();
			shootingStrafe.InitRuntime ();
		}
		
		// get its animation controller
		anim = GetComponent<AnimationStateController>();
		// The controller may live on a child object instead of the root.
		if(!anim)
		{
			anim = GetComponentInChildren<AnimationStateController>();
		}

		anim.statePosture = "stand";
		anim.stateMoving = "idle";	// just to be safe
		anim.stateWeapon = tool;// just to be safe
		anim.stateKind = kind;	// just to be safe
	}

	void OnDestroy()
	{
		if(hit)
		{
			hit.Destroy();
			hit = null;
		}
		
		if(shootingStrafe)
		{
			shootingStrafe.Destroy();
			shootingStrafe = null;
		}
	}

	/// <summary>
	/// Puts an instance of the prefab under tr, copying the prefab's local position, scale and
	/// rotation. A null prefab gives null.
	/// </summary>
	private GameObject AddPrefabTo(GameObject prefab, Transform tr)
	{
		if(prefab)
		{
			GameObject instancePrefab = GameObject.Instantiate(prefab) as GameObject;
			instancePrefab.transform.parent = tr;
			instancePrefab.transform.localPosition = prefab.transform.localPosition;
			instancePrefab.transform.localScale = prefab.transform.localScale;
			instancePrefab.transform.localRotation = prefab.transform.localRotation;
			return instancePrefab;
		}
		return null;
	}
	
	void FixedUpdate ()
	{
		// if we got waypoints to reach to
		if(currentCommand != null && pause == 0)
		{
			// Commands only run while the pause counter is zero.
			currentCommand.FixedUpdate();
			if(currentCommand.isDone)
			{
				// change to the next point
				ProceedNextPoint();
			}
		}
		
		if(isHostage && alive)
		{
			// A living hostage that falls below y = -5 gets a destroy command in place of its
			// current one. This happens only when a command is set and it is not already a destroy
			// command, compared by type name.
			if(transform.position.y < -5.0f)
			{
				if(currentCommand != null)
				if(!currentCommand.GetType().Name.Equals(typeof(EnemyCommandDestroy).Name))
				{
					currentCommand = ScriptableObject.CreateInstance<EnemyCommandDestroy>();
					currentCommand.isClone = true;
					currentCommand.StartCommand(this);
				}
			}
		}
	}
	
	public WayPoint GetNextPoint()
	{
		// Returns null once the current point is the last one.
		if (currentPoint + 1 < enemyPath.Points.Count) 
		{
			return enemyPath.Points[currentPoint + 1];
		}
		else
		{
			return null;
		}
	}
	
	public WayPoint GetCurrentPoint(int offset)
	{
		// These checks only log. They don't stop the lookup, and null comes back only when the
		// index is past the end.
		if(enemyPath == null)
		{
			DDebug.Log("EnemyPath");
		}

		if(enemyPath.Points == null)
		{
			DDebug.Log("Points");
		}

		if(currentPoint + offset < 0)
		{
			DDebug.Log("MINUS!");
		}

		if (currentPoint + offset < enemyPath.Points.Count) 
		{
			return enemyPath.Points[currentPoint + offset];
		}
		else
		{
			return null;
		}
	}

    public void Spawn(EnemyWave wave, Spawn spawn)
    {
	    if (isHostage)
	    {
		    HostageHelpMeSound();
	    }

	    // Kinematic with no gravity, so that commands alone move the body along the path.
	    gameObject.GetComponent<Rigidbody>().useGravity = false;
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
        currentHp = Hp;
	    futureHp = currentHp;
        _wave = wave;
        _spawn = spawn;
        transform.position = enemyPath.Points [0].Position;
		// Set to -1 so that ProceedNextPoint raises it to 0 and starts the first waypoint's
		// command.
		currentPoint = -1;
		ProceedNextPoint();
    }
	
	/// <summary>
	/// The commands list is indexed like the path's points, with null kept for a waypoint without a
	/// command so the indices stay aligned. Example with 25 points: at Spawn, currentPoint is 0, so
	/// maxIndex is 11 and clones 0 to 10 are made. At point 1 only clone 11 is added.
	/// accumulatedDuration keeps a running total that each estimate receives. When the window
	/// reaches the end of the path, CheckEndlessShooting runs.
	/// </summary>
	void InitializeCommandsForward()
	{
		int index = commands.Count;
		int maxIndex = currentPoint + 1 + SearchForShootingForwardNumber;
		if(maxIndex > enemyPath.Points.Count)
		{
			maxIndex = enemyPath.Points.Count;
		}

		while(index < maxIndex)
		{
			EnemyCommandCustom command = enemyPath.Points[index].command;
			if(command != null)
			{
				EnemyCommandCustom newCommand = command.Clone() as EnemyCommandCustom;
				commands.Add(newCommand);
				accumulatedDuration += newCommand.EstimateDuration(this, index - currentPoint, accumulatedDuration);
			}
			else
			{
				DDebug.Log("Null command number " + index);
				commands.Add(null);
			}

			index++;
		}

		if(maxIndex == enemyPath.Points.Count)
		{
			CheckEndlessShooting();
		}
	}
	
	/// <summary>
	/// A start is ignored while one is already open, but the flag is still tracked when there is no
	/// EnemyShooting. The gap since the last stop counts as other activity, except for a start at
	/// time 0.
	/// </summary>
	public void ShootingStartFound(float overallTime)
	{
		if(shootingStarted)
		{
			DDebug.LogWarning("Double shooting start found " + name + " at " + overallTime);
			return;
		}
	    shootingStarted = true;
		if(!enemyShooting)
		{
			return;
		}
		if(overallTime > 0)
		{
			enemyShooting.AddOtherActivities(overallTime - lastStopShootingTime);
		}
		lastStartShootingTime = overallTime;
	}
	
	/// <summary>
	/// Example: a start at 2 and a stop at 5 report 3 seconds of shooting. A next start at 9 then
	/// reports 4 seconds of other activity.
	/// </summary>
	public void ShootingStopFound(float overallTime)
	{
		if(!shootingStarted)
		{
			DDebug.LogWarning("Double shooting stop found " + name + " at " + overallTime);
			return;
		}
		shootingStarted = false;
		if(!enemyShooting)
		{
			return;
		}
		enemyShooting.AddShootingActions(overallTime - lastStartShootingTime);
		lastStopShootingTime = overallTime;
	}
	
	void CheckEndlessShooting()
	{
	    if(enemyShooting && !enemyShooting.endlessShooting)
		{
			// A start with no later stop means the enemy is still shooting at the end of the path,
			// so -1 asks for shooting that never stops.
			if(lastStartShootingTime > lastStopShootingTime)
			{
				// We shouldn't stop at all
				enemyShooting.AddShootingActions(-1f);
			}
		}
	}
    
	void ProceedNextPoint()
	{
		// The point only advances when no command is running or the running one is done.
		if(currentCommand == null || currentCommand.isDone)
		{
			currentCommand = null;
			currentPoint += 1;
			
			InitializeCommandsForward();

			if(currentPoint < enemyPath.Points.Count)
			{
				// A null entry leaves currentCommand null. Past the last point nothing starts.
				currentCommand = commands[currentPoint];
				if(currentCommand != null)
				{
					currentCommand.StartCommand(this);
					// A command that nulls itself or estimates zero duration is skipped at once,
					// so a run of such commands is passed through in one call.
					if (currentCommand == null || currentCommand.EstimatedDuration() == 0)
					{
						// The command didn't start. Proceed to next command
						ProceedNextPoint();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Actions stored here are aborted when the enemy stops being alive.
	/// </summary>
	public void StoreAction(UnityHelpers.Action action)
	{
		storedActions.Add(action);
	}
	
	public void RemoveAction(UnityHelpers.Action action)
	{
		storedActions.Remove(action);
	}
	
	public static float DrownAfterDeathTime = 3f;
	
	public void Remove(float destroyDelay = 0.0f)
	{
		if(_wave)
		{
			// While the enemy is paused, leaving the wave is put off until Resume brings the
			// counter back to zero.
			if(pause > 0)
			{
				removeAfterResume = true;
			}
			else
			{
				RemoveFromWave();
			}
		}
		
		StartDrowning();

		foreach(EnemyCommand c in commands)
		{
			if(c)
			{
				c.Destroy();
			}
		}
		commands.Clear();

		if(currentCommand)
		{
			currentCommand.Destroy();
			currentCommand = null;
		}

		if(_spawn != null)
		{
			_spawn.respown();
		}
		
		// The drowning time is added to the delay, so the object outlives its sink tween.
		Destroy(gameObject, destroyDelay + DrownAfterDeathTime);
	}
	
	void StartDrowning()
	{
		// Near ground level (y below 0.1) the enemy sinks 0.5 units over the drowning time. Higher
		// up it is flattened to zero height instead.
		if(gameObject.transform.position.y < 0.1f)
		{
			LeanTween.moveLocalY(gameObject, 
			                     gameObject.transform.localPosition.y - 0.5f, 
			                     DrownAfterDeathTime);
		}
		else
		{
			LeanTween.scaleY(gameObject, 0.0f, DrownAfterDeathTime);
		}
	}

	/// <summary>
	/// Example: 30 HP left of 120 gives 0.25.
	/// </summary>
	public float GetHpPercentage()
	{
		return currentHp / Hp;
	}

	/// <summary>
	/// Each sound plays only when its set is assigned. Taunt, grenade and bazooka sounds also skip
	/// a null asset.
	/// </summary>
	public void BeingHitSound()
	{
		if(chosenSoundSet)
		{
			SoundAsset soundclip = chosenSoundSet.getBeingHitSound();
			audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}
	}

	public void DeathSound()
	{
		if(chosenSoundSet)
		{
			SoundAsset soundclip = chosenSoundSet.getDeathSound();
			audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}
		// A hostage's extra kill sound plays together with the regular death sound when both sets
		// exist.
		if(hostageSoundSet)
		{
			SoundAsset soundclip = hostageSoundSet.getHostageExtraKillSound();
			audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}
	}
	
	void HostageHelpMeSound()
	{
		if(hostageSoundSet)
		{
			SoundAsset soundclip = hostageSoundSet.getHelpMeSound();
			audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}
	}
	
	public SoundAsset GetHostageThankYouAsset()
	{
		if(hostageSoundSet)
		{
			return hostageSoundSet.getThankYouSound();
		}
		return null;
	}
	
	public void PlaySoundAsset(SoundAsset asset)
	{
		if(asset)
		{
			audioSource.PlayOneShot(asset.clip, asset.volume);
		}
	}

	public void BossIntroSound()
	{
		if(bossSoundSet)
		{
			SoundAsset soundclip = bossSoundSet.getIntroSound();
			audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}
	}
	
	public void BossTauntSound()
	{
		if(bossSoundSet)
		{
			SoundAsset soundclip = bossSoundSet.getTauntSound();
			if(soundclip)
				audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}
	}
	
	public void GrenadeThrowSound()
	{
		if(grenadeThrowerSoundSet)
		{
			SoundAsset soundclip = grenadeThrowerSoundSet.getGrenadeThrowSound();
			if(soundclip)
				audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}		
	}

	public void BazookaLaunchSound()
	{
		if(grenadeThrowerSoundSet)
		{
			SoundAsset soundclip = grenadeThrowerSoundSet.getBazookaLaunchSound();
			if(soundclip)
				audioSource.PlayOneShot(soundclip.clip, soundclip.volume);
		}		
	}

	/// <summary>
	/// Nesting counter: two Pause calls need two Resume calls. The animation pauses on the first
	/// Pause and resumes when the counter returns to zero.
	/// </summary>
	int pause = 0;
	public bool IsPaused
	{
		get
		{
			return pause > 0;
		}
	}
	
	public void Pause()
	{
		pause += 1;
		if(pause == 1)
		{
			if(anim != null)
			{
				anim.Pause();
			}
		}
	}
	
	public void Resume()
	{
		pause -= 1;
		if(pause == 0)
		{
			if(anim != null)
			{
				anim.Resume();
			}
			
			if(removeAfterResume)
			{
				removeAfterResume = false;
				RemoveFromWave();
			}
		}
	}
	
	private bool removeAfterResume;
	
	private void RemoveFromWave()
	{
		_wave.RemoveEnemyFromPath(wavePath);
	}

	private float GetBalanceValue(string prop , float def)
	{
		// Bosses and enemies without balance data always use the default.
		return balance == null || boss? def : balance.Get(prop, def);
	}

	private float Get(string prop)
	{
		// The default is the field value read by the given name.
		return this.GetBalanceValue(prop, this.GetValue<float>(prop));
	}

	private float GetHP()
	{
		var loader = Global.Instance.enemyBalance;
		
        return loader.GetEnemyHp(getTypeName(), this.GetValue<float>("hp"));
	}

	/// <summary>
	/// Id of the pending delayed call, kept so PowerupWaitFinished can cancel it. -1 means none was
	/// made.
	/// </summary>
	private int powerupWaitTweenId = -1;


    public void DropItems()
    {
		DropItemComponent dropComponent = GetComponent<DropItemComponent>();
		// No component or an empty roll means nothing is dropped.
		DroppableItem drop = dropComponent != null ? dropComponent.DropItem() : null;
		if(drop == null) return;

		DroppedItemPool pool = MonoSingleton<DroppedItemPool>.instance;
		// The last foe of the wave holds the wave until its power-up is taken or the delay ends.
		bool last = pool.waitForLastPowerup && _wave.CheckEnemyIsLastFromWave(this);
		pool.CreateDroppedItem(drop.item, transform.position, last ? this : null);
		if(last)
		{
			_wave.WaitForPowerup();
			// Calls PowerupWaitFinished by name after lastPowerupDelay.
			powerupWaitTweenId = LeanTween.delayedCall(gameObject, pool.lastPowerupDelay, "PowerupWaitFinished");
		}
	}
	
	public void PowerupWaitFinished()
	{
		// Cancelling first means that when this is called before the delay ends, the delayed call
		// doesn't fire a second time.
		LeanTween.cancel(gameObject, powerupWaitTweenId);

		_wave.WaitForPowerupFinished();
	}
	
	public void CalculateNewShootingTimeAfterBeingHit()
	{
		// Unity's null check also catches an enemy that has already been destroyed.
		if(this != null && enemyShooting != null)
        {
            enemyShooting.MissNearbyHitAction();
        }
	}
	
	public void FallingStart() {}
	public void FallingEnd() {}
	public void FallingMiddle() {}

    public string getTypeName()
	{

        // Helmeted enemies use a separate balance key: enemyType "X" becomes "X_helmet".
        if (helmet)
            return enemyType + "_helmet";

        return enemyType; 

	}
}
