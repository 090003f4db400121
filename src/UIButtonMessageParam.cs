/*
 * Relays one chosen NGUI input event on this object to a named method, passing ParamGameObject as
 * the argument when it is set. Each event handler first checks that the component is enabled and
 * that the event matches trigger, then calls Send. Send picks the target, which is this object
 * when none is set, or, with includeChildren, every Transform under the target. SendForObject then
 * calls the method by reflection on the component named componentName, or uses SendMessage when no
 * component name is given.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Message Param")]
public class UIButtonMessageParam : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick
	}

	public GameObject target;

	public string functionName;

	public UIButtonMessageParam.Trigger trigger;

	public bool includeChildren;

	public string componentName;

	public GameObject ParamGameObject;

	/// <summary>
	/// Set in Start, so OnEnable does not replay hover state before the first Start has run.
	/// </summary>
	private bool mStarted;

	private bool mHighlighted;

	public UIButtonMessageParam()
	{
	}

	private void Start()
	{
		this.mStarted = true;
	}

	private void OnEnable()
	{
		// After a re-enable, a component that was highlighted feeds the current highlight state
		// back into OnHover. If the pointer left while the component was disabled, an OnMouseOut
		// trigger still fires.
		if (this.mStarted && this.mHighlighted)
		{
			this.OnHover(UICamera.IsHighlighted(base.gameObject));
		}
	}

	private void OnHover(bool isOver)
	{
		if (base.enabled)
		{
			if ((isOver && this.trigger == UIButtonMessageParam.Trigger.OnMouseOver) || (!isOver && this.trigger == UIButtonMessageParam.Trigger.OnMouseOut))
			{
				this.Send();
			}
			// Updated only while enabled, so it keeps the last hover state seen before the
			// component was disabled.
			this.mHighlighted = isOver;
		}
	}

	private void OnPress(bool isPressed)
	{
		if (base.enabled && ((isPressed && this.trigger == UIButtonMessageParam.Trigger.OnPress) || (!isPressed && this.trigger == UIButtonMessageParam.Trigger.OnRelease)))
		{
			this.Send();
		}
	}

	private void OnClick()
	{
		if (base.enabled && this.trigger == UIButtonMessageParam.Trigger.OnClick)
		{
			this.Send();
		}
	}

	private void OnDoubleClick()
	{
		if (base.enabled && this.trigger == UIButtonMessageParam.Trigger.OnDoubleClick)
		{
			this.Send();
		}
	}

	public void Send()
	{
		if (string.IsNullOrEmpty(this.functionName))
		{
			return;
		}
		if (this.target == null)
		{
			// The fallback is stored in the field, so later calls also use this object.
			this.target = base.gameObject;
		}
		if (this.includeChildren)
		{
			// GetComponentsInChildren includes the target's own Transform, so the target receives
			// the call along with its children.
			Transform[] componentsInChildren = this.target.GetComponentsInChildren<Transform>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				Transform transform = componentsInChildren[i];
				this.SendForObject(transform.gameObject);
			}
		}
		else
		{
			this.SendForObject(this.target);
		}
	}

	private void SendForObject(GameObject go)
	{
		if (!string.IsNullOrEmpty(this.componentName))
		{
			// With componentName set, the method is found by reflection and called directly.
			// Objects without the component are skipped, as SendMessage skips those without the
			// method; a missing method on the component still throws.
			Component component = go.GetComponent(this.componentName);
			if (component == null)
			{
				return;
			}
			// A null ParamGameObject invokes the method with no arguments. Otherwise the method
			// must accept one argument. GetMethod(string) finds public methods only.
			if (this.ParamGameObject == null)
			{
				component.GetType().GetMethod(this.functionName).Invoke(component, null);
			}
			else
			{
				component.GetType().GetMethod(this.functionName).Invoke(component, new object[]
				{
					this.ParamGameObject
				});
			}
		}
		else
		{
			// DontRequireReceiver means objects with no matching method are silently skipped.
			// ParamGameObject is passed even when it is null.
			go.SendMessage(this.functionName, this.ParamGameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
