/*
 * Click component for a tracked button that holds tracking labels and a click count.
 */
using UnityEngine;

public class GAButton : MonoBehaviour
{
	public string category = "UI_ACTION";

	public string action = "button_click";

	public string buttonName = "buttonName";

	public bool colliderIsNotAnTrackableButton;

	public bool logJustOnce;

	private int logCount;

	public long optionalValue;

	private void OnClick()
	{
		// With logJustOnce set, logCount stops at 1. A collider flagged as not a trackable button
		// is never counted.
		if (!colliderIsNotAnTrackableButton && (!logJustOnce || logCount == 0))
		{
			logCount++;
		}
	}
}
