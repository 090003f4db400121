using UnityEngine;

/// <summary>
/// Sits on the player. While a coin vacuum runs, MagneticCoin pulls the coins in; the bar of the
/// power-up widget follows the "<itemKey>_timeUpdate" events and hides on "<itemKey>_end".
/// </summary>
public class CoinVacuumSettings : MonoBehaviour
{
	// How far on x the coins are pulled from.
	public float collectingXDistance = 15f;

	private CoinVacuumItem vacuum;
	private float elapsed;

	public void EnableVacuum(CoinVacuumItem item)
	{
		// A second vacuum restarts the time.
		vacuum = item;
		elapsed = 0f;
		MagneticCoin.playerTransform = transform;
		MagneticCoin.collectingXDistance = collectingXDistance;
		MagneticCoin.coinVacuumEnabled = true;
	}

	void Update()
	{
		if (vacuum == null)
		{
			return;
		}

		elapsed += Time.deltaTime;
		Evt<float>.Dispatch(vacuum.itemKey + "_timeUpdate", elapsed / vacuum.Duration);
		if (elapsed >= vacuum.Duration)
		{
			string key = vacuum.itemKey;
			vacuum = null;
			MagneticCoin.coinVacuumEnabled = false;
			Evt.Dispatch(key + "_end");
		}
	}
}
