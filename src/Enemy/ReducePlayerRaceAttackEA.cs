// The enemy takes half damage from the player's monsters of the given race.
public class ReducePlayerRaceAttackEA : DamageShieldEA
{
	const float damagePercent = 0.5f;
	int _race;

	public ReducePlayerRaceAttackEA(int race) : base(IconIndex.ICON103)
	{
		_race = race;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return attacker != null && attacker.mData.race == _race ? damagePercent : 1;
	}
}
