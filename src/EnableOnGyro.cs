/*
 * Shows or hides every direct child according to whether gyro controls are selected. The setting
 * is polled each frame, and children are updated only when it changes.
 */
using UnityEngine;

public class EnableOnGyro : MonoBehaviour {
    private bool lastIsGyro;
    public bool enabledOnGyro = true;
    
    void Start () {
        lastIsGyro = UserPreferences.currentControlsType == ControlsType.GYRO;
        this.UpdateObject();
    }
    
    void UpdateObject(){
        if(lastIsGyro) {
            foreach(Transform child in transform) {
                child.gameObject.SetActive(enabledOnGyro);
            }
        } else {
            foreach(Transform child in transform) {
                child.gameObject.SetActive(!enabledOnGyro);
            }
        }
    }

    void Update () {
        // Flipping the cached flag is enough because a mismatch between two booleans means the
        // setting changed.
        if(lastIsGyro != (UserPreferences.currentControlsType == ControlsType.GYRO)) {
            lastIsGyro = !lastIsGyro;
            this.UpdateObject();
        }
    }
}
