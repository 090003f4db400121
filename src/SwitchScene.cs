/*
 * Draws an immediate-mode button that loads the named scene, then forces a garbage collection.
 */
using UnityEngine;

public class SwitchScene : MonoBehaviour {
	public string scene = string.Empty;

	void OnGUI () {
		if(GUI.Button(new Rect(60, 60, 100, 100), "Switch to " + scene)) {
			Application.LoadLevel(scene);
			System.GC.Collect();
		}
	}
}
