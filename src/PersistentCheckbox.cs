/*
 * Turns a UIToggle on when the ID stored under its key equals its own, storing the default if the
 * key is missing. It saves its ID when the toggle activates, so among toggles sharing a key the
 * last one turned on is what persists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent (typeof(UIToggle))]
public class PersistentCheckbox : MonoBehaviour {
	
	public int ID;
	
	public int DefaultSelectedID;

  private UIToggle _checkbox;
	
  public string PersistantStoreKeyName = string.Empty;
	
  public void Awake() {
    _checkbox = GetComponent<UIToggle>();
    
    int selectedID;
    if(ObscuredPrefs.HasKey(PersistantStoreKeyName)) {
      selectedID = ObscuredPrefs.GetInt(PersistantStoreKeyName);
    } else {
      selectedID = DefaultSelectedID;
      ObscuredPrefs.SetInt(PersistantStoreKeyName, DefaultSelectedID);
      ObscuredPrefs.Save();
    }

    // Clearing startsActive lets the stored value, not the inspector setting, decide the initial
    // state.
    _checkbox.startsActive = false;
    _checkbox.value = selectedID == ID;
  }

  private void OnActivate(bool isActive) {
    if(isActive) {
      ObscuredPrefs.SetInt(PersistantStoreKeyName, ID);
      ObscuredPrefs.Save();
    }
  }
}
