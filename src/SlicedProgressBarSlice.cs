/*
 * Switches a slice between two child objects, found by name on wake, and can fade between them
 * when asked to animate.
 */
using UnityEngine;

public class SlicedProgressBarSlice : MonoBehaviour {
	public string Enabled = "enabled";
	public string Disabled = "disabled";
	
	private GameObject enabledObject;
	private GameObject disabledObject;

	void Awake() {
		enabledObject = gameObject.FindGameObjectWithNameInChilds(Enabled);
		disabledObject = gameObject.FindGameObjectWithNameInChilds(Disabled);
	}

	public void SetEnabled(bool val, bool anim = false) {
		// Animation plays only when switching on. The enabled child fades in from zero over 0.2
		// seconds while the disabled child fades out and is then deactivated.
		if (val && anim) {
			if (enabledObject != null) {
				enabledObject.SetActive(val);
				enabledObject.GetComponent<UIWidget>().alpha = 0.0f;
				(new UnityHelpers.FadeUIWidgetTo(1.0f, 0.2f)).Start(enabledObject);
			}

			if (disabledObject != null) {
				disabledObject.GetComponent<UIWidget>().alpha = 1.0f;

				(new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[]{
					new UnityHelpers.FadeUIWidgetTo(0.0f, 0.2f),
					new UnityHelpers.Call(() => {
					disabledObject.SetActive(!val);
					// Alpha is set back to 1 after hiding, so the disabled child is fully visible
					// the next time it is shown.
					disabledObject.GetComponent<UIWidget>().alpha = 1.0f;
				})
				})).Start(disabledObject);
			}
		} else {
			if (enabledObject != null) {
				enabledObject.SetActive(val);
			}
			if (disabledObject != null) {
				disabledObject.SetActive(!val);
			}
		}
	}

}
