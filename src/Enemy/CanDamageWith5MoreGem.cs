// Boss shield: only an element of which a group of 5 or more runestones was dissolved this round hurts the enemy.
public class CanDamageWith5MoreGem : DamageShieldEA
{
	public CanDamageWith5MoreGem() : base(IconIndex.ICON117)
	{
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return largestGroupEaten[element] >= 5 ? 1 : 0;
	}
}
