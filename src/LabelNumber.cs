/*
 * Shows one child of this object at a time, picked by index from the children sorted with
 * GameObjectComparer.
 */
using System.Collections.Generic;
using UnityEngine;

public class LabelNumber : MonoBehaviour {
	List<GameObject> numbers;
	int currentIndex;
	bool inited;
	
	void Awake()
	{
		if (!inited)
			Init();
	}
	void Init()
	{
		numbers = new List<GameObject>();
		foreach (Transform child in gameObject.transform)
			numbers.Add(child.gameObject);
		numbers.Sort(new GameObjectComparer());
		foreach (GameObject number in numbers)
			number.SetActive(false);
		// Init expects at least one child; index 0 starts out visible.
		numbers[0].SetActive(true);
		inited = true;
	}
	
	public GameObject SetIndex(int index)
	{
		if (!inited)
			Init();

		if (index < 0 || index > numbers.Count - 1)
		{
			TestFlightUnity.PassCheckpointWithLogError("Wrong index: " + index);
		}

		// The previous child is hidden first so only the newly chosen one stays active.
		numbers[currentIndex].SetActive(false);
		currentIndex = index;
		GameObject number = numbers[currentIndex];
		number.SetActive(true);
		return number;
	}
}
