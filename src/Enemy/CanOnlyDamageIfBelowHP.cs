// Boss shield: the enemy can only be hurt while the player's HP is below the given share of the maximum.
public class CanOnlyDamageIfBelowHP : DamageShieldEA
{
	float _hpPercent;

	public CanOnlyDamageIfBelowHP(float hpPercent) : base(IconIndex.ICON109)
	{
		_hpPercent = hpPercent;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return PlayerData.mCurrentHP < PlayerData.mMaxHP * _hpPercent ? 1 : 0;
	}
}
