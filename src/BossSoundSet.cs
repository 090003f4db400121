/*
 * Holds a boss's intro and taunt sound lists and picks one entry at random. A taunt comes back
 * only when the roll passes tauntChance and is otherwise null, so callers must handle null.
 */
using System;
using UnityEngine;

[Serializable]
public class BossSoundSet : ScriptableObject
{
    [SerializeField] public SoundAsset[] intro;
    [SerializeField] public SoundAsset[] taunt;
    [SerializeField] public float tauntChance = 0.3f;
    public SoundAsset getIntroSound()
    {
        return intro[UnityEngine.Random.Range(0, intro.Length)];
    }

    public SoundAsset getTauntSound()
    {
        return UnityEngine.Random.Range(0.0f, 1.0f) <= tauntChance ?
            taunt[UnityEngine.Random.Range(0, taunt.Length)] : null;
    }
}
