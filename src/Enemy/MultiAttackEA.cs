/*
 * The extra hits are added to the enemy's normal attack. When the separate-attack event fires for
 * this enemy, the remaining attacks run on a coroutine attackInterval seconds apart, and the
 * event's extra wait is lengthened by the same total so the following step waits for them.
 */
using UnityEngine;
using System.Collections;

// Each time the enemy attacks, it attacks the given number of times in a row.
public class MultiAttackEA : EnemyAttribute
{
	const float attackInterval = 0.3f;
	EnemyInstance _enemyInstance;
	int _numOfAttack;

	public MultiAttackEA(int numOfAttack)
	{
		_numOfAttack = numOfAttack;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON093);
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime)
	{
		// Does nothing when the attack is already cancelled.
		if (enemyInstance == _enemyInstance && enemyStillPerformAttack)
		{
			CoroutineControl.instance.StartCoroutine(AttackAgain());
			// Example: 3 attacks add 0.3 x 2 = 0.6 seconds of extra wait.
			additionalSeparateTime += attackInterval * (_numOfAttack - 1);
		}
	}

	IEnumerator AttackAgain()
	{
		// Starts at 1 because the event's own attack is the first one.
		for (int i = 1; i < _numOfAttack; i++)
		{
			yield return new WaitForSeconds(attackInterval);
			// Checked after each wait, because the enemy or the player may have died between hits.
			if (_enemyInstance.isDead || PlayerData.mCurrentHP <= 0)
			{
				yield break;
			}
			_enemyInstance.Flash();
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}
}
