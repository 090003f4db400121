/// <summary>
/// One step of an enemy's shooting plan (see EnemyShooting.AddShootingActions).
/// </summary>
public enum EnemyShootingActionType
{
	NOT_SHOOTING,
	WAIT_FOR_AIM,
	SHOOT_AND_HIT,
	SHOOT_AND_MISS,
	WAIT_FOR_SHOOT,
	SERIE_DELAY,
	RELOAD
}
