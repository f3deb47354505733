// Boss shield: only an element dissolved this round in groups of fewer than 5 runestones hurts the enemy.
public class CanDamageWith5LessGem : DamageShieldEA
{
	public CanDamageWith5LessGem() : base(IconIndex.ICON120)
	{
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return largestGroupEaten[element] > 0 && largestGroupEaten[element] < 5 ? 1 : 0;
	}
}
