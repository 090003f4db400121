using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

/// <summary>
/// Coins dropped by foes, reused: GetCoin hands out an inactive coin or makes a new one from the
/// prefab.
/// </summary>
public class CoinsPool : MonoSingleton<CoinsPool>
{
	public DroppedItem coinPrefab;

	private List<DroppedItem> coins = new List<DroppedItem>();

	public DroppedItem GetCoin()
	{
		foreach (DroppedItem coin in coins)
		{
			if (coin != null && !coin.gameObject.activeSelf)
			{
				coin.releasedToPool = false;
				coin.gameObject.SetActive(true);
				return coin;
			}
		}

		GameObject go = Instantiate(coinPrefab.gameObject) as GameObject;
		go.transform.parent = transform;
		go.SetActive(true);
		DroppedItem newCoin = go.GetComponent<DroppedItem>();
		newCoin.createdFromPool = true;
		coins.Add(newCoin);
		return newCoin;
	}
}
