using UnityEngine;

/// <summary>
/// An object that blows up when shot (tag "Exploding Object"): enemies and other such objects
/// within radius are hit as by a barrel. Objects are pooled by ModuleManager, so one that has
/// blown up is made whole again once the player moves on to the next module.
/// </summary>
public class ObjectExplosion : MonoBehaviour
{
	/// <summary>
	/// Set by PlayerManager when the player enters the next module.
	/// </summary>
	public static bool nextModule = false;
	static int moduleGeneration = 0;

	public float radius = 5f;
	public float damage = 1000f;
	public GameObject explosionEffect;
	public GameObject wholeObject;
	public bool alreadyExploded = false;

	int explodedInGeneration = -1;

	public void StartExplosion()
	{
		if (alreadyExploded)
			return;
		alreadyExploded = true;
		explodedInGeneration = moduleGeneration;
		if (explosionEffect != null)
			explosionEffect.SetActive(true);
		if (wholeObject != null)
			wholeObject.SetActive(false);

		Vector3 center = transform.position;
		WeaponItem weapon = EnemyHitHelpers.playerWeapon != null ? EnemyHitHelpers.playerWeapon.CurrentWeapon : null;
		foreach (Enemy enemy in FindObjectsOfType<Enemy>())
		{
			if (enemy.alive && (enemy.transform.position - center).magnitude <= radius)
				EnemyHitHelpers.HitEnemyLogic(enemy, damage, enemy.transform.position, weapon, true);
		}
		foreach (ObjectExplosion other in FindObjectsOfType<ObjectExplosion>())
		{
			if (other != this && !other.alreadyExploded && (other.transform.position - center).magnitude <= radius)
				other.StartExplosion();
		}
	}

	void Update()
	{
		if (nextModule)
		{
			nextModule = false;
			moduleGeneration++;
		}
		if (alreadyExploded && explodedInGeneration != moduleGeneration)
		{
			alreadyExploded = false;
			if (explosionEffect != null)
				explosionEffect.SetActive(false);
			if (wholeObject != null)
				wholeObject.SetActive(true);
		}
	}
}
