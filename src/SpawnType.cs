/// <summary>
/// What a Spawn creates: an enemy, a dropped item, a whole spawn set, or nothing.
/// </summary>
public enum SpawnType
{
	None,
	Enemy,
	DropItem,
	SpawnSet
}
