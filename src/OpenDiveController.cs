/*
 * Gives a device orientation quaternion read from the native "nativesensors" library. The sensors
 * are set up once, on devices that report a gyroscope. Start also stops the screen from sleeping.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class OpenDiveController : MonoBehaviour
{
    private Quaternion _rot = Quaternion.identity;

    [DllImport("nativesensors", EntryPoint = "initialize_sensors")]
    private static extern void initialize_sensors();

    [DllImport("nativesensors", EntryPoint = "get_q0")]
    private static extern float get_q0();

    [DllImport("nativesensors", EntryPoint = "get_q1")]
    private static extern float get_q1();

    [DllImport("nativesensors", EntryPoint = "get_q2")]
    private static extern float get_q2();

    [DllImport("nativesensors", EntryPoint = "get_q3")]
    private static extern float get_q3();

    /// <summary>
    /// Static, so one setup serves every instance.
    /// </summary>
    private static bool initDone = false;
    public static void InitSensors()
    {
        if (SystemInfo.supportsGyroscope)
        {
            initialize_sensors();
        }
        // This is set even without a gyroscope, so setup is not attempted again.
        initDone = true;
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitSensors();
    }

    public Quaternion GetRotation()
    {
        // Without a gyroscope the native getters are never called.
        if (!SystemInfo.supportsGyroscope)
        {
            return Quaternion.identity;
        }
        else if (!initDone)
        {
            InitSensors();
        }
        // Maps the native components into Unity's order: q0 becomes w, and q2, q3 and q1 fill x, y
        // and z, with x and z negated.
        _rot.x = -get_q2();
        _rot.y =  get_q3();
        _rot.z = -get_q1();
        _rot.w =  get_q0();
        return _rot;
    }
}
