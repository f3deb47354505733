// The enemy takes only the given share of the damage from attacks not of the given element.
public class ReducePlayerAttackExceptElementEA : DamageShieldEA
{
	int _element;
	float _damagePercent;

	public ReducePlayerAttackExceptElementEA(int element, float damagePercent) : base(IconIndex.ICON121)
	{
		_element = element;
		_damagePercent = damagePercent;
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return element == _element ? 1 : _damagePercent;
	}
}
