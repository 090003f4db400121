/*
 * Holds per-scene location settings: the checkpoint list, a checkpoint data container, and bonus,
 * boss, endless and module flags. Index, scene and reward values are read through the container.
 * Each of these falls back to -1, null or 0 when no container is assigned. Awake only logs an
 * error when the container's location index is negative.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocationInfo : MonoBehaviour
{
	[SerializeField]
	List<Checkpoint> _checkpoints;
	public List<Checkpoint> checkpoints
	{
		get
		{
			// The list is created on first access, so callers never receive null.
			if (_checkpoints == null)
			{
				_checkpoints = new List<Checkpoint>();
			}
			return _checkpoints;
		}
	}

	[SerializeField]
	CheckpointDataContainer _checkpointsContainer;
	public CheckpointDataContainer checkpointsContainer
	{
		get
		{
			return _checkpointsContainer;
		}
	}

	string sceneNamePrefix;

	public int LocationIndex
	{
		get
		{
			if (checkpointsContainer != null)
			{
				return checkpointsContainer.LocationIndex;
			}
			return -1;
		}
	}
	public int NextLocationIndex
	{
		get
		{
			if (checkpointsContainer != null)
			{
				return checkpointsContainer.NextLocationIndex;
			}
			return -1;
		}
	}
	public string NextLocationSceneName
	{
		get
		{
			if (checkpointsContainer != null)
			{
				return checkpointsContainer.NextLocationSceneName;
			}
			return null;
		}
	}
	public float defaultLevelReward
	{
		get
		{
			if (checkpointsContainer != null)
			{
				return checkpointsContainer.defaultLevelReward;
			}
			return 0f;
		}
	}
	public float defaultComboReward
	{
		get
		{
			if (checkpointsContainer != null)
			{
				return checkpointsContainer.defaultComboReward;
			}
			return 0f;
		}
	}

	[SerializeField]
	public bool bonus;
	[SerializeField]
	public float bonusDist = 8f;
	[SerializeField]
	public float bonusSpeedMultiplier = 1f;
	[SerializeField]
	public int bonusRangeMin = -1;
	[SerializeField]
	public int bonusRangeMax = -1;
	
	[SerializeField]
	public bool boss;
	[SerializeField]
	public int bossRangeMin = -1;
	[SerializeField]
	public int bossRangeMax = -1;

	[SerializeField]
	public bool endless;

	[SerializeField]
	public bool batchStatic;

	[SerializeField]
	public bool isModule;
	[SerializeField]
	public ModuleContainer moduleContainer;
	
	public int IndexOfCheckpoint(CheckpointData data)
	{
		// This reads the container with no null fallback, unlike the properties above. It returns
		// the position of the first entry equal to data by ==, or -1 if none matches.
		List<CheckpointData> list = checkpointsContainer.CheckpointsData;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == data)
			{
				return i;
			}
		}
		return -1;
	}

	void Awake()
	{
		if (checkpointsContainer != null)
		{
			if (checkpointsContainer.LocationIndex < 0)
			{
				// A negative index is only logged; the location still loads.
				TestFlightUnity.PassCheckpointWithLogError("Level index was not set or has invalid value (must be greater or equal to 0).");
			}
		}
	}
}
