/*
 * Holds terrorist death and being-hit sounds. Each getter picks a random entry with no chance
 * roll, so it always returns a sound and throws on an empty array.
 */
using System;
using UnityEngine;

[Serializable]
public class TerroristSoundSet : ScriptableObject
{
    [SerializeField] public SoundAsset[] death;
    [SerializeField] public SoundAsset[] beingHit;
    
    public SoundAsset getDeathSound()
    {
        return death[UnityEngine.Random.Range(0, death.Length)];
    }

    public SoundAsset getBeingHitSound()
    {
        return beingHit[UnityEngine.Random.Range(0, beingHit.Length)];
    }
}
