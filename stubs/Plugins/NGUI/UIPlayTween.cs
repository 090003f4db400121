// Stands in for NGUI's UIPlayTween: on its trigger, plays the tweens of one group on a target object.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	int mActive;

	/// <summary>
	/// Only click, double-click, hover and press are handled here; NGUI's UIPlayTween also plays on
	/// selection and on toggle changes.
	/// </summary>
	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(true); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Play(true); }

	void OnHover(bool isOver)
	{
		if (enabled && (trigger == Trigger.OnHover || (trigger == Trigger.OnHoverTrue && isOver) || (trigger == Trigger.OnHoverFalse && !isOver)))
			Play(isOver);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && (trigger == Trigger.OnPress || (trigger == Trigger.OnPressTrue && isPressed) || (trigger == Trigger.OnPressFalse && !isPressed)))
			Play(isPressed);
	}

	/// Plays the target's tweens of this group, forward or back (playDirection Reverse swaps them, Toggle toggles).
	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (!tw.gameObject.activeInHierarchy) tw.gameObject.SetActive(true);
			++mActive;
			if (playDirection == Direction.Toggle) tw.Play(tw.direction != Direction.Forward);
			else
			{
				// The reset here comes before Play, so it starts from the tween's previous
				// direction. NGUI's UIPlayTween plays first and then resets, so it starts from the
				// new direction's end.
				if (resetOnPlay) tw.ResetToBeginning();
				tw.Play(playDirection == Direction.Forward ? forward : !forward);
			}
			EventDelegate.Add(tw.onFinished, OnFinished);
		}
	}

	/// Runs the finish callbacks once the last started tween ends.
	void OnFinished()
	{
		UITweener tw = UITweener.current;
		if (tw != null) EventDelegate.Remove(tw.onFinished, OnFinished);
		if (--mActive != 0) return;

		UIPlayTween before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		current = before;

		if (tw != null && disableWhenFinished != DisableCondition.DoNotDisable && (int)tw.direction == (int)disableWhenFinished)
			tw.gameObject.SetActive(false);
	}
}
