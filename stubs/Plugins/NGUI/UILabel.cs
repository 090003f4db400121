// Stands in for NGUI's UILabel: holds its text and look; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;

	public virtual string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText != v) { mText = v; MarkAsChanged(); }
		}
	}

	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}
