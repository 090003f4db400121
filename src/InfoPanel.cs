/*
 * Awake hooks each assigned button's UIButtonDelegate to OnConfirm or OnCancel; callers then set
 * the texts, button visibility and callbacks before calling ShowPanel. Every setter quietly skips
 * a field left unassigned, so one panel prefab can leave out its title, message or either button.
 */
using UnityEngine;
using ExtensionMethods;

/// <summary>
/// Shared popup with a title, a message and confirm/cancel buttons; a click hides the panel and
/// calls the matching callback with the clicked button.
/// </summary>
public class InfoPanel : MonoBehaviour
{
	public UIText title;
	public UIText message;
	public GameObject confirmButton;
	public GameObject cancelButton;

	public System.Action<GameObject> onConfirmClick;
	public System.Action<GameObject> onCancelClick;

	void Awake()
	{
		if (confirmButton != null)
		{
			// The hook is made only here, so a button assigned after Awake gets no click handler.
			confirmButton.SafeComponent<UIButtonDelegate>().onClickHandler = () => OnConfirm(confirmButton);
		}
		if (cancelButton != null)
		{
			cancelButton.SafeComponent<UIButtonDelegate>().onClickHandler = () => OnCancel(cancelButton);
		}
	}

	public void SetTitle(string text)
	{
		if (title != null)
		{
			title.text = text;
		}
	}

	public void SetMessage(string text)
	{
		if (message != null)
		{
			message.text = text;
		}
	}

	public void SetConfirmButtonVisible(bool visible)
	{
		if (confirmButton != null)
		{
			confirmButton.SetActive(visible);
		}
	}

	public void SetCancelButtonVisible(bool visible)
	{
		if (cancelButton != null)
		{
			cancelButton.SetActive(visible);
		}
	}

	public void ShowPanel()
	{
		gameObject.SetActive(true);
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

	public void HidePanel()
	{
		gameObject.SetActive(false);
	}

	void OnConfirm(GameObject button)
	{
		// The panel hides before the callback runs, so a callback that calls ShowPanel again
		// leaves the panel showing.
		HidePanel();
		if (onConfirmClick != null)
		{
			onConfirmClick(button);
		}
	}

	void OnCancel(GameObject button)
	{
		HidePanel();
		if (onCancelClick != null)
		{
			onCancelClick(button);
		}
	}
}
