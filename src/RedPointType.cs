/// <summary>
/// What a RedPoint watches: shop pages, the current shop item, the rank list reward, the daily
/// check-in and the activities' awards.
/// </summary>
public enum RedPointType
{
	RT_SHOPBOOSTS,
	RT_SHOPWEAPONS,
	RT_SHOPPOWERUPS,
	RT_WEAPONUNLOCK,
	RT_WEAPONLEVELUP,
	RT_BOOTSBUY,
	RT_POWERUPSBUY,
	RT_RANKLIST,
	RT_EVERDAYACHIEVE,
	RT_ACTIVITY01,
	RT_ACTIVITY02,
	RT_ACTIVITYS
}
