/*
 * Supplies random grenade-throw and bazooka-launch sounds. The grenade sound comes back only when
 * a roll in [0,1] is at or below grenadeSoundChance (0.7 by default, about 70% of calls);
 * otherwise the getter returns null.
 */
using System;
using UnityEngine;

[Serializable]
public class GrenadeThrowerSoundSet : ScriptableObject
{
    [SerializeField] public SoundAsset[] bazookaLaunch;
    [SerializeField] public SoundAsset[] grenadeThrow;
    [SerializeField] public float grenadeSoundChance = 0.7f;
    public SoundAsset getGrenadeThrowSound()
    {
        return UnityEngine.Random.Range(0.0f, 1.0f) <= grenadeSoundChance ?
            grenadeThrow[UnityEngine.Random.Range(0, grenadeThrow.Length)] : null;

    }

    public SoundAsset getBazookaLaunchSound()
    {
        return bazookaLaunch[UnityEngine.Random.Range(0, bazookaLaunch.Length)];
    }
}
