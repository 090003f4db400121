/*
 * Shows this object only when the ID stored under its key matches its own, writing the default on
 * first use. It also records its ID whenever it is enabled, except under the controlsType key.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PersistentActive : MonoBehaviour
{
  public int ID;

  public int DefaultSelectedID;

  public string PersistantStoreKeyName = string.Empty;

  private void Awake()
  {
    int selectedID;
    if (ObscuredPrefs.HasKey(PersistantStoreKeyName))
    {
      selectedID = ObscuredPrefs.GetInt(PersistantStoreKeyName);
    }
    else
    {
      selectedID = DefaultSelectedID;
      ObscuredPrefs.SetInt(PersistantStoreKeyName, DefaultSelectedID);
      ObscuredPrefs.Save();
    }

    // With 2 stored and an ID of 1, the object deactivates itself here.
    gameObject.SetActive(selectedID == ID);
  }

  private void OnEnable()
  {
    if (PersistantStoreKeyName != "controlsType")
    {
      ObscuredPrefs.SetInt(PersistantStoreKeyName, ID);
      ObscuredPrefs.Save();
    }
  }
}
