// The levels of ignoreReduceDamage in the player-damage events (set by alterToPlayerDamage0Event handlers):
// 0 lets every damage reduction work, 1 passes by those of active skills, 2 also those of leader skills.
public static class IgnoreDamageType
{
	public static bool IsIgnoreReduceDamageForActiveSkill(int ignoreReduceDamage)
	{
		return ignoreReduceDamage >= 1;
	}

	public static bool IsIgnoreReduceDamageForPassiveSkill(int ignoreReduceDamage)
	{
		return ignoreReduceDamage >= 2;
	}
}
