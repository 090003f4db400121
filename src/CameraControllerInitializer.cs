/*
 * Adds an AndroidCameraController to this GameObject during Awake, copies every inspector value
 * set here into it, and then removes itself. Its only job is to configure that controller before
 * any Start runs. The added controller stays on the GameObject and is what the other scripts then
 * read and write.
 */
using UnityEngine;

public class CameraControllerInitializer : MonoBehaviour
{
    public bool playerRotationEnabled = true;
    public bool currentlyNavigating = false;
    public bool stopAfterNavigation = false;
    public bool playerDead = false;

    public float baseRotationY = 200f;
    public float rotationYRange = 70f;
    public float baseRotationX = 0f;
    public float baseRotationZ = 0f;
    /// <summary>
    /// Starts at defaultDuration, which is 2.5, unless it is changed in the inspector.
    /// </summary>
    public float currentDuration = defaultDuration;

    public const float defaultDuration = 2.5f;

    public GameObject playerWeapon;
    public PlayerWeapon playerWeaponComponent;
    public UISmoothShowAndHide waitNotification;

    public UILabel gyroLabel;

    public GameObject PlayerBody;

    public float sensitivity = 1f;

    void Awake()
    {
        // The controller is always the Android variant, held through its CameraController base
        // type.
        CameraController controller = gameObject.AddComponent<AndroidCameraController>();
        controller.playerRotationEnabled = playerRotationEnabled;
        controller.currentlyNavigating = currentlyNavigating;
        controller.stopAfterNavigation = stopAfterNavigation;
        controller.playerDead = playerDead;
        controller.baseRotationY = baseRotationY;
        controller.rotationYRange = rotationYRange;
        controller.baseRotationX = baseRotationX;
        controller.baseRotationZ = baseRotationZ;
        controller.playerWeapon = playerWeapon;
        controller.playerWeaponComponent = playerWeaponComponent;
        controller.waitNotification = waitNotification;
        controller.currentDuration = currentDuration;
        controller.gyroLabel = gyroLabel;
        
        controller.sensitivity = sensitivity;
        controller.PlayerBody = PlayerBody;

        // This removes only this component; the GameObject and the controller added above remain.
        Destroy(this);
    }
}
