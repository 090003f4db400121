/*
 * Each time this object is enabled, and unless Pause was called, calls a configured public method
 * on a component of target found by type name, passing param when it is set.
 */
using UnityEngine;

public class MessageOnEnable : MonoBehaviour
{
  public GameObject target;
  public GameObject param;
  public string functionName;
  public string componentName;
  bool paused = false;

  public void Pause()
  {
    paused = true;
  }

  public void Resume()
  {
    paused = false;
  }

  void OnEnable()
  {
    // Runs before the paused and configuration checks, so it happens on every enable, just as in
    // OnDisable.
    UIKeyboardCtrlManager.selectDefaultButton(0.1f);

    if (paused)
    {
      return;
    }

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

  void OnDisable()
  {
    UIKeyboardCtrlManager.selectDefaultButton(0.1f);
  }
}
