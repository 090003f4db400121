// Stands in for NGUI's UIPlayAnimation: on its trigger, plays an Animation clip through ActiveAnimation.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool clearSelection = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mActivated;

	/// <summary>
	/// Only click, double-click, hover and press are handled here; NGUI's UIPlayAnimation also
	/// plays on selection and on toggle changes.
	/// </summary>
	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(true, false); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Play(true, false); }

	void OnHover(bool isOver)
	{
		if (enabled && (trigger == Trigger.OnHover || (trigger == Trigger.OnHoverTrue && isOver) || (trigger == Trigger.OnHoverFalse && !isOver)))
			Play(isOver, false);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && (trigger == Trigger.OnPress || (trigger == Trigger.OnPressTrue && isPressed) || (trigger == Trigger.OnPressFalse && !isPressed)))
			Play(isPressed, false);
	}

	/// Plays the clip forward or back; with onlyIfDifferent a repeat of the last direction does nothing.
	public virtual void Play(bool forward, bool onlyIfDifferent)
	{
		if (target == null) return;
		if (onlyIfDifferent)
		{
			if (mActivated == forward) return;
			mActivated = forward;
		}
		if (clearSelection && UICamera.selectedObject == gameObject) UICamera.selectedObject = null;

		Direction dir = forward ? playDirection : (Direction)(-(int)playDirection);
		ActiveAnimation anim = ActiveAnimation.Play(target, clipName, dir, ifDisabledOnPlay, disableWhenFinished);
		if (anim == null) return;
		if (resetOnPlay)
			foreach (AnimationState state in target) state.time = dir == Direction.Reverse ? state.length : 0f;
		foreach (EventDelegate del in onFinished) EventDelegate.Add(anim.onFinished, del);
	}
}
