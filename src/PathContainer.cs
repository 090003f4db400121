/*
 * Owns lists of EnemyWave and EnemyWaveSet objects that are serialized but hidden in the
 * Inspector. Init must run before use to turn null lists into empty ones. On destroy, each wave
 * and set that tests true is destroyed and both lists are cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PathContainer : MonoBehaviour
{
    [SerializeField, HideInInspector] public List<EnemyWave> _waves;
    [SerializeField, HideInInspector] public List<EnemyWaveSet> _sets;

    public void Init()
    {
        if (_waves == null)
        {
            _waves = new List<EnemyWave>();
        }

        if (_sets == null)
        {
            _sets = new List<EnemyWaveSet>();
        }
    }
    
    void OnDestroy()
    {
        if (_waves != null && _waves.Count > 0)
        {
            foreach (EnemyWave wave in _waves)
            {
                if (wave)
                {
                    wave.Destroy();
                }
            }
            _waves.Clear();
        }

        if (_sets != null && _sets.Count > 0)
        {
            foreach (EnemyWaveSet set in _sets)
            {
                if (set)
                {
                    set.Destroy();
                }
            }
            _sets.Clear();
        }
    }
}
