/*
 * Runs one wave of spawns. Start calls Init, which keeps only spawns that have a path and caps how
 * many enemy spawns survive, then after delayTime starts every kept spawn with a staggered delay.
 * Each path holds at most one current enemy; spawns passed to QueueSpawnForPath wait in
 * queuedSpawns while pathsOrder records their arrival order, and freeing a path through
 * RemoveEnemyFromPath performs the next queued spawn. Pause and Resume nest through a counter, and
 * IsWaveDone combines the spawn states with the grenade count and the powerup wait flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;


[System.Serializable]
public class EnemyWave : ScriptableObject
{
	[SerializeField]
	public bool canBeTriggered;
	/// <summary>
	/// Keyed by path, so a path can hold only one enemy; Dictionary.Add throws if the path is
	/// already occupied.
	/// </summary>
	Dictionary<EnemyPath, Enemy> currentEnemies;

	[SerializeField]
	public float delayTime;
	/// <summary>
	/// Raised by AddGrenade and lowered by RemoveGrenade; while it is above zero the wave never
	/// counts as done.
	/// </summary>
	int existingGrenades;
	[NonSerialized]
	public bool forceStopped;
	/// <summary>
	/// Gets one entry per queued spawn, so a path queued twice appears twice; UpdateQueue consumes
	/// it from the front.
	/// </summary>
	List<EnemyPath> pathsOrder;
	/// <summary>
	/// Nesting depth: each Pause adds one and each Resume removes one, and only the 0→1 and 1→0
	/// changes touch enemies and spawns.
	/// </summary>
	int pause;
	Dictionary<EnemyPath, List<Spawn>> queuedSpawns;

	[SerializeField]
	public List<Spawn> spawns;

	bool waitForPowerup;
	[SerializeField]
	public int maxUnitsLimit = 4;
	[SerializeField]
	public float waveDuration = 60f;

	public bool isPaused
	{
		get
		{
			return this.pause > 0;
		}
	}

	public void Start()
	{
		this.Init();
		new Sequence(
			new DelayTime(this.delayTime),
			new Call(this.StartAllSpawns)
		).Start(null);
	}

	public void Destroy()
	{
		if (pathsOrder != null)
		{
			pathsOrder.Clear();
		}
		// With one argument this binds to Unity's static Object.Destroy, not back to this
		// parameterless method.
		Destroy(this);
	}

	public bool IsWaveDone(bool checkDrops = false)
	{
		// Hostage and dead enemies never hold the wave open, and spawn types other than Enemy and
		// DropItem are ignored. With checkDrops true, a finished drop spawn whose droppedItem is
		// still set keeps the wave open.
		if (waitForPowerup) return false;
		if (existingGrenades > 0) return false;

		foreach (Spawn spawn in spawns)
		{
			if (spawn.spawnType == SpawnType.Enemy)
			{
				if (!spawn.isSpawnOver() || (spawn.enemy != null
                    && !spawn.enemy.isHostage
                    && spawn.enemy.alive)) return false;
			}// 延时出现的敌人，在氢气瓶爆炸前 也必须要允许杀死！
			else if (spawn.spawnType == SpawnType.DropItem)
			{
				if (!spawn.isSpawnOver()) return false;
				if (checkDrops && spawn.droppedItem != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool IsEnemyLastInWave(Enemy enemy)
	{
		foreach (Spawn spawn in spawns)
		{
			// Unlike the check below, this looks at every spawn type, skips the spawn holding the
			// given enemy even if that spawn is unfinished, and returns true when the enemy
			// belongs to no spawn.
			if ((!spawn.isSpawnOver() || (spawn.enemy != null && !spawn.enemy.isHostage && spawn.enemy.alive)) && spawn.enemy != enemy)
			{
				return false;
			}
		}
		return true;
	}

	public bool CheckEnemyIsLastFromWave(Enemy enemy)
	{
		// Stays false unless the given enemy is found in an Enemy spawn, so an enemy from outside
		// this wave never counts as last.
		bool allowResult = false;

		foreach (Spawn spawn in spawns)
		{
			if (spawn.spawnType == SpawnType.Enemy)
			{
				// 任何没有结束的刷新都可以认为波还未结束
				if (!spawn.isSpawnOver())
				{
					return false;
				}
				if (spawn.enemy != null)
				{
					if (spawn.enemy == enemy)
					{
						allowResult = true;
					}

					if (!spawn.enemy.isHostage && spawn.enemy.alive && spawn.enemy != enemy)
					{
						return false;
					}
				}
			}
		}
		return allowResult;
	}

	public void WaitForPowerup()
	{
		waitForPowerup = true;
		return;
	}

	public void WaitForPowerupFinished()
	{
		waitForPowerup = false;
		return;
	}

	public void AddGrenade()
	{
		this.existingGrenades++;
		return;
	}

	public void RemoveGrenade()
	{
		this.existingGrenades--;
		return;
	}

	void StartAllSpawns()
	{
		float spawnTime = PlayerManager.instance.SpawnTimeModifier;
		int index = 0;
		// Defaults to 1 when no level info exists; a negative count becomes 1, while zero is
		// passed on as is.
		int maxWaveCount = 1;
		var levelCfgInfo = Global.Instance.levelManager.getCurLevelInfo();
		if (levelCfgInfo != null)
		{
			maxWaveCount = levelCfgInfo.waveCount;
		}
		if(maxWaveCount < 0)maxWaveCount=1;
		foreach (Spawn spawn in this.spawns)
		{
			// Spawn i starts after spawnTime*i; with a modifier of 2, the first three spawns start
			// at 0, 2 and 4.
			spawn.Start(this, spawnTime * index, maxWaveCount);
			index++;
		}
		return;
	}

	public void RemoveAllLivingSpawns()
	{
		foreach (Spawn spawn in this.spawns)
		{
			spawn.DestroySelf();
		}
		return;
	}

	/// <summary>
	/// Sets up the same containers as Init but keeps every spawn and applies no unit cap.
	/// </summary>
	public void InitWithEditor()
	{
		if (this.spawns == null)
		{
			this.spawns = new List<Spawn>();
		}
		this.currentEnemies = new Dictionary<EnemyPath, Enemy>();
		this.queuedSpawns = new Dictionary<EnemyPath, List<Spawn>>();
		this.pathsOrder = new List<EnemyPath>();
	}

	public void Init()
	{
		if (this.spawns == null)
		{
			this.spawns = new List<Spawn>();
		}
		this.currentEnemies = new Dictionary<EnemyPath, Enemy>();
		this.queuedSpawns = new Dictionary<EnemyPath, List<Spawn>>();
		this.pathsOrder = new List<EnemyPath>();
		// 从 PlayerManager 的动态平衡配置中读取敌人数量上限
		float enemyCountFloat = PlayerManager.instance.balance.Get("maxUnitsLimit", 1000f);
		int enemyCountInt = Mathf.FloorToInt(enemyCountFloat);
		int enemyCountFraction = UnityEngine.Random.Range(0f, 1f) <= (enemyCountFloat - Mathf.Floor(enemyCountFloat)) ? 1 : 0;
		int computedMaxUnitsLimit = enemyCountInt + enemyCountFraction;
		// The lambda writes the captured local, so only an invocation made before the loop below
		// runs lifts the cap to int.MaxValue.
		System.Action action = () =>
		{
			computedMaxUnitsLimit = int.MaxValue;
		};
		Evt<System.Action>.Dispatch("EnemyWaveInit", action);
		int enemyCount = 0;
		// Despite its name this collects the spawns that are kept; it replaces spawns at the end,
		// so null-path spawns and capped enemy spawns leave the wave.
		var toRemove = new List<Spawn>();
		foreach (Spawn spawn in this.spawns)
		{
			if (spawn.path == null)
			{
                // 在编辑器中编辑了被删除的path，只移除无效的spawn项
				continue;
			}

			bool isEnemySpawn = CheckSpawnEnemy(spawn);
			// Only enemy spawns are capped: with a cap of 2 and spawns Enemy, DropItem, Enemy,
			// Enemy, the last enemy is dropped and the drop item is kept.
			if (isEnemySpawn && enemyCount >= computedMaxUnitsLimit)
			{// 数量限制，仅屏蔽敌人的出现（如敌人，或带敌人的spawn set，氢气瓶应该出现）
				continue;
			}
			EnemyPath enemyPath = spawn.path.GetComponent<EnemyPath>();
			if (!this.queuedSpawns.ContainsKey(enemyPath))
			{
				this.queuedSpawns.Add(enemyPath, new List<Spawn>());
			}
			if (isEnemySpawn)
			{
				enemyCount++;
			}

			toRemove.Add(spawn);
		}
		spawns = toRemove;
	}

    // check the spawn contains enemy at least 1
	bool CheckSpawnEnemy(Spawn spawn)
	{
		var spawnType = spawn.spawnType;
		switch (spawnType)
		{
			case SpawnType.Enemy:
				{
					return true;
				}
			case SpawnType.DropItem:
				{
					return false;
				}
			case SpawnType.SpawnSet:
				{
					// Decided by the SpawnSet component on the spawn's prefab.
					return CheckSpawnSetContainsEnemy(spawn.prefab.GetComponent<SpawnSet>());
				}
			case SpawnType.None:
			default:
				{
					return false;
				}
		}
	}

	// check the spawn set contains enemy at least 1
	bool CheckSpawnSetContainsEnemy(SpawnSet spawnSet)
	{
		// Looks only at the first object of the set and follows nested sets through that first
		// slot.
		if (spawnSet.Objects.Count < 1) return false;
		var gob = spawnSet.Objects[0];
		// check the first one
		if (gob.GetComponent<Enemy>() != null) {
			return true;
		}
		if (gob.GetComponent<SpawnSet>() != null) {
			return CheckSpawnSetContainsEnemy(gob.GetComponent<SpawnSet>());
		}
		if (gob.GetComponent<DroppedItem>() != null) {
			return false;
		}
		return false;
	}

	public void AddSpawn(Spawn spawn)
	{
		// Null and duplicate spawns are ignored.
		if (spawn != null && this.spawns.Contains(spawn) == false)
		{
			spawns.Add(spawn);
		}
	}

	public void RemoveSpawn(Spawn spawn)
	{
		if (spawn != null && this.spawns.Contains(spawn))
		{
			this.spawns.Remove(spawn);
		}
	}

	public bool IsPathEmpty(EnemyPath path)
	{
		// Free only when this path has no enemy and the total across all paths is below
		// maxUnitsLimit; with a limit of 4 and four enemies on other paths, it returns false.
		return !this.currentEnemies.ContainsKey(path) && this.currentEnemies.Count < this.maxUnitsLimit;
	}

	public void SetEnemyForPath(EnemyPath path, Enemy enemy)
	{
		// Callers should check IsPathEmpty first, since an occupied path makes Add throw.
		this.currentEnemies.Add(path, enemy);
		return;
	}

	public void RemoveEnemyFromPath(EnemyPath path)
	{
		if (path == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("path is null");
		}

		// While paused, the enemy being removed is resumed first; the indexer throws if the path
		// holds no enemy.
		if (this.pause > 0)
		{
			TestFlightUnity.PassCheckpointWithLogError("AVOID TO REMOVE ENEMY WHEN IT IS PAUSED");
			this.currentEnemies[path].Resume();
		}

		this.currentEnemies.Remove(path);
		// Freeing the path lets the next queued spawn run.
		this.UpdateQueue(path);
		return;
	}

	public void QueueSpawnForPath(EnemyPath path, Spawn spawn)
	{
		if (!this.queuedSpawns.ContainsKey(path))
		{
			var dic = new List<Spawn>();
			this.queuedSpawns.Add(path, dic);
		}
		// Each queued spawn adds its path here, keeping the global order across paths.
		this.pathsOrder.Add(path);
		List<Spawn> spawns = this.queuedSpawns[path];
		spawns.Add(spawn);
		return;
	}

	public void ForceStop()
	{
		this.queuedSpawns.Clear();
		this.pathsOrder.Clear();
		foreach (Spawn spawn in this.spawns)
		{
			// Marking every spawn over, together with the cleared queues, stops further spawning.
			spawn.setSpawnOver();
		}
		this.forceStopped = true;
		return;
	}

	public void UpdateQueue(EnemyPath path)
	{
		// The freed path only gates this step; the spawn performed is taken from the front of
		// pathsOrder, which may belong to another path. If that path has no queued spawn, nothing
		// is removed.
		if (this.IsPathEmpty(path) && this.pathsOrder.Count > 0)
		{
			EnemyPath newPath = this.pathsOrder[0];
			List<Spawn> newSpawns = this.queuedSpawns[newPath];
			if ( newSpawns != null && newSpawns.Count > 0 )
			{
				Spawn spawn = newSpawns[0];
				newSpawns.RemoveAt(0);
				this.pathsOrder.RemoveAt(0);
				spawn.Perform();
			}
		}

		return;
	}

	public void Pause()
	{
		this.pause++;
		// Only the first of nested pauses acts; after Pause, Pause, Resume everything stays
		// paused.
		if (this.pause == 1)
		{
			if (this.currentEnemies != null)
			{
				foreach (var kvp in this.currentEnemies)
				{
					var enemy = kvp.Value;
					if (enemy != null)
					{
						enemy.Pause();
					}
				}
			}

			// pause all the spawns
			foreach (Spawn spawn in this.spawns)
			{
				spawn.Pause();
			}
		}
		return;
	}

	public void Resume()
	{
		this.pause--;
		if (this.pause == 0)
		{
			if (this.currentEnemies != null && this.currentEnemies.Count > 0)
			{
				// must use copy to avoid modify while iterate
				var copy = new Dictionary<EnemyPath, Enemy>(this.currentEnemies);
				foreach (var kvp in copy)
				{
					var enemy = kvp.Value;
					if (enemy != null)
					{
						enemy.Resume();
					}
				}
			}

			foreach (Spawn spawn in this.spawns)
			{
				spawn.Resume();
			}
		}
		return;
	}
}
