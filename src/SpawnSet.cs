/*
 * Keeps a weighted table of prefabs: keysList and valuesList are parallel lists holding each
 * prefab's weight, and objects holds the same prefabs in insertion order. Weights are read as
 * percentages, so Free is 100 minus their sum; RandomObject draws a value from 0 to 100 and walks
 * the running total of weights, recursing into entries that are SpawnSets themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnSet : MonoBehaviour
{
	/// <summary>
	/// The draw kept from the last RandomObject call, replayed by lastObject.
	/// </summary>
	float lastRandom;
	[SerializeField]
	List<GameObject> objects = new List<GameObject>();
	[SerializeField]
	List<GameObject> keysList = new List<GameObject>();
	[SerializeField]
	List<float> valuesList = new List<float>();
	
	public float this[GameObject key]{
		get{ return GetValue(key);}
		set{ SetValue(key, value);}
	}

	public List<GameObject> Objects{
		get{ return objects;}
	}
	
	public bool ContainsPrefab(GameObject prefab)
	{
		int index=this.keysList.IndexOf(prefab);
		if(index==-1)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// A key already present is ignored, keeping the three lists in step.
	/// </summary>
	public void Add(GameObject key,float data){
		if(keysList.IndexOf(key) == -1){
			objects.Add(key);
			keysList.Add(key);
			valuesList.Add(data);
		}
	}
	
	public void Remove(GameObject key){
		int index = keysList.IndexOf(key);
		if(index !=-1){
			objects.Remove(key);
			keysList.RemoveAt(index);
			valuesList.RemoveAt(index);
		}
	}

	public float Total(){
		float total=0F;
		foreach (var i in valuesList){
			total+=i;
		}
		return total;
	}
	
	public float Free(){
		return 100F-Total();
	}

	/// <summary>
	/// Scales the weights to sum to toDistribute, rounding each. With weights 1, 1, 1 and 100, each
	/// becomes 33, the remainder is 1 and the first weight gains it, giving 34, 33, 33; a negative
	/// remainder is taken off the first weights instead.
	/// </summary>
	public void Distribute(float toDistribute){
		var total = Total();
		var remaining = toDistribute;
        for(int i = 0; i< this.valuesList.Count; i++)
        {
			//不让浮动，意即去除小数
			var value = this.valuesList[i];
			var normalized = value / total;
			var weight = normalized * toDistribute;
			weight = Mathf.Round (weight);
			remaining -=weight;
			this.valuesList[i] = weight;
        }

		// A remainder smaller than 0.5 in size rounds to a count of zero and is dropped.
		int count = Mathf.RoundToInt (Mathf.Abs(remaining));
		for(int i = 0; i< count; i++)
		{
			this.valuesList[i] += remaining / count;
		}
	}

	public GameObject RandomObject()
	{
		float rand = Random.Range(0f, 100f);
		lastRandom = rand;
		float temp = 0F;
		foreach (var i in objects) {
			// With weights 30 and 70 and a draw of 45, the running totals are 30 then 100, so the
			// second object is chosen; if the weights sum to less than the draw, null is returned.
			if(rand <= (temp += this[i]))
			{
				SpawnSet set = i.GetComponent<SpawnSet>();
				if(set != null)
				{
					return set.RandomObject();
				}
				else
				{
					return i;
				}
			}
		}
		return null;
	}

	public GameObject lastObject()
	{
		float temp = 0F;
		foreach (var i in objects) {
			if(lastRandom <= (temp += this[i]))
			{
				SpawnSet set = i.GetComponent<SpawnSet>();
				if(set != null)
				{
					// Only this level replays the stored draw; a nested set still makes a fresh
					// random pick.
					return set.RandomObject();
				}
				else
				{
					return i;
				}
			}
		}
		return null;
	}

	float GetValue(GameObject key){
		var index = keysList.IndexOf(key);
		// Unknown keys weigh 0, and SetValue ignores them.
		return index==-1 ? 0 : valuesList[index];
	}
	void SetValue(GameObject key, float val){
		var index = keysList.IndexOf(key);
		if(index!=-1){
			valuesList[index] = val;
		}
	}
}
