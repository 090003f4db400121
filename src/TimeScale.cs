/*
 * Reads and writes Unity's global Time.timeScale through a static property.
 */
using UnityEngine;

public static class TimeScale
{
    public static float scale
    {
        get
        {
            return Time.timeScale;
        }
        set
        {
            Time.timeScale = value;
        }
    }
}
