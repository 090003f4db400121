/*
 * On Awake schedules each clip to play through NGUITools after the delay at the same index,
 * passing this object to Delayed.Call; nothing plays unless both arrays exist with equal lengths.
 */
using UnityEngine;
using UnityHelpers;

public class AudioClipsPlayOnAwake : MonoBehaviour
{
    public AudioClip[] clips;
    public float[] delays;

    void Awake()
    {
        if (clips != null && delays != null && clips.Length == delays.Length)
        {
            for (int i = 0; i < clips.Length; ++i)
            {
                var clip = clips[i];
                var delay = delays[i];
                Delayed.Call(delay, () =>
                {
                    NGUITools.PlaySound(clip);
                },
                gameObject);
            }
        }
    }
}
