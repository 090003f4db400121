/*
 * Each enabled instance is pushed on a shared stack; while its object is in the top window, Escape
 * or joystick button 1 broadcasts OnClick through it, unless a lead purchase is flagged.
 */
using System.Collections.Generic;
using UnityEngine;


public class OnClickOnBackButton : MonoBehaviour
{
	private static readonly Stack<OnClickOnBackButton> instancesStack = new Stack<OnClickOnBackButton>();

	private void OnEnable()
	{
		instancesStack.Push(this);
	}

	private void OnDisable()
	{
		instancesStack.Pop();
	}

	void Update()
	{
		if(UIKeyboardCtrlManager.isGameObjectInTopWindow(this.gameObject))
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton1))
			{
				if (AddModify.Instance && AddModify.Instance.isLeadPurchase)
					return;

				gameObject.BroadcastMessage("OnClick");
			}

		}
	}
}
