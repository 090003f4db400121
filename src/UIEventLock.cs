/*
 * Defines empty receivers for the NGUI input messages: hover, press, click, double click, select,
 * drag, drop, input, tooltip, scroll and key. Those messages reach this component and do nothing
 * here.
 */
using UnityEngine;

public class UIEventLock : MonoBehaviour
{
	public UIEventLock()
	{
	}

	private void OnHover(bool isOver)
	{
	}

	private void OnPress(bool isDown)
	{
	}

	private void OnClick()
	{
	}

	private void OnDoubleClick()
	{
	}

	private void OnSelect(bool selected)
	{
	}

	private void OnDrag(Vector2 delta)
	{
	}

	private void OnDrop(GameObject drag)
	{
	}

	private void OnInput(string text)
	{
	}

	private void OnTooltip(bool show)
	{
	}

	private void OnScroll(float delta)
	{
	}

	private void OnKey(KeyCode key)
	{
	}
}
