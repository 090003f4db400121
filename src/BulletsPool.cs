/*
 * Pooled enemy bullets. Init creates 30 instances under a new root object, and callers get them in
 * round-robin order. Bullets are never returned to the pool; the oldest one is simply reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

public class BulletsPool : MonoSingleton<BulletsPool>
{
	private Transform BulletsPoolRoot;

	private readonly List<Transform> enemyBullets = new List<Transform>();

	public GameObject enemyBulletPrefab;

	private int enemyBulletsIndex;

	public GameObject playerBulletPrefab;

	public override void Init()
	{
		BulletsPoolRoot = new GameObject().transform;
		BulletsPoolRoot.name = "BulletsPool";
		for (int i = 0; i < 30; i++)
		{
			GameObject gameObject = (GameObject)Object.Instantiate(enemyBulletPrefab);
			Transform transform = gameObject.transform;
			transform.parent = BulletsPoolRoot;
			enemyBullets.Add(transform);
		}
	}

	public Transform GetEnemyBullet()
	{
		// The index increases before it is read, so the first call returns item 1 and item 0 comes
		// only after wrapping past 29.
		if (++enemyBulletsIndex >= enemyBullets.Count)
		{
			enemyBulletsIndex = 0;
		}
		return enemyBullets[enemyBulletsIndex];
	}

	public Transform GetPlayerBullet()
	{
		if (++enemyBulletsIndex >= enemyBullets.Count)
		{
			enemyBulletsIndex = 0;
		}
		return enemyBullets[enemyBulletsIndex];
	}
}
