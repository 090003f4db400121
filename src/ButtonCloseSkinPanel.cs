/*
 * On click, updates the gear category's current item, hides the skin panel, then calls
 * selectDefaultButton with 0.1.
 */
using UnityEngine;

public class ButtonCloseSkinPanel : MonoBehaviour {
	
	public GearCategory gearCategory;
	public SkinPanel skinPanel;
	
	void OnClick() {
		gearCategory.UpdateCurrentItem(false);
		skinPanel.Hide();
        UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }
}
