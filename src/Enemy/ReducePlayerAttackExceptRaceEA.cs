// The enemy takes only the given share of the damage from the player's monsters not of the given race.
public class ReducePlayerAttackExceptRaceEA : DamageShieldEA
{
	int _race;
	float _damagePercent;

	public ReducePlayerAttackExceptRaceEA(int race, float damagePercent) : base(IconIndex.ICON122)
	{
		_race = race;
		_damagePercent = damagePercent;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return attacker == null || attacker.mData.race == _race ? 1 : _damagePercent;
	}
}
