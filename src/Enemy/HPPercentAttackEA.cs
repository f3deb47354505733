// The enemy's attacks take the given share of the player's current HP, passing ignoreReduceDamage on to the
// damage-reducing skills.
public class HPPercentAttackEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	float _hpPercent;
	int _ignoreReduceDamage;

	public HPPercentAttackEA(float hpPercent, int ignoreReduceDamage)
	{
		_hpPercent = hpPercent;
		_ignoreReduceDamage = ignoreReduceDamage;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON105);
		SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamageFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamageFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		// Only direct attacks by this enemy are replaced; other damage to the player passes
		// through unchanged.
		if (enemyInstance == _enemyInstance && directAttack)
		{
			// Replaces the damage computed so far instead of scaling it; damage to the player is
			// negative here. Example: current HP 1000 and hpPercent 0.3 give -300, so the damage
			// shrinks as the HP drops.
			damage = -PlayerData.mCurrentHP * _hpPercent;
			// Passes the configured value on through the ref to the later damage-reducing steps.
			ignoreReduceDamage = _ignoreReduceDamage;
		}
	}
}
