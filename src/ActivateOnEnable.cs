/*
 * Activates every listed GameObject each time this component is enabled.
 */
using UnityEngine;

public class ActivateOnEnable : MonoBehaviour
{
	public GameObject[] objects;

    void OnEnable()
    {
		foreach(var obj in objects)
		{
			obj.SetActive(true);
		}
    }
}
