// Boss shield: only attacks of the element that beats the enemy's element hurt it.
public class CanDamageWithOppositeElementOnly : DamageShieldEA
{
	public CanDamageWithOppositeElementOnly() : base(IconIndex.ICON086)
	{
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return Element.IsBetterThan(element, enemyInstance.mData.mElement) ? 1 : 0;
	}
}
