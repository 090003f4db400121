using UnityEngine;

/// <summary>
/// A module object that grows out of the ground as the player comes near: from nothing at
/// maxDistance to its full size at minDistance (ModuleManager calls Begin, then UpdateGrowing
/// each frame).
/// </summary>
public class GrowingObject : MonoBehaviour
{
	public static float minDistance = 40f;
	public static float maxDistance = 80f;

	Vector3 fullScale;
	bool started = false;

	public bool Started
	{
		get { return started; }
	}

	public void Begin(Transform player)
	{
		if (!started)
			fullScale = transform.localScale;
		started = true;
		UpdateGrowing(player);
	}

	public void UpdateGrowing(Transform player)
	{
		if (player == null)
			return;
		float distance = (transform.position - player.position).magnitude;
		float grown = Mathf.Clamp01((maxDistance - distance) / (maxDistance - minDistance));
		transform.localScale = fullScale * grown;
	}
}
