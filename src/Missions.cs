/*
 * Replaces each authored mission with an initialized copy, records its index and makes it findable
 * by name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Missions : ScriptableObject
{
	[SerializeField]
	public Mission[] array = new Mission[1];

	[System.NonSerialized]
	public Dictionary<string, Mission> dict = new Dictionary<string, Mission>();

	public void InitClone()
	{
		var loop = TaskManager.DataBase.Loop;

		for(int i=0; i < array.Length; i++)
		{
			var mission = Object.Instantiate(array[i]) as Mission;
			mission.name = array[i].name;
			array[i] = mission;

			mission.InitClone(loop);

			mission.missionIndex = i;

			// Dictionary.Add throws on a second mission with the same name.
			dict.Add(mission.name, mission);
		}
	}
}
