/*
 * Lets the player pick a control scheme (joystick, remote or gun) and then leaves for the next
 * scene. Awake wires each button to a handler by its GameObject name. Each handler passes its
 * ControlType to onSelected, which stores it on Global.Instance. On the first run, tracked by a
 * saved flag, it loads firstEnterSceneName; after that it loads loadSceneName.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PanelSelectControlLogic : MonoBehaviour
{
	public List<GameObject> btnControls = new List<GameObject>();
	[SerializeField]
	private int _selectID = 0;
	public string firstEnterSceneName = string.Empty;
	public string loadSceneName = string.Empty;

	void Awake(){
		foreach(var btn in btnControls){
			if(btn){
				var delegateBtn = btn.SafeComponent<UIButtonDelegate>();
				if(delegateBtn){
					// Buttons are matched by name only; a button with any other name gets no
					// handler.
					if(delegateBtn.name == "btn_joystick"){
						delegateBtn.onClickHandler = onClickJoystick;
					}
					else if(delegateBtn.name == "btn_remote"){
						delegateBtn.onClickHandler = onClickRemote;
					}
					else if(delegateBtn.name == "btn_gun"){
						delegateBtn.onClickHandler = onClickGun;
					}
				}
			}
		}
	}
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}

	private void OnEnable(){
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}
	private void OnDisable(){
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

	private void onSelected(GameConsts.ControlType controlType){
        if (Global.Instance != null)
        Global.Instance.controlType = controlType;
        // A missing key reads as 0, so the first-run branch is taken until the delayed call stores
        // 1.
        bool firstTime = ObscuredPrefs.GetInt("LOADER_LOGIC_FIRST_TIME", 0) == 0;
		if(firstTime && firstEnterSceneName != null)
		{
			// The flag is only saved inside the delayed call, just before the scene load.
			UnityHelpers.Delayed.Call(0, () => {
                ObscuredPrefs.SetInt("LOADER_LOGIC_FIRST_TIME", 1);
                ObscuredPrefs.Save();
				// An empty firstEnterSceneName falls back to loadSceneName.
				Application.LoadLevel(string.IsNullOrEmpty(firstEnterSceneName) ? loadSceneName : firstEnterSceneName);
                System.GC.Collect();
			});
		}
		else if(loadSceneName != null){
            Application.LoadLevel(loadSceneName);
            System.GC.Collect();
		}
		else if(!string.IsNullOrEmpty(loadSceneName)){
            Application.LoadLevel(loadSceneName);
            System.GC.Collect();
        }
	}

	void onClickRemote() {
		onSelected(GameConsts.ControlType.CTRL_TYPE_REMOTE);
	}

	void onClickGun() {
		onSelected(GameConsts.ControlType.CTRL_TYPE_GUN);
	}

	void onClickJoystick() {
		onSelected(GameConsts.ControlType.CTRL_TYPE_JOYSTICK);
	}
}
