// Boss shield: the enemy cannot be hurt while any other enemy of the wave is still alive.
public class CannotDamageIfHasChild : DamageShieldEA
{
	public CannotDamageIfHasChild() : base(IconIndex.ICON088)
	{
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return Labyrinth.HaveEnemyLeft(_enemyInstance) ? 0 : 1;
	}
}
