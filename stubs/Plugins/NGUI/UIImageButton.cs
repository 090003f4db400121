// Stands in for NGUI's UIImageButton: a button that swaps its sprite for the normal, hover, pressed and disabled states.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isEnabled
	{
		get { Collider col = collider; return col == null || col.enabled; }
		set { Collider col = collider; if (col != null) col.enabled = value; UpdateImage(); }
	}

	void OnEnable()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		UpdateImage();
	}

	protected void UpdateImage()
	{
		if (target == null) return;
		// Only the sprite name changes here; NGUI's UIImageButton can also make the sprite
		// pixel-perfect after each swap.
		if (isEnabled) target.spriteName = UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite;
		else target.spriteName = disabledSprite;
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled && target != null) target.spriteName = isOver ? hoverSprite : normalSprite;
	}

	protected virtual void OnPress(bool pressed)
	{
		if (pressed && target != null) target.spriteName = pressedSprite;
		else UpdateImage();
	}
}
