// Boss shield: only attacks of the enemy's own element hurt it, and only in a round where enhanced runestones of that element were dissolved.
public class OnlySameElementLv2CanDamage : DamageShieldEA
{
	public OnlySameElementLv2CanDamage() : base(IconIndex.ICON087)
	{
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return element == enemyInstance.mData.mElement && Puzzle.haveErasedLv2EachRound[element] ? 1 : 0;
	}
}
