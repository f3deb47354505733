// While the enemy lives the player is poisoned (PoisonEAStatus): each enemy round the player loses the given
// share of the maximum HP, down to 1 HP unless canKill.
public class PoisonEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	float _damagePercent;
	bool _canKill;

	public PoisonEA(float damagePercent, bool canKill)
	{
		_damagePercent = damagePercent;
		_canKill = canKill;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON094);
		if (!RestoreGameplay.isRestoring && !PlayerData.HaveBadStatus(PoisonEAStatus.ID))
		{
			Labyrinth.instance.AddStatusBad(new PoisonEAStatus(_damagePercent, _canKill), false);
		}
	}
}
