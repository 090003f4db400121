/*
 * Makes a UIImageButton act as a toggle: each release swaps the normal and pressed sprites, and
 * the hover sprite takes the new normal sprite. With allowDetoggle false, a toggled button stays
 * on. ResetToggle turns it off, and toggleOnStart turns it on at Start.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Image Toggle Button")]
public class UIImageToggleButton : UIImageButton
{
	public bool toggleOnStart;

	private bool toggled;

	public bool allowDetoggle = true;

	public UIImageToggleButton()
	{
	}

	private void Start()
	{
		if (this.toggleOnStart)
		{
			this.Toggle();
			this.UpdateImage();
		}
	}

	protected override void OnPress(bool pressed)
	{
		if (pressed)
		{
		}
		else if ((this.toggled && this.allowDetoggle) || !this.toggled)
		{
			this.Toggle();
		}
		base.OnPress(pressed);
	}

	private void Toggle()
	{
		// Outside play mode nothing is swapped, so the serialized sprite names are left untouched.
		if (!Application.isPlaying)
		{
			return;
		}
		this.toggled = !this.toggled;
		string text = this.normalSprite;
		this.normalSprite = (this.hoverSprite = this.pressedSprite);
		this.pressedSprite = text;
	}

	public void ResetToggle()
	{
		if (this.toggled)
		{
			this.Toggle();
			this.UpdateImage();
		}
	}
}
