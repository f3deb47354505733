// While the player's HP is below a fifth of its maximum, the enemy loses all its defence.
public class DecreaseEnemyDefenceWhenPlayerLowHP : EnemyAttribute
{
	const float lowHPPercent = 0.2f;
	EnemyInstance _enemyInstance;
	float removedDefence;
	bool removed;

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON123);
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	// called before the defence is taken off the damage
	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (enemyInstance != _enemyInstance)
		{
			return;
		}
		bool low = PlayerData.mCurrentHP < PlayerData.mMaxHP * lowHPPercent;
		if (low && !removed)
		{
			removed = true;
			removedDefence = _enemyInstance.mData.mDefence;
			_enemyInstance.mData.mDefence = 0;
		}
		else if (!low && removed)
		{
			removed = false;
			_enemyInstance.mData.mDefence += removedDefence;
		}
	}
}
