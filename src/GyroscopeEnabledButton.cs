/*
 * On click, hides the scene object named GyroscopeEnabled and forces the main camera controller
 * into compass mode.
 */
using UnityEngine;

public class GyroscopeEnabledButton : MonoBehaviour
{
    private void OnClick()
    {
        GameObject panel = GameObject.Find("GyroscopeEnabled");
        panel.SetActive(false);
        CameraController cameraController = GameObject.Find("Camera - Main").GetComponent<CameraController>();
        cameraController.ForceCompass();
    }
}
