/*
 * Each enemy round, it raises the shared delay to at least half a second and starts a coroutine.
 * The coroutine waits 0.4 seconds, then hurts the enemy for its maximum HP times the stored
 * fraction. If that hit leaves the enemy waiting to die, it starts the enemy's death.
 */
using UnityEngine;
using System.Collections;

// Enemy status: each enemy round the enemy burns for the given share of its maximum HP, as fire damage that ignores defence.
public class BurningStatus : EnemyStatus
{
	float _hpPercent;

	public BurningStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// Stored in thousandths: 50 becomes 0.05, so an enemy with 20000 maximum HP is hurt for
		// 1000 before Hurt applies its own rules.
		_hpPercent = saveArray[saveArrayCounter++] / 1000f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		iconIndex = IconIndex.ICON128;
		grouping = 37;
	}

	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
		// The half-second delay covers the 0.4-second wait, so the burn lands before play moves
		// on.
		if (delayTime < 0.5f)
		{
			delayTime = 0.5f;
		}
		CoroutineControl.instance.StartCoroutine(Burn(enemyInstance));
	}

	IEnumerator Burn(EnemyInstance enemyInstance)
	{
		yield return new WaitForSeconds(0.4f);
		Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(enemyInstance.mData.mMaxHP * _hpPercent, Element.FIRE, null, false, null, true), enemyInstance);
		if (enemyInstance.waitingToDie)
		{
			CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.1f));
		}
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 7;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_hpPercent * 1000);
		saveArray[saveArrayCounter++] = id;
	}
}
