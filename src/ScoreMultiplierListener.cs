/*
 * Each time it is enabled, shows the rounded score multiplier, so 2.6 appears as x3.
 */
using UnityEngine;

public class ScoreMultiplierListener : MonoBehaviour {

	public UIText label;

	void OnEnable() {
		if (label != null) {
			int mult = Mathf.RoundToInt(PersistentDataAccessors.ScoreMultiplier());
			label.text = "x" + mult;
		}
	}

}
