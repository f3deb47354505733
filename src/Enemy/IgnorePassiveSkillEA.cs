// The enemy takes no damage from passive (leader) skills.
public class IgnorePassiveSkillEA : DamageShieldEA
{
	public IgnorePassiveSkillEA() : base(IconIndex.ICON084)
	{
	}

	protected override float DamageFactor(PlayerMonsterInstance attacker, int element, EnemyInstance enemyInstance, int attackType)
	{
		return AttackType.IsPassiveSkillDamage(attackType) ? 0 : 1;
	}
}
