/*
 * Counts the damage this enemy takes during the puzzle round through the hurt event. When the
 * round's attacks on enemies finish, it deals a share of that total to the player and clears the
 * count. Activate subscribes both handlers. DeActivate unsubscribes them unless the enemy has an
 * evolution, in which case every subscription stays in place.
 */
using UnityEngine;

// After the player's attacks of a round, the enemy strikes back with the given share of the damage it took.
public class RetributeEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	float _percent;
	float damageTaken;

	public RetributeEA(float percent)
	{
		_percent = percent;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON101);
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
		SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
		SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		if (enemyInstance == _enemyInstance && Puzzle.duringPuzzleRound)
		{
			// Each hit counts at most the current HP the event sees: 1000 damage against 300 HP
			// adds 300.
			damageTaken += Mathf.Min(damage, enemyInstance.mData.mCurrentHP);
		}
	}

	void FinishDamageEnemyFunc(ref float delayTime)
	{
		if (damageTaken > 0 && _enemyInstance.mData.mCurrentHP > 0)
		{
			// Only a surviving enemy strikes back; 400 kept with _percent 0.5 is passed as -200.
			Labyrinth.instance.DamagePlayer(-damageTaken * _percent, _enemyInstance, _enemyInstance.mData.mElement, false);
			// Raises the shared delay to at least half a second so the strike gets time before
			// play goes on.
			if (delayTime < 0.5f)
			{
				delayTime = 0.5f;
			}
		}
		// Cleared every time, even with no strike, so damage never carries into the next round.
		damageTaken = 0;
	}
}
