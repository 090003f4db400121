/*
 * Fades a UIWidget in, holds it, then fades it out through a four-state cycle (Inactive, FadeIn,
 * Active, FadeOut). Show and Hide only set the state and the remaining fade time. Update counts
 * those times down by Time.deltaTime and writes the alpha each frame. With ManageActiveFlag set,
 * the GameObject is activated on Show and deactivated when a fade-out completes, which also stops
 * Update until the next Show.
 */
using UnityEngine;

/// <summary>
/// This script is intended for making UI elements appear/disappear smoothly
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UISmoothShowAndHide : MonoBehaviour
{
	private enum State {
		Inactive,
		FadeIn,
		Active,
		FadeOut,
	}

	public float FadeInDuration = 0.1f; // When showing from inisible state - need to fade in during that time
	public float ShowDuration = 0.8f; // How much time to stay until auto-hide
	public float FadeOutDuration = 0.1f; // When hiding from visibke state - need to fade out during that time

	public bool Blinking = false;
	public float BlinkPeriodDuration = 0.2f;

	private UIWidget panel;
	private State state = State.Inactive;
	/// <summary>
	/// Seconds left in the current fade; Update divides it by the full fade duration to get the
	/// alpha.
	/// </summary>
	private float timeToFade;
	private float timeToHide;
	private float timeToBlink;
	private float blinkQuarterPeriodDuration;
	/// <summary>
	/// True while the blink ramp runs from 1 down to 0, false while it runs back up.
	/// </summary>
	private bool blinkFadeOutPhase;

	public bool ManageActiveFlag = true;
	public bool AutoHideAfterShowDuration = true;

	public bool IsVisible
	{
		get { return state == State.Active || state == State.FadeIn; }
	}

	public bool showOnEnable;
	private void OnEnable() {
		if (showOnEnable) Show();
	}

	public void Show() {
		if (state == State.Inactive) {
			if (ManageActiveFlag)
				gameObject.SetActive(true);
			state = State.FadeIn;
			timeToFade = FadeInDuration;
			if (panel != null)
				panel.alpha = 0;
		} else if (state == State.FadeOut) {
			state = State.FadeIn;
			// Reversing a fade-out starts the fade-in from the current alpha, so there is no jump.
			// With alpha 0.4 and FadeInDuration 0.1, timeToFade becomes 0.06, and Update's 1 -
			// 0.06/0.1 gives 0.4 again.
			timeToFade = FadeInDuration * (1f - Mathf.Clamp01(panel.alpha));
		}
		// Calling Show while already visible restarts the auto-hide countdown.
		timeToHide = ShowDuration;
	}

	public void Hide() {
		if (state == State.Active || state == State.FadeIn) {
			state = State.FadeOut;
			// Scaled the same way as in Show: alpha 0.4 with FadeOutDuration 0.1 leaves 0.04 s,
			// and 0.04/0.1 resumes at 0.4.
			timeToFade = FadeOutDuration * Mathf.Clamp01(panel.alpha);
		}
		timeToHide = 0f;
	}

	private void Awake() {
		panel = GetComponent<UIWidget>();
		// Computed once here, so a later change to BlinkPeriodDuration has no effect. Each blink
		// ramp lasts a quarter period, which is 0.05 s for the default 0.2.
		blinkQuarterPeriodDuration = BlinkPeriodDuration * 0.25f;
	}

	private void Update() {
		if (state == State.Active) {
			if (AutoHideAfterShowDuration) {
				timeToHide -= Time.deltaTime;
				if (timeToHide <= 0f)
					Hide();
			}

			if (Blinking) {
				timeToBlink = Mathf.Max(0, timeToBlink - Time.deltaTime);
				// Alternates linear ramps down to 0 and back up to 1, beginning with the downward
				// ramp that EnableSelf selects.
				panel.alpha = blinkFadeOutPhase ? (timeToBlink / blinkQuarterPeriodDuration) : (1f - (timeToBlink / blinkQuarterPeriodDuration));
				if (timeToBlink <= 0f) {
					blinkFadeOutPhase = !blinkFadeOutPhase;
					timeToBlink = blinkQuarterPeriodDuration;
				}
			}

		} else if (state == State.FadeIn) {
			timeToFade -= Time.deltaTime;
			if (timeToFade <= 0f)
				EnableSelf();
			else panel.alpha = 1f - (timeToFade / FadeInDuration);
		} else if (state == State.FadeOut) {
			timeToFade -= Time.deltaTime;
			if (timeToFade <= 0f)
				DisableSelf();
			else panel.alpha = (timeToFade / FadeOutDuration);
		}
	}

	private void EnableSelf() {
		state = State.Active;
		panel.alpha = 1f;
		blinkFadeOutPhase = true;
		timeToBlink = blinkQuarterPeriodDuration;
	}

	private void DisableSelf() {
		state = State.Inactive;
		panel.alpha = 0f;
		if (ManageActiveFlag)
			gameObject.SetActive(false);
	}

}
