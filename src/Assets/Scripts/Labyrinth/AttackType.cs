// The attackType of a hit on an enemy is a set of bits: 1 leader-skill damage, 2 an extra attack, 4 the
// normal attack of the round, 8 active-skill damage (the default of EnemyInstance.Hurt); -1 is every kind.
public static class AttackType
{
	public static bool IsAttackType(int type, int attackType)
	{
		return (attackType & type) != 0;
	}

	public static bool IsActiveSkillDamage(int attackType)
	{
		return IsAttackType(8, attackType);
	}

	public static bool IsPassiveSkillDamage(int attackType)
	{
		return IsAttackType(1, attackType);
	}
}
