/*
 * Shows the assigned control-selection panel through a zero-delay Delayed.Call, if one is
 * assigned.
 */
using UnityHelpers;
using UnityEngine;

public class SelectControlLogic : MonoBehaviour {
	public GameObject panelSelectControl;

	public void Start() {		
		Delayed.Call(0.0f, () => { 
			if (panelSelectControl) {
				panelSelectControl.SetActive(true); 
			} 
		});
	}
}
