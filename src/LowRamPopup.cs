/*
 * Warns when system plus graphics memory is below 1024 MB. The object hides itself on Awake;
 * CheckRam fills both messages and either fades the popup in or sets ready at once, and the OK
 * button fades it out and sets ready. ready thus turns true once the check passes or the popup is
 * dismissed.
 */
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class LowRamPopup : MonoBehaviour
{
	public UIText message1;

	public UIText message2;

	public GameObject okButton;

	private UIPanel panel;

	public bool ready;

	private void Awake()
	{
		// Hiding the root while activating every child means Show only needs to activate the root.
		base.gameObject.SetActive(false);
		foreach (Transform child in base.gameObject.transform)
		{
			child.gameObject.SetActive(true);
		}
		this.panel = base.GetComponent<UIPanel>();
		this.okButton.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this.OnClickExit);
	}

	public void CheckRam()
	{
		// Both sizes are in megabytes: 768 + 256 = 1024 is not below the threshold, so no popup.
		int totalMemory = SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize;
		// The localized text is a format string that receives the total as {0}.
		this.message1.text = string.Format(Localization.Get("MEMORY NOT ENOUGH"), totalMemory);
		this.message2.text = Localization.Get("MEMORY RECOMMEND");
		if (totalMemory < 1024)
		{
			this.Show();
		}
		else
		{
			this.ready = true;
		}
	}

	private void Show()
	{
		base.gameObject.SetActive(true);
		if (this.panel)
		{
			// Reset to transparent so the fade always starts from zero.
			this.panel.alpha = 0f;
			UnityHelpers.FadeUIPanelTo fadeIn = new UnityHelpers.FadeUIPanelTo(1f, 0.25f);
			fadeIn.Start(base.gameObject);
		}
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

	/// <summary>
	/// Deactivation is the second step of the sequence, so it runs only after the fade; without a
	/// panel it happens at once.
	/// </summary>
	public void Hide()
	{
		if (this.panel)
		{
			this.panel.alpha = 1f;
			UnityHelpers.FadeUIPanelTo fadeOut = new UnityHelpers.FadeUIPanelTo(0f, 0.25f);
			UnityHelpers.Call deactivate = new UnityHelpers.Call(delegate()
			{
				base.gameObject.SetActive(false);
			});
			UnityHelpers.Sequence sequence = new UnityHelpers.Sequence(new UnityHelpers.FiniteTimeAction[]
			{
				fadeOut,
				deactivate
			});
			sequence.Start(base.gameObject);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ready is set just after Hide starts, so it is already true while the fade-out runs.
	/// </summary>
	private void OnClickExit()
	{
		this.Hide();
		this.ready = true;
	}
}
