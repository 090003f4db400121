/*
 * Stores hostage voice lines for calling for help and for thanks, plus an extra kill sound. Each
 * getter returns a random entry from its array, and an empty or unassigned array throws instead of
 * returning null.
 */
using System;
using UnityEngine;

[Serializable]
public class HostageSoundSet : ScriptableObject
{
    [SerializeField] public SoundAsset[] helpMe;
    [SerializeField] public SoundAsset[] thankYou;
    [SerializeField] public SoundAsset[] hostageExtraKillSound;
    public SoundAsset getHelpMeSound()
    {
        return helpMe[UnityEngine.Random.Range(0, helpMe.Length)];
    }

    public SoundAsset getThankYouSound()
    {
        return thankYou[UnityEngine.Random.Range(0, thankYou.Length)];
    }

    public SoundAsset getHostageExtraKillSound()
    {
        return hostageExtraKillSound[UnityEngine.Random.Range(0, hostageExtraKillSound.Length)];
    }
}
