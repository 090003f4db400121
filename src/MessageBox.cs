/*
 * Shows popups on the shared info panel when the "ShowMessageBox" and "ShowConfirmBox" events
 * arrive. The handlers are registered in Awake and removed in OnDestroy, so a destroyed box stops
 * receiving them.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour
{
	public InfoPanel infoPanel;

	void Awake()
	{
		Evt<string, string, bool, bool>.Register("ShowMessageBox", ShowMessageBox);
		Evt<string, System.Action<GameObject>>.Register("ShowConfirmBox", ShowConfirmBox);
	}

	void OnDestroy()
	{
		Evt<string, string, bool, bool>.Unregister("ShowMessageBox", ShowMessageBox);
		Evt<string, System.Action<GameObject>>.Unregister("ShowConfirmBox", ShowConfirmBox);
	}

	void ShowMessageBox(string title, string message, bool showConfirm, bool showCancel)
	{
		infoPanel.SetTitle(title);
		infoPanel.SetMessage(message);
		infoPanel.SetConfirmButtonVisible(showConfirm);
		infoPanel.SetCancelButtonVisible(showCancel);
		infoPanel.ShowPanel();
		// Both callbacks are reset on every call so that handlers left by an earlier confirm box
		// cannot fire for this one.
		infoPanel.onConfirmClick = null;
		infoPanel.onCancelClick = null;
	}

	void ShowConfirmBox(string message, System.Action<GameObject> onConfirm)
	{
		infoPanel.SetTitle(string.Empty);
		infoPanel.SetMessage(message);
		infoPanel.SetConfirmButtonVisible(true);
		infoPanel.SetCancelButtonVisible(false);
		infoPanel.ShowPanel();
		// Only this path gives confirm a handler.
		infoPanel.onConfirmClick = onConfirm;
		infoPanel.onCancelClick = null;
	}
}
