/*
 * At scene start, randomly keeps a number of child objects as they are, set by amount, and
 * switches the rest off.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticRandomizer : MonoBehaviour
{
	public float amount = 1;
	
	public void Start()
	{
		// The fractional part is the chance of keeping one more child. For example, amount 2.3
		// keeps 2 children, or 3 about 30% of the time.
		int roundedUp = (Random.Range(0.0f, 1.0f) <= (amount - Mathf.Floor(amount))) ? 1 : 0;

		var count = Mathf.FloorToInt(amount) + roundedUp;
		
		List<GameObject> objects = new List<GameObject>();
		foreach (Transform child in transform)
		{
			objects.Add(child.gameObject);
		}

		count = Mathf.Min(count, objects.Count);

		for (int i = 0; i < count; i++)
		{
			int index = Random.Range(0, objects.Count);
			objects.RemoveAt(index);
		}
		
		foreach (GameObject obj in objects)
		{
			obj.SetActive(false);
		}
	}
}
