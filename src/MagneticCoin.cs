/*
 * While the shared vacuum switch is on and a player transform is set, each coin checks every frame
 * whether the player is within collectingXDistance on the x axis alone. The first time it is, the
 * coin dispatches both collect events, activates its DroppedItem bonus and runs the coin hit
 * effect. The static fields are shared by every coin.
 */
using UnityEngine;

public class MagneticCoin : MonoBehaviour
{
	public static Transform playerTransform;

	public static bool coinVacuumEnabled;

	public static float collectingXDistance = 15f;

	private Transform coinTransform;

	private bool coinVacuumed;

	private void Start()
	{
		this.coinTransform = base.gameObject.transform;
	}

	private void Update()
	{
		if (MagneticCoin.coinVacuumEnabled && !this.coinVacuumed && MagneticCoin.playerTransform)
		{
			// Only horizontal distance counts: a player at x=10 reaches a coin at x=24 (14 < 15)
			// whatever their heights.
			if (Mathf.Abs(MagneticCoin.playerTransform.position.x - this.coinTransform.position.x) < MagneticCoin.collectingXDistance)
			{
				DroppedItem component = base.gameObject.GetComponent<DroppedItem>();
				Evt<string>.Dispatch("TaskCollectEvent", component.name);
				Evt<string>.Dispatch("TaskCollectWithVacuumEvent", component.name);
				component.ActivateBonus();
				EnemyHitHelpers.CoinHit(this.coinTransform.position, base.gameObject.rigidbody, base.gameObject.GetComponent<SimpleRotateItem>(), default(Vector3));
				// Stops the same coin being collected again on later frames.
				this.coinVacuumed = true;
			}
		}
	}
}
