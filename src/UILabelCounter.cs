/*
 * Animates a number on a UILabel and/or UIText, counting from one value to another over a duration
 * and updating once per interval. It can optionally grow the object's scale step by step and ease
 * it back when the count ends. A count starts from CountFromTo, or from the four-float event named
 * countOnEvent, which is registered in Awake and unregistered in OnDestroy. Update advances the
 * count with accumulated frame time, and UpdateLabel chooses the value shown.
 */
using System;
using ExtensionMethods;
using UnityEngine;
using UnityHelpers;

public class UILabelCounter : MonoBehaviour
{
	public string countOnEvent = string.Empty;

	public GameObject conditionalObject;

	/// <summary>
	/// The scale factor the object grows toward during a count. A value of 1 disables all scaling.
	/// </summary>
	public float scaleDuringCountingBy = 1f;

	private Vector3 originalLocalScale = Vector3.one;

	private Vector3 scaleOffset = Vector3.zero;

	private float _interval = 0.02f;

	private float _duration = 1f;

	private float _timer;

	private UnityHelpers.Action currentAction;

	private UILabel _label;

	private UIText _text;

	private bool _counting;

	private float _startValue;

	private float _destValue;

	private int _numCounts;

	private bool started;

	private bool needToCount;

	private int prevValueToDisplay;

	/// <summary>
	/// The last real rounded value shown, used to detect when the count did not change between
	/// updates.
	/// </summary>
	private int prevValue;

	public UILabelCounter()
	{
	}

	private void Awake()
	{
		EvtBase<EvtDelegate<float, float, float, float>>.Register(this.countOnEvent, new EvtDelegate<float, float, float, float>(this.CountOnEvent));
	}

	public void Start()
	{
		this._label = base.GetComponent<UILabel>();
		this._text = base.GetComponent<UIText>();
		// A count requested before Start survives Start. Otherwise Start leaves counting off.
		this._counting = this.needToCount;
		this.needToCount = false;
		this.started = true;
		this._timer = 0f;
	}

	private void OnEnable()
	{
	}

	private void OnDestroy()
	{
		EvtBase<EvtDelegate<float, float, float, float>>.Unregister(this.countOnEvent, new EvtDelegate<float, float, float, float>(this.CountOnEvent));
	}

	private void CountOnEvent(float fromValue, float toValue, float duration, float interval)
	{
		// A zero duration writes the final value through UIText at once. This is skipped if there is
		// no UIText. Counting still starts afterwards.
		if (duration == 0f)
		{
			this._text = base.GetComponent<UIText>();
			if (this._text != null)
			{
				this._text.text = Mathf.RoundToInt(toValue).ToString();
			}
		}
		// Event-started counts are skipped while a set conditionalObject is inactive. Direct
		// CountFromTo calls bypass this check.
		if (this.conditionalObject == null || this.conditionalObject.activeSelf)
		{
			this.CountFromTo(fromValue, toValue, duration, interval);
		}
	}

	public void CountFromTo(float fromValue, float toValue, float duration, float interval)
	{
		this._label = base.GetComponent<UILabel>();
		this._text = base.GetComponent<UIText>();
		this._timer = 0f;
		this._numCounts = 0;
		this._duration = duration;
		this._interval = interval;
		this._startValue = fromValue;
		this._destValue = toValue;
		// When a count is restarted mid-run, the scale is restored first, so growth does not stack
		// onto the already enlarged scale.
		if (this._counting)
		{
			base.transform.localScale = this.originalLocalScale;
		}
		this._counting = true;
		if (!this.started)
		{
			this.needToCount = true;
		}
		if (this.currentAction != null)
		{
			// Aborting the running ease-back triggers its onAbort, which restores the old original
			// scale before the scale is read again.
			this.currentAction.Abort();
		}
		this.originalLocalScale = base.transform.localScale;
		// For example, duration 1 and interval 0.02 give 50 steps. With factor 1.5, each step adds
		// 1% of the original scale.
		int steps = Mathf.FloorToInt(this._duration / this._interval);
		float stepFraction = 1f / steps;
		this.scaleOffset = this.originalLocalScale * (this.scaleDuringCountingBy - 1f) * stepFraction;
	}

	public void Update()
	{
		if (this._label == null && this._text == null)
		{
			return;
		}
		if (this._counting)
		{
			this._timer += Time.deltaTime;
			if (this._timer < this._duration)
			{
				// The label changes only when a new interval boundary passes. Several boundaries
				// crossed in one frame count as a single update.
				int intervalsElapsed = Mathf.FloorToInt(this._timer / this._interval);
				if (intervalsElapsed > this._numCounts)
				{
					this._numCounts = intervalsElapsed;
					this.UpdateLabel(this._timer / this._duration);
					if (this.scaleDuringCountingBy != 1f)
					{
						this.transform.localScale += this.scaleOffset;
						NGUIHelpers.RefreshPanelForGameObject(base.gameObject);
					}
				}
			}
			else
			{
				// The count ends by showing the exact destination value.
				this.UpdateLabel(1f);
				this._counting = false;
				if (this.scaleDuringCountingBy != 1f)
				{
					// The scale eases back over 0.3 seconds. If a new count aborts the ease,
					// onAbort snaps the scale back at once.
					ScaleTo scaleTo = new ScaleTo(this.originalLocalScale, 0.3f, true);
					EaseExponentialOut easeBack = new EaseExponentialOut(scaleTo);
					Call onEaseBackDone = new Call(delegate
					{
						this.currentAction = null;
						NGUIHelpers.RefreshPanelForGameObject(base.gameObject);
					});
					this.currentAction = new Sequence(new FiniteTimeAction[]
					{
						easeBack,
						onEaseBackDone
					});
					this.currentAction.onAbort = delegate
					{
						base.transform.localScale = this.originalLocalScale;
					};
					this.currentAction.Start(base.gameObject);
				}
			}
		}
	}

	private void UpdateLabel(float timeRate)
	{
		if (this._label == null && this._text == null)
		{
			return;
		}
		int valueToDisplay;
		// The exact ends show the start or destination value and reset prevValue.
		if (timeRate == 1f)
		{
			int shownValue;
			this.prevValue = (shownValue = Mathf.RoundToInt(this._destValue));
			valueToDisplay = shownValue;
		}
		else if (timeRate == 0f)
		{
			int shownValue;
			this.prevValue = (shownValue = Mathf.RoundToInt(this._startValue));
			valueToDisplay = shownValue;
		}
		else
		{
			float lerpedValue = Mathf.Lerp(this._startValue, this._destValue, timeRate);
			int roundedValue = Mathf.RoundToInt(lerpedValue);
			int shownValue;
			// When the rounded value repeats, random digits of the same length are shown instead,
			// so the display keeps moving. For 42 this shows a random two-digit number. Leading
			// zeros drop, so "07" shows as 7. prevValue is not updated in this case.
			if (this.prevValue == roundedValue)
			{
				int length = roundedValue.ToString().Length;
				string randomDigits = string.Empty;
				for (int i = 0; i < length; i++)
				{
					int digit = UnityEngine.Random.Range(0, 10);
					randomDigits = randomDigits + digit.ToString();
				}
				shownValue = int.Parse(randomDigits);
			}
			else
			{
				this.prevValue = (shownValue = roundedValue);
			}
			valueToDisplay = shownValue;
		}
		this.prevValueToDisplay = valueToDisplay;
		string displayText = valueToDisplay.ToString();
		// The label and the UIText receive the same string, and the label is marked as changed so
		// NGUI redraws it.
		if (this._label != null)
		{
			this._label.text = displayText;
			this._label.MarkAsChanged();
		}
		if (this._text != null)
		{
			this._text.text = displayText;
		}
	}
}
