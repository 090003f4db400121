// Stands in for NGUI's UIProgressBar and UISlider: a 0..1 value that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// The bar whose onChange delegates are running.
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	[SerializeField] protected float mValue = 1f;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// The value, clamped to 0..1 and snapped to the steps when there are any.
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			UIProgressBar was = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = was;
		}
	}
}

public class UISlider : UIProgressBar
{
	/// The NGUI 2 name of value.
	public float sliderValue { get { return value; } set { this.value = value; } }
}
