// Stands in for NGUI's UIScrollView: moves its content inside the panel's clip region.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public Movement movement = Movement.Horizontal;
	/// The part of the view that one scroll step moves.
	public float scrollWheelFactor = 0.25f;

	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// Scrolls the content by delta steps along the movement axis.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f || panel == null) return;
		Vector2 view = panel.GetViewSize();
		if (movement == Movement.Horizontal) MoveRelative(new Vector3(delta * scrollWheelFactor * view.x, 0f, 0f));
		else MoveRelative(new Vector3(0f, delta * scrollWheelFactor * view.y, 0f));
	}

	/// Moves the content; the clip region moves back by as much, so the view stays on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}
}
