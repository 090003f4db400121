using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

/// <summary>
/// A grenade or rocket thrown by an enemy. While it flies its wave is not done; it either lands
/// (EnemyShooting's scheduled sequence hurts the player and calls Remove) or is shot down by the
/// player (EnemyHitHelpers.GrenadeHit: Cancel, then StartExplosion).
/// </summary>
public class GrenadeExplosion : MonoBehaviour
{
	public EnemyWave wave;
	public float duration;
	public bool rotate = true;
	public bool exploded = false;
	public GameObject explosionPrefab;
	public float explosionLifetime = 2f;

	public List<Sequence> scheduledExplode = new List<Sequence>();

	bool counting = false;

	public void StartCounting()
	{
		if (counting)
			return;
		counting = true;
		if (wave != null)
			wave.AddGrenade();
	}

	/// <summary>
	/// Stops the scheduled landing, so the player is not hurt.
	/// </summary>
	public void Cancel()
	{
		foreach (Sequence sequence in scheduledExplode)
		{
			if (sequence != null)
				sequence.Abort();
		}
		scheduledExplode.Clear();
	}

	public void StartExplosion()
	{
		if (exploded)
			return;
		exploded = true;
		if (explosionPrefab != null)
		{
			GameObject fx = Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject;
			Destroy(fx, explosionLifetime);
		}
		Remove();
	}

	public void Remove()
	{
		StopCounting();
		Destroy(gameObject);
	}

	void StopCounting()
	{
		if (!counting)
			return;
		counting = false;
		if (wave != null)
			wave.RemoveGrenade();
	}

	void OnDestroy()
	{
		StopCounting();
	}
}
