/*
 * On click, activates the skin panel's object before calling Show on it.
 */
using UnityEngine;

public class ButtonOpenSkinPanel : MonoBehaviour {
	
	public SkinPanel skinPanel;

    void OnClick() {
		skinPanel.gameObject.SetActive(true);
		skinPanel.Show();
    }
}
