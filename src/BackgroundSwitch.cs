/*
 * Adds one Show to each listed Background while this object is enabled and removes it on disable,
 * so overlapping switches keep a shared background visible until all are disabled.
 */
using UnityEngine;
using UnityHelpers;

public class BackgroundSwitch : MonoBehaviour {

	public Background[] backgrounds;

	void OnEnable() {
		if(backgrounds != null) {
			foreach(Background background in backgrounds) {
				background.Show();
			}
		}
	}

	void OnDisable() {
		if(backgrounds != null) {
			foreach(Background background in backgrounds) {
				background.Hide();
			}
		}
	}
}
