// The enemy takes its own share of damage from the element that beats it and from the one it beats,
// instead of the usual 1.5 and 0.5.
public class AlterElementDamageEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	float _betterElementPercent;
	float _worseElementPercent;

	public AlterElementDamageEA(float betterElementPercent, float worseElementPercent)
	{
		_betterElementPercent = betterElementPercent;
		_worseElementPercent = worseElementPercent;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		// Kept so the damage handler and DeActivate can tell which enemy this attribute belongs
		// to.
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON110);
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		// When the data has an evolution, the handlers stay hooked and keep working.
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		// If an earlier handler already set ignoreElement, the damage is left as it is.
		if (enemyInstance != _enemyInstance || ignoreElement)
		{
			return;
		}
		// Set even when the element neither beats nor is beaten by the enemy's element, in which
		// case the damage stays unchanged.
		ignoreElement = true;
		if (Element.IsBetterThan(element, enemyInstance.mData.mElement))
		{
			// Example: betterElementPercent 2 turns damage 100 into 200.
			damage *= _betterElementPercent;
		}
		else if (Element.IsWorseThan(element, enemyInstance.mData.mElement))
		{
			damage *= _worseElementPercent;
		}
	}
}
