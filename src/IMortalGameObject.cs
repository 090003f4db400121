/// <summary>
/// Something enemies shoot at; TakeDamage tells whether the damage was taken.
/// </summary>
public interface IMortalGameObject
{
	bool TakeDamage(float damageValue);
}
