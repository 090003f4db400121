/*
 * Click handler that resets the gyro and recentres the player's camera controller.
 */
using UnityEngine;

public class ButtonCenterCamera : MonoBehaviour
{
    private void OnClick()
    {  
        PlayerManager.instance.CameraControllerOwner.GetComponent<CameraController>().ResetGyroAndCenter();
    }
}
