// Base of the boss abilities that act every given number of enemy rounds, when the enemies attack
// (not while the enemy is frozen).
public abstract class EveryNRoundEA : EnemyAttribute
{
	protected EnemyInstance _enemyInstance;
	int _everyNRound;
	int roundPassed;
	IconIndex _icon;

	protected EveryNRoundEA(int everyNRound, IconIndex icon)
	{
		_everyNRound = everyNRound;
		_icon = icon;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(_icon);
		SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	protected abstract void Act();

	void PerformEnemyAttackFunc()
	{
		// A frozen or dead enemy does not count the round, so the ability is postponed rather than
		// skipped.
		if (_enemyInstance.haveFreezeStatus || _enemyInstance.mData.mCurrentHP <= 0)
		{
			return;
		}
		roundPassed++;
		// Example with everyNRound 3: the first two counted attacks only count, and the third
		// resets the counter and acts. An everyNRound of 1 or less acts on every counted attack.
		if (roundPassed >= _everyNRound)
		{
			roundPassed = 0;
			Act();
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes a length of 1 and then the counter, the layout that DoubleEnemyAttributeEA relies
		// on.
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = roundPassed;
	}

	public override void Load(int[] saveArray)
	{
		// With no saved data the count starts again from 0.
		roundPassed = saveArray == null ? 0 : saveArray[0];
	}
}
