/*
 * Reports failed checks through TestFlightUnity.PassCheckpointWithLogError: Null when its object
 * is null, True when its value is false. The Conditional attributes drop calls unless DEBUG or
 * UNITY_EDITOR is defined.
 */
using System.Diagnostics;

public class Assert
{
    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void Null(object obj, string message = "")
    {
        if (obj == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Object is null or was destroyed. " + message);
        }
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public static void True(bool value, string message = "")
    {
        if (value == false)
        {
            TestFlightUnity.PassCheckpointWithLogError("Value is false. " + message);
        }
    }
}
