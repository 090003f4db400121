// Stands in for NGUI's ActiveAnimation: plays an Animation clip in a direction and reports when it ends.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public static ActiveAnimation current;

	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	Animation mAnim;
	Direction mLastDirection = Direction.Toggle;
	Direction mDisableDirection = Direction.Toggle;
	bool mNotify;

	void Play(string clipName, Direction playDirection)
	{
		if (playDirection == Direction.Toggle)
			playDirection = mLastDirection != Direction.Forward ? Direction.Forward : Direction.Reverse;
		bool played = string.IsNullOrEmpty(clipName) ? mAnim.Play() : mAnim.Play(clipName);
		if (played)
		{
			foreach (AnimationState state in mAnim)
			{
				if (!string.IsNullOrEmpty(clipName) && state.name != clipName) continue;
				float speed = Mathf.Abs(state.speed);
				state.speed = speed * (int)playDirection;
				// Every call restarts the clip at its start, or at its end when reversed; NGUI's
				// ActiveAnimation moves the time only when the state sits at the opposite end, so
				// a reversal mid-play carries on from the current frame.
				state.time = playDirection == Direction.Reverse ? state.length : 0f;
			}
		}
		mLastDirection = playDirection;
		mNotify = true;
		enabled = true;
	}

	void Update()
	{
		if (mAnim == null || !mNotify || mAnim.isPlaying) return;
		mNotify = false;
		enabled = false;

		ActiveAnimation before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		current = before;

		if (mDisableDirection != Direction.Toggle && mLastDirection == mDisableDirection)
			gameObject.SetActive(false);
	}

	/// Plays the clip on the animation's object, activating it first when allowed; null when it stays inactive.
	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (anim == null) return null;
		if (!anim.gameObject.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
			anim.gameObject.SetActive(true);
		}
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mDisableDirection = (Direction)(int)disableCondition;
		aa.onFinished.Clear();
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		aa.Play(clipName, playDirection);
		return aa;
	}
}
