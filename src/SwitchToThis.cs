using UnityEngine;

public class SwitchToThis : MonoBehaviour {

	void OnClick () {
		// The parent must carry a SkinSlot.
		SkinSlot ss = transform.parent.gameObject.GetComponent<SkinSlot>();
		if (ss.currentOffset == 1) { // ss isn't transformed to open in the shop view.
			ss.skinPanelReference.SwipeDownDetected();
		}
		// An offset of n issues n-1 silent swipes and one detected swipe; for 3, that is two
		// silent and one detected. An offset of 0 does nothing.
		if (ss.currentOffset > 1) { // The panel is transformed and need to be brought back to upscreen position
			for(int i = 0; i < ss.currentOffset - 1 ; i++) {
				ss.skinPanelReference.SwipeDownSilent();
			}
			ss.skinPanelReference.SwipeDownDetected();
		}
		UIKeyboardCtrlManager.selectDefaultButton(0.3f);
	}
}
