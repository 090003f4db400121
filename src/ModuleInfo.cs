using UnityEngine;

public class ModuleInfo : MonoBehaviour
{
	public bool bonus;
	public bool boss;
	public float bonusDist;
	public float bonusSpeedMultiplier = 1f;
	
	public void InitWithLocation(LocationInfo location)
	{
		// Bonus settings are copied only from module locations; otherwise the current values stay.
		if (location.isModule)
		{
			bonus = location.bonus;
			boss = location.boss;
			bonusDist = location.bonusDist;
			bonusSpeedMultiplier = location.bonusSpeedMultiplier;
		}
	}
}
