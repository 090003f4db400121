/*
 * Holds an inspector-assigned array of GameObjects for other code to read.
 */
using UnityEngine;

public class BehaviorArray : MonoBehaviour
{
	public GameObject[] array;
}
