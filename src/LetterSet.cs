/*
 * Maps each string in characters to the prefab at the same index in prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]        
public class LetterSet:ScriptableObject {

    [SerializeField]
	public List<string> characters = new List<string>();
	[SerializeField]
	public List<GameObject> prefabs = new List<GameObject>();
}
