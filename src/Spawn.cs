/*
 * One spawn entry of an enemy wave; it schedules delayed creation of an enemy or dropped item,
 * possibly picked from a SpawnSet, and counts its spawns. Start records the wave and count limit
 * and schedules the first element. After the delay, Perform places an enemy on its path, queues
 * this spawn on the wave if the path is taken, or drops an item. respown schedules further
 * elements until the limit, setSpawnOver ends the entry early, and Pause, Resume and DestroySelf
 * act on the pending call or the spawned object.
 */
using UnityEngine;

[System.Serializable]
public sealed class Spawn
{
	/// <summary>
	/// The enemy most recently created by PerformEnemy; DestroySelf destroys it.
	/// </summary>
	public Enemy enemy;
    public DroppedItem droppedItem;

	/// <summary>
	/// Start overwrites this with the wave's count. Together with curSpawnCount it decides when the
	/// entry is finished.
	/// </summary>
	public int maxSpawnCount = 1;
    public int curSpawnCount = 0;
    /// <summary>
    /// True when the last object picked from a SpawnSet was an enemy. respown passes it on so the
    /// set repeats its last object instead of picking a new random one.
    /// </summary>
    public bool isLastCreateEnemy = false;

	[SerializeField]
	private GameObject enemyPrefab;
	[SerializeField]
	public GameObject path;
	
	[SerializeField]
	public float spawnDelay;
	
	[SerializeField]
	public SpawnType spawnType;
    [SerializeField]
    public GameObject spawnSet;

    private UnityHelpers.Sequence performSequence;
	private EnemyWave _wave;
    /// <summary>
    /// Shared by every spawn. The swap table is looked up once on the "Player container" object,
    /// and the "Dynamic" parent is found or created once.
    /// </summary>
    private static EnemySwapPrefabs swapPrefabs;
    private static GameObject dynamicLayer = null;

    /// <summary>
    /// Set when an armored enemy is swapped for the shield replacement. PerformEnemy copies it onto
    /// the created enemy, and it is not cleared afterwards.
    /// </summary>
    private bool shieldReplacement = false;

    public GameObject prefab
    {
        get
        {
            return enemyPrefab;
        }
        set
        {
            enemyPrefab = value;
        }
    }

    public static Spawn InstantiateNew()
	{
		var instance = new Spawn();
		instance.InitNew();
		
		return instance;
	}
	
	private void InitNew()
	{
		enemyPrefab = null;
		spawnType = SpawnType.None;
		spawnDelay = 0;
        curSpawnCount = 0;
        maxSpawnCount = 1;
        isLastCreateEnemy = false;
		path = null;
	}
	
	public bool isSpawned = false;

    

	public void Start(EnemyWave wave, float spawnTimeModifier, int waveCount)
	{
		_wave = wave;
        maxSpawnCount = waveCount;
        _spawnOneElement(spawnTimeModifier, false);
	}
    
    void _spawnOneElement(float spawnTimeModifier, bool isSame)
    {
        // Once the limit is reached, the entry clears its prefab and type and marks itself spawned
        // instead of scheduling anything.
        if (curSpawnCount >= maxSpawnCount)
        {
            prefab = null;
            spawnType = SpawnType.None;
            isSpawned = true;
            return;
        }

        isLastCreateEnemy = false;
        curSpawnCount++;

        GameObject obj = null;

        // After this branch resolves, prefab and spawnType hold the chosen object, so later calls
        // skip it and schedule that same prefab again.
        if (spawnType == SpawnType.SpawnSet)
        {
            SpawnSet spawnSet = prefab.GetComponent<SpawnSet>();

            if (isSame)
            {
                obj = spawnSet.lastObject();
            }
            else
            {
                obj = spawnSet.RandomObject();
            }

            if (obj == null)
            {
                prefab = null;
                spawnType = SpawnType.None;
                setSpawnOver();
                return;
            }
            else
            {
                // check type of obj
                if (obj.GetComponent<Enemy>() != null)
                {
                    isLastCreateEnemy = true;
                    if (swapPrefabs == null)
                    {
                        swapPrefabs = GameObject.Find("Player container").GetComponent<EnemySwapPrefabs>();
                    }
                    if (swapPrefabs != null)
                    {
                        var enemy = obj.GetComponent<Enemy>();
                        var enemyShooting = obj.GetComponent<EnemyShooting>();
                        int currentLevel = UnityHelpers.MonoSingleton<PlayerManager>.instance.CurrentModuleIndex();

                        // Swaps out enemies the current module isn't ready for. For example, with
                        // shieldAllowedLevel 3, an "armored" enemy at module index 2 becomes
                        // shieldReplaceEnemy. Only the first matching rule applies, and a hostage
                        // below its level becomes null, which ends the entry.
                        if (enemy && currentLevel < swapPrefabs.shieldAllowedLevel && enemy.name.Contains("armored"))
                        {
                            obj = swapPrefabs.shieldReplaceEnemy;
                            enemy = obj.GetComponent<Enemy>();
                            if (enemy != null)
                            {
                                DDebug.LogWarning("Tagging");
                                shieldReplacement = true;
                            }
                        }
                        else if (enemy && enemy.helmet && currentLevel < swapPrefabs.helmetAllowedLevel)
                        {
                            obj = swapPrefabs.helmetReplaceEnemy;
                        }
                        else if (enemyShooting && enemyShooting.grenadeThrower && currentLevel < swapPrefabs.grenadeAllowedLevel)
                        {
                            obj = swapPrefabs.grenadeReplaceEnemy;
                        }
                        else if (enemyShooting && enemyShooting.bazookaThrower && currentLevel < swapPrefabs.bazookaAllowedLevel)
                        {
                            obj = swapPrefabs.bazookaReplaceEnemy;
                        }
                        else if (enemy && enemy.isHostage && currentLevel < swapPrefabs.hostageAllowedLevel)
                        {
                            obj = null;
                        }
                    }
                    prefab = obj;
                    if (prefab)
                    {
                        spawnType = SpawnType.Enemy;
                    }
                    else
                    {
                        spawnType = SpawnType.None;
                        setSpawnOver();
                    }
                }
                else if (obj.GetComponent<DroppedItem>() != null)
                {
                    // Dropped items are passed through the pool's ReplaceWithTrailWeapon, and the
                    // object it returns becomes the prefab.
                    prefab = UnityHelpers.MonoSingleton<DroppedItemPool>.instance.ReplaceWithTrailWeapon(obj.GetComponent<DroppedItem>()).gameObject;
                    spawnType = SpawnType.DropItem;
                }
                else
                {
                    prefab = null;
                    spawnType = SpawnType.None;
                    TestFlightUnity.PassCheckpointWithLogError("Wrong type of object that has been returned by RandomObject()");
                    return;
                }
            }
        }

        if (spawnType != SpawnType.None)
        {
            // The modifier shortens the spawn delay but never below zero. With spawnDelay 2, a
            // modifier of 0.5 waits 1.5 seconds and a modifier of 3 waits 0.
            float actualSpawnTimeModifier = Mathf.Clamp(spawnDelay - spawnTimeModifier, 0, float.MaxValue);
            performSequence = UnityHelpers.Delayed.Call(actualSpawnTimeModifier, Perform, obj);
        }
    }
	
	public void Pause()
	{
		if (performSequence != null)
		{
			performSequence.pause = true;
		}
	}
	
	public void Resume()
	{
		if (performSequence != null)
		{
			performSequence.pause = false;
		}
	}
	
	/// <summary>
	/// If the object already exists, its tweens are cancelled before it is destroyed. If not, the
	/// pending call is aborted and the entry is marked over so it never spawns.
	/// </summary>
	public void DestroySelf()
	{
		if (spawnType == SpawnType.Enemy)
		{
			if (enemy != null)
			{
                LeanTween.cancel(enemy.gameObject);
				GameObject.Destroy(enemy.gameObject);
                enemy = null;
			}
			else
			{
				if (performSequence != null)
				{
					performSequence.Abort();
                    setSpawnOver();
				}
			}
			
		}
        else if (spawnType == SpawnType.DropItem)
        {
            if (droppedItem != null)
            {
                LeanTween.cancel(droppedItem.gameObject);
                GameObject.Destroy(droppedItem.gameObject);
                droppedItem = null;
            }
            else
            {
                if (performSequence != null)
                {
                    performSequence.Abort();
                    setSpawnOver();
                }
            }
        }
        else
		{
			DDebug.LogWarning("Is happening!");
			if (performSequence != null)
			{
				DDebug.LogWarning("Was leak");
				performSequence.Abort();
                setSpawnOver();
			}
		}
	}
	
	public void Perform()
	{
		if (isSpawned)
		{
			TestFlightUnity.PassCheckpointWithLogError("This SPAWN is spawned already. error");
			return;
		}
		
		// prefab is tested through Unity's object-to-bool conversion, so a destroyed prefab also
		// stops here, as does a force-stopped wave.
		if (prefab == false || _wave.forceStopped == true)
		{
			return;
		}
		
		switch (spawnType)
		{
		case SpawnType.Enemy:
			PerformEnemy();
			break;
        case SpawnType.DropItem:
            PerformDropItem();
            break;
		default:
			DDebug.LogWarning("Wrong Spawn type " + spawnType.ToString());
			break;
		}
	}
	
	private void PerformEnemy()
	{
		if (_wave == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("_wave is NULL !");
			return;
		}
		
		if (path == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("path is NULL");
			return;
		}
        // An occupied path defers this spawn: the wave queues it for that path instead of stacking
        // enemies on it.
        if (_wave.IsPathEmpty(path.GetComponent<EnemyPath>()) == true)
        {
            if (path != null && path.GetComponent<EnemyPath>().Points.Count > 0)
            {
                // The Dynamic parent comes from the static cache, then from a search by name, and
                // is created only if both find nothing.
                if (dynamicLayer == null)
                {
                    dynamicLayer = GameObject.Find("Dynamic");
                }
                if (dynamicLayer == null)
                {
                    dynamicLayer = new GameObject("Dynamic");
                }
                GameObject instance = GameObject.Instantiate(prefab) as GameObject;
                instance.transform.parent = dynamicLayer.transform;

                enemy = instance.GetComponent<Enemy>();
                if (shieldReplacement)
                {
                    enemy.shieldReplacement = true;
                }

                enemy.path = path;
                enemy.Spawn(_wave, this);

                // Hostages and bosses end the entry at once. Other enemies end it only when
                // curSpawnCount has reached maxSpawnCount.
                if (enemy.isHostage || enemy.boss)
                    setSpawnOver();
                else
                    onCreateOneEnemy();

                // Records the new enemy on the wave against this path.
                _wave.SetEnemyForPath(path.GetComponent<EnemyPath>(), enemy);
                
				// Enemies created while the wave is paused start paused as well.
				if (_wave.isPaused == true)
				{
					DDebug.Log("PAUSE ENEMY DURONG PAUSE");
					enemy.Pause();
				}
            }
            else if (path == null)
            {
                TestFlightUnity.PassCheckpointWithLogError("Spawn|PerformEnemy path is null!");
            }
            else
            {
                TestFlightUnity.PassCheckpointWithLogError("Spawn|PerformEnemy Points.Count == 0 !");
            }
            
        }
        else
        {
            _wave.QueueSpawnForPath(path.GetComponent<EnemyPath>(), this);
        }
	}

    private void PerformDropItem()
    {
        if (path != null && path.GetComponent<EnemyPath>().Points.Count > 0)
        {
            if (dynamicLayer == null)
            {
                dynamicLayer = GameObject.Find("Dynamic");
            }
            if (dynamicLayer == null)
            {
                dynamicLayer = new GameObject("Dynamic");
            }
            // Items drop at the first point of the path.
            var dropPosition = path.GetComponent<EnemyPath>().Points[0].Position;

            BonusManager.DropAction dropAction = () =>
            {
                droppedItem = UnityHelpers.MonoSingleton<DroppedItemPool>.instance.CreateDroppedItemFromPrefab(prefab, dropPosition);
                droppedItem.gameObject.transform.parent = dynamicLayer.transform;
                setSpawnOver();

                Evt<DroppedItem>.Dispatch("itemDropped", droppedItem);

                return droppedItem.gameObject;
            };

            ModuleInfo curModule = UnityHelpers.MonoSingleton<PlayerManager>.instance.CurrentModule();
            // In bonus modules, the drop action and its position go to BonusManager instead of
            // running here. Otherwise the action runs now and the item is registered as a drop
            // exit at that position.
            if (curModule != null && curModule.bonus == true)
            {
                UnityHelpers.MonoSingleton<BonusManager>.instance.PushBonusDrop(dropAction, dropPosition);
            }
            else
            {
                var instance = dropAction();
                UnityHelpers.MonoSingleton<BonusManager>.instance.AddToDropExit(dropPosition, instance);
            }
        }
    }

    public bool isSpawnOver()
    {
        // Needs both conditions. With maxSpawnCount 3, Start takes curSpawnCount to 1 and two
        // respown calls take it to 3. onCreateOneEnemy then sets isSpawned, which makes this true.
        if (isSpawned && (curSpawnCount == maxSpawnCount))
            return true;
        else
            return false;
    }

    public void setSpawnOver()
    {
        curSpawnCount = maxSpawnCount;
        isSpawned = true;
    }

    public void onCreateOneEnemy()
    {
        if (curSpawnCount >= maxSpawnCount)
        {
            isSpawned = true;
        }
    }
    public void respown() 
    {
        if (!isSpawnOver())
        {
            // Passing isLastCreateEnemy keeps a SpawnSet on the same object after an enemy. The
            // player's current spawn time modifier shortens the delay.
            _spawnOneElement(UnityHelpers.MonoSingleton<PlayerManager>.instance.SpawnTimeModifier, isLastCreateEnemy);
        }
    }
}
