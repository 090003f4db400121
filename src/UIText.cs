/*
 * Mirrors one text value onto every UILabel on this object or its children. The labels are found
 * in Awake and looked up again whenever the cached array is empty. The setter can replace a
 * matching infinityKey with empty text plus an active infinityObject. It can also reformat
 * integers through FormatIntM, while _text keeps the unformatted value.
 */
using System;
using ExtensionMethods;
using UnityEngine;

public class UIText : MonoBehaviour
{
	private string _text;

	private UILabel[] labels;

	[NonSerialized]
	public bool refreshOnUpdate;

	public bool autoFormatInt;

	public bool infinity;

	public GameObject infinityObject;

	public string infinityKey = string.Empty;

	public UIText()
	{
	}

	private void Awake()
	{
		this.labels = this.gameObject.GetComponentSOnSelfOrInChilds<UILabel>().ToArray();
		// Without any label there is nothing to drive, so the component removes itself.
		if (this.labels.Length <= 0)
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		// If no text was set before Awake, the first label's text becomes the stored value.
		if (this._text == null)
		{
			this._text = this.labels[0].text;
		}
		else
		{
			this.text = this._text;
		}
	}

	public UILabel mainLabel
	{
		get
		{
			if (this.labels == null || this.labels.Length == 0)
			{
				this.labels = this.gameObject.GetComponentSOnSelfOrInChilds<UILabel>().ToArray();
			}
			if (this.labels.Length > 0)
			{
				return this.labels[0];
			}
			return null;
		}
	}

	public int fontSize
	{
		get
		{
			// Returns 0 when no label can be found.
			return (!(this.mainLabel != null)) ? 0 : this.mainLabel.fontSize;
		}
		set
		{
			if (this.labels == null || this.labels.Length == 0)
			{
				this.labels = this.gameObject.GetComponentSOnSelfOrInChilds<UILabel>().ToArray();
			}
			foreach (UILabel uilabel in this.labels)
			{
				uilabel.fontSize = value;
			}
		}
	}

	public string text
	{
		get
		{
			return this._text;
		}
		set
		{
			// Setting an equal value returns early, and the labels are not rewritten.
			if (this._text == value)
			{
				return;
			}
			if (this.infinity && this.infinityObject != null)
			{
				if (value == this.infinityKey)
				{
					// Matching the key blanks both the labels and the stored _text, and shows
					// infinityObject instead.
					value = string.Empty;
					this.infinityObject.SetActive(true);
				}
				else
				{
					this.infinityObject.SetActive(false);
				}
			}
			this._text = value;
			if (this.autoFormatInt)
			{
				string formatted = value;
				try
				{
					// Text that is not an integer throws FormatException, which is caught, so the
					// text is shown as given.
					formatted = UIText.FormatIntM(long.Parse(value));
				}
				catch (FormatException)
				{
					formatted = value;
				}
				value = formatted;
			}
			if (this.labels == null || this.labels.Length == 0)
			{
				this.labels = this.gameObject.GetComponentSOnSelfOrInChilds<UILabel>().ToArray();
			}
			if (this.labels != null)
			{
				foreach (UILabel uilabel in this.labels)
				{
					uilabel.text = value;
				}
			}
		}
	}

	private void Update()
	{
		if (this.refreshOnUpdate)
		{
			this.refreshOnUpdate = false;
			this.text = this.text;
		}
	}

	/// <summary>
	/// Values of one million or more show millions with two truncated decimals, and the decimals
	/// are dropped below 0.01M: 1234567 gives "1.23M" and 1005000 gives "1M". From 10000 up, a
	/// space splits off the thousands: 45678 gives "45 678". Smaller or negative values print
	/// unchanged.
	/// </summary>
	public static string FormatIntM(long value)
	{
		long millions = value / 1000000L;
		if (millions > 0L)
		{
			long belowMillion = value % 1000000L;
			return millions.ToString() + ((belowMillion >= 10000L) ? ("." + (belowMillion / 10000L).ToString("D2")) : string.Empty) + "M";
		}
		long thousands = value / 1000L;
		long belowThousand = value % 1000L;
		return (thousands <= 9L) ? value.ToString() : (thousands.ToString() + " " + belowThousand.ToString("D3"));
	}
}
