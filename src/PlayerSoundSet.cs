/*
 * Collects the player's voice and movement sounds. Voice getters return a SoundAsset; the metal,
 * wood and object getters return raw AudioClips and give null for an unassigned or empty array
 * instead of throwing. Hit, headshot and kill sounds are gated by their chance fields, while the
 * other voice getters always pick an entry and throw on an empty array. walkSounds and climbSounds
 * are public fields with no getter.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSoundSet : ScriptableObject
{
    [SerializeField] public SoundAsset[] death;
    [SerializeField] public SoundAsset[] beingHit;
    [SerializeField] public SoundAsset[] headshotTaunt;
    [SerializeField] public SoundAsset[] killTaunt;
    [SerializeField] public SoundAsset[] healed;
    [SerializeField] public SoundAsset[] revive;
    [SerializeField] public SoundAsset[] levelStart;
    [SerializeField] public SoundAsset[] waveStart;
    [SerializeField] public AudioClip[] walkSounds;
    [SerializeField] public AudioClip[] climbSounds;
    [SerializeField] public AudioClip[] metalSounds;
    [SerializeField] public AudioClip[] woodSounds;
    [SerializeField] public AudioClip[] objectSounds;
    /// <summary>
    /// Each chance is compared with a roll in [0,1], so 0.3 yields a sound on about 30% of calls,
    /// and 1 or more always passes.
    /// </summary>
    [SerializeField] public float beingHitSoundChance = 0.3f;
    [SerializeField] public float headshotTauntChance = 0.3f;
    [SerializeField] public float killTauntChance = 0.3f;
    public AudioClip GetMetalSound()
    {
        return metalSounds != null && metalSounds.Length > 0
            ? metalSounds[UnityEngine.Random.Range(0, metalSounds.Length)]
            : null;
    }

    public AudioClip GetWoodSound()
    {
        return woodSounds != null && woodSounds.Length > 0
            ? woodSounds[UnityEngine.Random.Range(0, woodSounds.Length)]
            : null;
    }

    public AudioClip GetObjectSound()
    {
        return objectSounds != null && objectSounds.Length > 0
            ? objectSounds[UnityEngine.Random.Range(0, objectSounds.Length)]
            : null;
    }

    public SoundAsset getDeathSound()
    {
        return death[UnityEngine.Random.Range(0, death.Length)];
    }

    public SoundAsset getBeingHitSound()
    {
        // A failed roll returns null before the array is touched, so an empty beingHit array
        // throws only when the roll passes.
        return UnityEngine.Random.Range(0.0f, 1.0f) <= beingHitSoundChance ?
            beingHit[UnityEngine.Random.Range(0, beingHit.Length)] : null;
    }

    public SoundAsset getHeadshotTauntSound()
    {
        return UnityEngine.Random.Range(0.0f, 1.0f) <= headshotTauntChance ?
            headshotTaunt[UnityEngine.Random.Range(0, headshotTaunt.Length)] : null;
    }

    public SoundAsset getKillTauntSound()
    {
        return UnityEngine.Random.Range(0.0f, 1.0f) <= killTauntChance ?
            killTaunt[UnityEngine.Random.Range(0, killTaunt.Length)] : null;
    }

    public SoundAsset getHealedSound()
    {
        return healed[UnityEngine.Random.Range(0, healed.Length)];
    }

    public SoundAsset getReviveSound()
    {
        return revive[UnityEngine.Random.Range(0, revive.Length)];
    }

    public SoundAsset getLevelStartSound()
    {
        return levelStart[UnityEngine.Random.Range(0, levelStart.Length)];
    }

    public SoundAsset getWaveStartSound()
    {
        return waveStart[UnityEngine.Random.Range(0, waveStart.Length)];
    }
}
