/*
 * Click handler set up in the Inspector. It looks up a component on target by its type name and
 * calls that component's public method named functionName through reflection, passing param as the
 * only argument when param is set.
 */
using UnityEngine;

public class MessageOnClick : MonoBehaviour
{
  public GameObject target;
  public GameObject param;
  public string functionName;
  public string componentName;

  public void OnClick()
  {
    if (target == null || string.IsNullOrEmpty(functionName) ||
        string.IsNullOrEmpty(componentName))
    {
      return;
    }

    Component scriptAttached = target.GetComponent(componentName);

    System.Reflection.MethodInfo method =
        scriptAttached.GetType().GetMethod(functionName);

    if (param == null)
    {
      method.Invoke(scriptAttached, null);
    }
    else
    {
      method.Invoke(scriptAttached, new System.Object[]{param});
    }
  }
}
