using UnityEngine;

/// <summary>
/// Text field that takes the keyboard when clicked and keeps it until it loses the selection.
/// The typed text is shown on label.
/// </summary>
public class UIInputClick : UIInput
{
	private string mValue = string.Empty;

	public bool isSelected { get; private set; }

	public string value
	{
		get
		{
			return mValue;
		}
		set
		{
			mValue = value ?? string.Empty;
			if (label != null)
			{
				label.text = mValue;
			}
		}
	}

	void OnClick()
	{
		isSelected = true;
	}

	void OnSelect(bool selected)
	{
		isSelected = selected;
	}
}
