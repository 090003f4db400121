/*
 * Reads the player's saved sensitivity choice in Start and turns it into a multiplier on the
 * CameraController of the same GameObject. If no choice is saved yet, the default id is stored
 * first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LoadSensitivity : MonoBehaviour
{
    public string PersistantStoreKeyName = string.Empty;
    public int DefaultSelectedID = 0;
    public float sensitivityNormal = 1.0f;
    public float sensitivityHigh = 1.5f;
    public float sensitivityUltra = 2f;

    void Start()
    {
        int sensitivitySelectedID;
        if (ObscuredPrefs.HasKey(PersistantStoreKeyName))
        {
            sensitivitySelectedID = ObscuredPrefs.GetInt(PersistantStoreKeyName);
        }
        else 
        {
            sensitivitySelectedID = DefaultSelectedID;
            // Saving the default right away means later reads find the same id.
            ObscuredPrefs.SetInt(PersistantStoreKeyName, DefaultSelectedID);
            ObscuredPrefs.Save();
        }

        float tempSensitivity = 1.0f;
		// An id of 1 maps to High and 2 maps to Ultra; 0 and any other stored id fall back to
		// Normal.
		switch (sensitivitySelectedID)
		{
            case 1:
                tempSensitivity = sensitivityHigh;
                break;
            case 2:
                tempSensitivity = sensitivityUltra;
                break;
            default:
                tempSensitivity = sensitivityNormal;
                break;
		}

        // A CameraController is expected on this GameObject when Start runs.
        CameraController cameraController = this.gameObject.GetComponent<CameraController>();
        cameraController.sensitivity = tempSensitivity;
    }
}
