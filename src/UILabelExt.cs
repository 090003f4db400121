/*
 * A UILabel whose text setter applies capsStyle: None passes text unchanged, while Lower and Upper
 * convert it. With allowOtherStyle, the whole string is passed through ToLower or ToUpper. Without
 * it, every character not already in the chosen case becomes a space, so Upper turns "Ab1" into "A
 * ".
 */
using System;

public class UILabelExt : UILabel
{
	public enum CapsStyle
	{
		None,
		Lower,
		Upper
	}

	public const string XChar = "#";

	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	public UILabelExt.CapsStyle capsStyle;

	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	public bool allowOtherStyle = true;

	public override string text
	{
		get
		{
			return base.text;
		}
		set
		{
			switch (this.capsStyle)
			{
			case UILabelExt.CapsStyle.None:
				base.text = value;
				break;
			case UILabelExt.CapsStyle.Lower:
				base.text = this.Convert(value, false);
				break;
			case UILabelExt.CapsStyle.Upper:
				base.text = this.Convert(value, true);
				break;
			}
		}
	}

	private string Convert(string value, bool upper)
	{
		if (this.allowOtherStyle)
		{
			return (!upper) ? value.ToLower() : value.ToUpper();
		}
		string result = string.Empty;
		foreach (char c in value.ToCharArray())
		{
			result += ((!upper) ? ((!char.IsLower(c)) ? ' ' : c) : ((!char.IsUpper(c)) ? ' ' : c));
		}
		return result;
	}
}
