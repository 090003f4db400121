/*
 * On enable, clears the menu logic's afterBack flag when it is set.
 */
using UnityEngine;

public class MainMenuScreen : MonoBehaviour {
	public MainMenuLogic menuLogic;

	void OnEnable() {
		bool busy = false;
		if (menuLogic) busy = menuLogic.afterBack;
		if (busy) menuLogic.afterBack = false;

        
        
    }
}
