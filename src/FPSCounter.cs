/*
 * Measures frame rate in fixed intervals and writes an average and the interval's worst frame to a
 * UILabel on the same object, coloured by thresholds. Each finished interval also feeds AddStats,
 * which keeps per-module averages on the instance and overall averages in static fields shared by
 * all instances, plus separate averages for intervals while the player's shooting is enabled. The
 * Reset methods clear each scope.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    private UILabel label;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float currentModuleAccum = 0;
    private int currentModuleAccumCount = 0;
    private float currentModuleEnemiesAccum = 0;
    private int currentModuleEnemiesCount = 0;
    private static float overallAccum = 0;
    private static int overallCount = 0;
    private static float overallEnemiesAccum = 0;
    private static int overallEnemiesCount = 0;
    private CameraController cameraController;

    public float updateInterval = 0.5f;
    /// <summary>
    /// Lowest instantaneous frame rate of the current interval; starts high so the first frame
    /// replaces it.
    /// </summary>
    private float drop = 1000;
    private string red = "[FF0000]";
    private string yellow = "[FFFF00]";
    private string green = "[00FF00]";
    /// <summary>
    /// Starts at 60 and only decreases, so a worst frame of 60 or above is never recorded; the
    /// resets restore 60.
    /// </summary>
    private float moduleLowestDrop = 60;
    private static float overallLowestDrop = 60;

    void Start()
    {
        label = gameObject.GetComponent<UILabel>();

        timeleft = updateInterval;
        Application.targetFrameRate = 60; // Is default, just safe play
        GameObject pm = GameObject.Find("PlayerManager");
        if (pm != null)
        {
            // Found only when an object named PlayerManager exists; without it the enemies
            // averages stay at 0.
            cameraController = UnityHelpers.MonoSingleton<PlayerManager>.instance.CameraControllerOwner.GetComponentInChildren<CameraController>(); // If any subclasses
        }
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its rate scaled by TimeScale.scale, and the interval's value is accum
        // divided by frames. With scale 1 and frames of 0.02 s, each adds 50, and 25 frames in a
        // 0.5 s interval give 1250 / 25 = 50.
        accum +=  (TimeScale.scale)/Time.deltaTime;
        ++frames;

        float currentFrame = (1.0f / Time.deltaTime);
        if (currentFrame < drop)
        {
            drop = currentFrame;
        }

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum/frames;
            string fpsA = green;
            string fpsD = green;
            // Under 10 is tagged red, under 30 yellow, otherwise green, separately for the average
            // and the worst frame.
            if (fps < 10)
            {
                fpsA = red;
            }
            else if (fps < 30)
            {
                fpsA = yellow;
            }
            if (drop < 10)
            {
                fpsD = red;
            }
            else if (drop < 30)
            {
                fpsD = yellow;
            }
            string format = "FPS "+fpsA+"a="+fps.ToString("0.00")+fpsD+" drop="+drop.ToString("0.00")+" W="+Screen.width+" H="+Screen.height+" cW="+Screen.currentResolution.width+" cH="+Screen.currentResolution.height;
            AddStats(fps, drop);
            label.text = format;

            // Resetting here starts the next interval; drop goes back to 1000 so the next frame
            // sets it.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
            drop = 1000f;
        }
    }

    private void AddStats(float fps, float drop)
    {
        currentModuleAccum += fps;
        currentModuleAccumCount++;

        if (drop < moduleLowestDrop)
        {
            moduleLowestDrop = drop;
        }

        overallAccum += fps;
        overallCount++;

        if (drop < overallLowestDrop)
        {
            overallLowestDrop = drop;
        }

        // Enemies averages take only intervals that end while the camera controller has
        // playerShootingEnabled set.
        if (cameraController != null && cameraController.playerShootingEnabled)
        {
            currentModuleEnemiesAccum += fps;
            currentModuleEnemiesCount++;
            overallEnemiesAccum += fps;
            overallEnemiesCount++;
        }
    }

    public void ResetModuleStats()
    {
        currentModuleAccum = 0;
        currentModuleAccumCount = 0;
        currentModuleEnemiesAccum = 0;
        currentModuleEnemiesCount = 0;
        moduleLowestDrop = 60f;
    }

    public static void ResetOverallStats()
    {
        overallAccum = 0;
        overallCount = 0;
        overallEnemiesAccum = 0;
        overallEnemiesCount = 0;
        overallLowestDrop = 60f;
        DDebug.LogWarning("REsetting overall stats");
    }

    public float ModuleFPS
    {
        get
        {
            // Each average is the mean of per-interval values, so intervals of 58 and 62 give 60;
            // with no samples it returns 0 rather than dividing by zero.
            if (currentModuleAccumCount > 0)
            {
                return currentModuleAccum / currentModuleAccumCount;
            }
            else { return 0f; }
        }
    }

    public float ModuleEnemiesFPS
    {
        get
        {
            if (currentModuleEnemiesCount > 0)
            {
                return currentModuleEnemiesAccum / currentModuleEnemiesCount;
            }
            else { return 0f; }
        }
    }

    public float ModuleDropFPS
    {
        get
        {
            return moduleLowestDrop;
        }
    }

    public static float OverallFPS
    {
        get
        {
            if (overallCount > 0)
            {
                return overallAccum / overallCount;
            }
            else { return 0f; }
        }
    }

    public float OverallEnemiesFPS
    {
        get
        {
            if (overallEnemiesCount > 0)
            {
                return overallEnemiesAccum / overallEnemiesCount;
            }
            else { return 0f; }
        }
    }

    public float OverallDropFPS
    {
        get
        {
            return overallLowestDrop;
        }
    }
}
