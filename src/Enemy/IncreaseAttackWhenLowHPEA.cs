// Once the enemy's HP is below the given share of its maximum, its attacks deal double damage (triple if strong).
public class IncreaseAttackWhenLowHPEA : EnemyAttribute
{
	protected EnemyInstance _enemyInstance;
	bool _strong;
	float _hpPercent;

	public IncreaseAttackWhenLowHPEA(bool strong, float hpPercent)
	{
		_strong = strong;
		_hpPercent = hpPercent;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON100);
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	/// <summary>
	/// Overridden by the straight-line subclass, so the hook below serves both kinds.
	/// </summary>
	protected virtual float AttackMultiplier(float hpRatio)
	{
		// The check is strict and is made on every hit. With hpPercent 0.3, a ratio of 0.25
		// doubles the damage (triples it if strong), a ratio of exactly 0.3 leaves it at 1, and
		// healing above the threshold brings it back to 1.
		return hpRatio < _hpPercent ? (_strong ? 3 : 2) : 1;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (enemyInstance == _enemyInstance && !ignoreIncreaseDamage)
		{
			damage *= AttackMultiplier(_enemyInstance.mData.GetHPRatio());
		}
	}
}
