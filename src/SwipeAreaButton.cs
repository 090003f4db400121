/*
 * Turns presses and drags on a touch area into camera look input and a tap-to-reload action. Drag
 * deltas go to the CameraController on CameraControllerOwner, and a short press without real
 * movement reloads that owner's PlayerWeapon. OnPress resets the per-press state, while OnDrag
 * feeds the camera and decides whether the press has become a drag.
 */
using UnityEngine;
using UnityHelpers;

public class SwipeAreaButton : MonoBehaviour
{
    #region Variables

    private CameraController cameraController;
    public GameObject CameraControllerOwner;
    /// <summary>
    /// Set once the accumulated movement passes 30 units; it stops the release from counting as a
    /// tap.
    /// </summary>
    private bool dragHappened;
    private float dragStartTime;
    public UILabel swipeLabel;
    private PlayerWeapon weaponController;

    /// <summary>
    /// Set on every press and release, so the first drag callback afterwards is dropped.
    /// </summary>
    private bool firstDrag;

    #endregion

    #region Start/Event

    // Use this for initialization
    private void Start()
    {
        if (CameraControllerOwner == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Player weapon owner was not set.");
            return;
        }

        cameraController = CameraControllerOwner.GetComponent<CameraController>();
        weaponController = CameraControllerOwner.GetComponent<PlayerWeapon>();        
    }

    private Vector2 accumulatedDelta = Vector2.zero;

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            dragHappened = false;
            accumulatedDelta = Vector2.zero;
            dragStartTime = Time.time;           
        }
        else
        {            
            DDebug.Log(Time.time - dragStartTime);

            if (dragHappened == false)
            {
                // A tap is a release within 0.3 seconds of the press with no drag detected.
                if (Time.time - dragStartTime < 0.3f)
                {
                    weaponController.Reload();                    
                }            
            }
        }

        // Set on release as well, so the next gesture also begins by discarding its first delta.
        firstDrag = true;
    }

    private void OnDrag(Vector2 delta)
    {
        if (firstDrag)
        {
            // The dropped delta reaches neither the camera nor the accumulator.
            firstDrag = false;
            return;
        }

        accumulatedDelta += delta;
        if (delta != Vector2.zero)
        {
            cameraController.AddDrag(delta);
            if (swipeLabel != null)
            {
                swipeLabel.text = "D = " + delta + " AC = " + accumulatedDelta + " DRAG ";
            }
        }
        else
        {
            if (swipeLabel != null)
            {
                swipeLabel.text = "D = " + delta + " AC = " + accumulatedDelta;
            }
        }

        if (dragHappened)
        {
            return;
        }

        // The squared length is compared with 30 squared, e.g. an accumulated (20, 25) gives 1025,
        // which is over 900 and marks a drag.
        if (accumulatedDelta.sqrMagnitude > 30.0f * 30.0f)
        {
            dragHappened = true;
        }
    }

    #endregion
}
