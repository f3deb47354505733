/*
 * Each enemy round, this status raises delayTime to at least 0.5 seconds and starts a coroutine.
 * After 0.4 seconds, the coroutine hurts the enemy by a share of the stored player monster's
 * attack and shows the hit. It then heals the player by the amount Hurt returns, and starts the
 * enemy's death if the enemy is now waiting to die.
 */
using UnityEngine;
using System.Collections;

// Enemy status: each enemy round the given monster drains the enemy by a share of its attack, and the player recovers the HP drained.
public class SuckBloodEachTurnEnemyStatus : EnemyStatus
{
	float _attackPercent;

	public SuckBloodEachTurnEnemyStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// The save holds the monster's index in LevelPlayerMonster, written from arrayIndex. That
		// list must therefore be filled before this status loads.
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		// Thousandths: 150 means 0.15 of the monster's attack each round. With 2000 attack, Hurt
		// is asked for 300.
		_attackPercent = saveArray[saveArrayCounter++] / 1000f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		iconIndex = IconIndex.ICON127;
		grouping = 34;
	}

	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
		if (delayTime < 0.5f)
		{
			delayTime = 0.5f;
		}
		CoroutineControl.instance.StartCoroutine(Drain(enemyInstance));
	}

	IEnumerator Drain(EnemyInstance enemyInstance)
	{
		yield return new WaitForSeconds(0.4f);
		float drained = enemyInstance.Hurt(_playerMonsterInstance.mData.mAttack * _attackPercent, 0, _playerMonsterInstance, false, null, true);
		Labyrinth.DoSingleAttackPredit(drained, enemyInstance);
		// Heals by the damage actually dealt, as returned by Hurt, rather than by the amount
		// requested.
		Labyrinth.instance.ApplyEffectToPlayer(drained);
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
		saveArray[saveArrayCounter++] = 4;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = (int)(_attackPercent * 1000);
		saveArray[saveArrayCounter++] = id;
	}
}
