using UnityEngine;

public class UIRestPointPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Reselects a default on both open and close, so focus goes to whichever window is now on top.
    /// </summary>
    void OnEnable()
    {
        UIKeyboardCtrlManager.selectDefaultButton();
    }

    void OnDisable()
    {
        UIKeyboardCtrlManager.selectDefaultButton();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
