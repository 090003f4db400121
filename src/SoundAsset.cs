/*
 * Pairs an AudioClip with a volume, 1 by default, as returned by the sound-set getters.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundAsset : ScriptableObject
{
    [SerializeField] public AudioClip clip;
    [SerializeField] public float volume = 1.0f;
}
