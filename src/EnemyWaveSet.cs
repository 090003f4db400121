/*
 * Owns a list of EnemyWave assets: Init makes sure the list exists, and Destroy tears down each
 * non-null wave, clears the list and destroys this set.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyWaveSet : ScriptableObject
{
	[HideInInspector]
	[SerializeField]
	public List<EnemyWave> _waves = null;

    public void Init()
	{
		if (_waves == null)
		{
			_waves = new List<EnemyWave>();
		}
	}

	public void Destroy()
	{
		foreach (EnemyWave wave in _waves)
		{
			// Uses Unity's null check, so waves that are already destroyed are skipped.
			if (wave)
			{
				wave.Destroy();
			}
		}

		_waves.Clear();

		Destroy(this);
	}
}
