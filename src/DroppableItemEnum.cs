/// <summary>
/// What a dropped item gives when picked up (DroppedItem.ActivateBonus).
/// </summary>
public enum DroppableItemEnum
{
	star,
	coin,
	coin_bag,
	coin_vacuum,
	medal,
	medikit,
	awesome_ammo,
	bullet_time,
	die_hard,
	mystery_box,
	mega_clip,
	clip,
	AK_47,
	M16,
	SPAS_12,
	M249,
	MK11,
	HK_MP5,
	minigun,
	P90,
	F2000,
	DAO12,
	letter
}
