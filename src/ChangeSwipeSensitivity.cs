/*
 * Shows the stored swipe sensitivity as a percentage and raises it by a fixed step on each click,
 * saving the result to UserPreferences.
 */
using UnityEngine;

public class ChangeSwipeSensitivity : MonoBehaviour {

	public UIText textToChange;

	private static float maxClamp = 0.35f;

	private static float minClamp = 0.1f;

	private static float currentValue = 0.4f;

	public float changeValue = 0.1f;

	// Use this for initialization
	void Start () {
		currentValue = UserPreferences.SwipeSensitivity;
		textToChange.text = (Mathf.RoundToInt((currentValue - minClamp) / (maxClamp - minClamp) * 100)).ToString () + "%";
	}
	
	void OnClick () {
		// The value never goes above 0.35 (shown as 100%); with a step of 0.1, a value of 0.1
		// becomes 0.2, which displays as 40%.
		currentValue = Mathf.Clamp (currentValue + changeValue, minClamp, maxClamp);
		UserPreferences.SwipeSensitivity = currentValue;
		textToChange.text = (Mathf.RoundToInt((currentValue - minClamp) / (maxClamp - minClamp) * 100)).ToString () + "%";
	}
}
