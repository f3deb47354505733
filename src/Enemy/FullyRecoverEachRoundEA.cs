// At the end of every round in which the player moved, the enemy recovers all its HP: it must be killed in one round.
public class FullyRecoverEachRoundEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON106);
		SkillInstance.endWholeRoundEvent += EndWholeRound;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void EndWholeRound()
	{
		if ((Puzzle.haveMoved || RestoreGameplay.reduceEnemyRound) && !_enemyInstance.isDead && _enemyInstance.mData.mCurrentHP < _enemyInstance.mData.mMaxHP)
		{
			_enemyInstance.Heal(_enemyInstance.mData.mMaxHP);
		}
	}
}
