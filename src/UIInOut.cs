/*
 * Slides the object in from an offset position to its resting local position, or out to the offset
 * and then deactivates it. Both moves use UnityHelpers action sequences with exponential ease-out.
 * Start records the resting position, taken from GameHudButtomPanel when one is present, and
 * computes the out position. currentAction tracks the running sequence, so OnDisable can abort it
 * and snap back to rest.
 */
using System;
using UnityEngine;
using UnityHelpers;

public class UIInOut : MonoBehaviour
{
	public float duration = 0.3f;

	public float inDelay = 0.1f;

	public Transform outerPosition;

	public bool easeInOnEnable;

	public bool delayOnlyFirstTime;

	private Vector3 originalLocalPosition = Vector3.zero;

	private Vector3 outerLocalPosition = Vector3.zero;

	private bool started;

	/// <summary>
	/// Incremented by each In and decremented when OnDisable aborts an action. With
	/// delayOnlyFirstTime, a positive count removes the delay from later In calls.
	/// </summary>
	private int inCount;

	private UnityHelpers.Action currentAction;

	public UIInOut()
	{
	}

	private void Awake()
	{
	}

	private void OnEnable()
	{
		// Before Start has run, Start triggers the first In instead, because the positions are not
		// yet known.
		if (this.started && this.easeInOnEnable)
		{
			this.In();
		}
	}

	private void Start()
	{
		this.originalLocalPosition = base.transform.localPosition;
		GameHudButtomPanel component = base.GetComponent<GameHudButtomPanel>();
		if (component != null)
		{
			Vector3 originalLocalPosition = component.OriginalLocalPosition;
			this.originalLocalPosition = originalLocalPosition;
		}
		// The out position is an offset from rest. For example, rest (0,-300) plus outerPosition
		// local (0,-200) gives (0,-500).
		this.outerLocalPosition = this.originalLocalPosition + this.outerPosition.transform.localPosition;
		this.started = true;
		if (this.easeInOnEnable)
		{
			this.In();
		}
	}

	private void OnDisable()
	{
		if (this.currentAction != null)
		{
			this.currentAction.Abort();
			base.transform.localPosition = this.originalLocalPosition;
			this.currentAction = null;
			this.inCount--;
		}
	}

	public void In()
	{
		if (this.outerPosition != null)
		{
			base.gameObject.SetActive(true);
			base.transform.localPosition = this.outerLocalPosition;
			if (this.delayOnlyFirstTime && this.inCount > 0)
			{
				// These assignments overwrite the fields, so every later In uses no delay and 0.3
				// seconds.
				this.inDelay = 0f;
				this.duration = 0.3f;
			}
			MoveLocalTo moveLocalTo = new MoveLocalTo(this.originalLocalPosition, this.duration, true);
			ActionInterval one = new EaseExponentialOut(moveLocalTo);
			// The final step clears currentAction and snaps exactly to rest, so OnDisable no
			// longer resets anything.
			Call two = new Call(delegate
			{
				this.currentAction = null;
				base.transform.localPosition = this.originalLocalPosition;
			});
			this.inCount++;
			DelayTime delay = new DelayTime(this.inDelay);
			Sequence sequence = new Sequence(new FiniteTimeAction[]
			{
				delay,
				one,
				two
			});
			this.currentAction = sequence;
			this.currentAction.Start(base.gameObject);
		}
	}

	public void Out()
	{
		if (this.outerPosition != null)
		{
			// Out always starts from the resting position. Its last step deactivates the object
			// after clearing currentAction.
			base.transform.localPosition = this.originalLocalPosition;
			MoveLocalTo moveLocalTo = new MoveLocalTo(this.outerLocalPosition, this.duration, true);
			ActionInterval one = new EaseExponentialOut(moveLocalTo);
			Call two = new Call(delegate
			{
				this.currentAction = null;
				base.gameObject.SetActive(false);
			});
			Sequence sequence = new Sequence(new FiniteTimeAction[]
			{
				one,
				two
			});
			this.currentAction = sequence;
			this.currentAction.Start(base.gameObject);
		}
	}
}
