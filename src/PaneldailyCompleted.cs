using UnityEngine;

/// <summary>
/// Daily-completion panel; it only resets default keyboard focus when shown or hidden.
/// </summary>
public class PaneldailyCompleted : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void OnEnable(){
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	private void OnDisable(){
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

}
