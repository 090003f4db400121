using UnityEngine;

public class LinkToPanel : MonoBehaviour
{
	//交互跳转的UI面板。
	public GameObject nextPanel;
	public GameObject previousPanel;
	public string animName;
	public GameObject messageTarget;
	public string messageName;
	public GameObject messageParam;
	
	/// <summary>
	/// The message is sent before the panels are switched. The previous panel is then hidden, and
	/// the next is shown with an optional animation.
	/// </summary>
	public void GoTo()
	{
		Send();
		//呈现动画效果。
		if (!!previousPanel) previousPanel.SetActive(false);
		if (!!nextPanel)
		{
			nextPanel.SetActive(true);
			if (!string.IsNullOrEmpty(animName))
			{
				// EnableThenPlay with DoNotDisable activates the panel and leaves it active after
				// the clip ends.
				ActiveAnimation.Play(nextPanel.GetComponent<Animation>(), animName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
			}
		}
	}

	void Send()
	{
		if (messageTarget != null && !string.IsNullOrEmpty(messageName))
		{
			// When messageParam is set, the object itself is passed as the argument.
			// DontRequireReceiver means a target with no matching method raises no error.
			if (!!messageParam)
				messageTarget.SendMessage(messageName, messageParam, SendMessageOptions.DontRequireReceiver);
			else
				messageTarget.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
