/*
 * Each frame, if this object is in the top window, pressing Escape or releasing joystick button 1
 * calls the menu logic's ExitGame with the exit panel.
 */
using UnityEngine;

public class ExitOnBack : MonoBehaviour {
    public MainMenuLogic menuLogic;
    public GameObject exitPanel;
    
    void Update() {
        if(UIKeyboardCtrlManager.isGameObjectInTopWindow(this.gameObject)){
            if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton1)){
                if(menuLogic != null && exitPanel != null)
                    menuLogic.ExitGame(exitPanel);
            }
        }
    }
}
