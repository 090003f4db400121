/*
 * Copies the quality manager's current camera far distance onto this camera's far clip plane at
 * Start and on each Refresh call.
 */
using UnityEngine;
using UnityHelpers;

[RequireComponent(typeof(Camera))]
public class CameraQualitySetter : MonoBehaviour
{

    void Start()
    {
        UpdateFar();
    }

    public void Refresh()
    {
        UpdateFar();
    }

    void UpdateFar()
    {
        GetComponent<Camera>().farClipPlane = (float)MonoSingleton<QualityManager>.instance.currentCameraFar;
    }
}
