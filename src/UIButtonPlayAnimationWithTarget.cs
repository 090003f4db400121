/*
 * Extends UIPlayAnimation so the object to animate can be chosen at play time. A named public
 * method on a named component of invocationTarget is invoked and must return a GameObject. If that
 * object has an Animation, the base Play runs on it. If it has no Animation, the object is only
 * activated. When any of the three settings is missing, or the method returns null, the normal
 * target plays.
 */
using System.Reflection;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Play Animation With Target")]
public class UIButtonPlayAnimationWithTarget : UIPlayAnimation
{
	public GameObject invocationTarget;

	public string invocationName;

	public string componentName;

	public GameObject param;

	public UIButtonPlayAnimationWithTarget()
	{
	}

	public override void Play(bool forward, bool onlyIfDifferent)
	{
		if (this.invocationTarget != null && this.invocationName != null && this.componentName != null)
		{
			Component component = this.invocationTarget.GetComponent(this.componentName);
			MethodInfo method = component.GetType().GetMethod(this.invocationName);
			// Unity's bool conversion on param means a null or destroyed param invokes the method
			// with no arguments.
			GameObject animatedObject = (!param) ? ((GameObject)method.Invoke(component, null)) : ((GameObject)method.Invoke(component, new object[]
			{
				param
			}));
			if (animatedObject != null)
			{
				Animation objectAnimation = animatedObject.GetComponent<Animation>();
				if (objectAnimation != null)
				{
					// The configured target is swapped out only for the base call and then
					// restored, so later plays still use it.
					Animation target = this.target;
					this.target = objectAnimation;
					base.Play(forward, onlyIfDifferent);
					this.target = target;
				}
				else
				{
					animatedObject.SetActive(true);
				}
			}
			else
			{
				base.Play(forward, onlyIfDifferent);
			}
		}
		else
		{
			base.Play(forward, onlyIfDifferent);
		}
		// The panel refresh uses the configured target, not the object returned by the invoked
		// method.
		if (this.target != null)
		{
			NGUIHelpers.RefreshPanelForGameObject(this.target.gameObject);
		}
	}
}
