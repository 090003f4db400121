using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Words of the daily challenge, one a day in list order.
/// </summary>
[System.Serializable]
public class WordsSet : ScriptableObject
{
	[SerializeField]
	public List<string> words = new List<string>();
}
