/*
 * Heals the player after hits. While the status is active it watches the second damage-alter
 * event. For each negative damage outside a testing pass, it starts a coroutine that waits 0.2
 * seconds and then applies the recovered share to the player. Activate subscribes and DeActivate
 * unsubscribes, so the two calls must pair.
 */
using UnityEngine;
using System.Collections;

// Player status: after each enemy hit the player recovers the given share of the damage taken.
public class RecoverWhenAttackStatus : PlayerStatus
{
	float _recoverPercent;

	public RecoverWhenAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// Saved in whole percents: 30 reads as 0.3, so a hit of -200 gives back 60.
		_recoverPercent = saveArray[saveArrayCounter++] / 100f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON136;
		grouping = 43;
		SkillInstance.alterToPlayerDamage2Event += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamage2Event -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Testing passes and non-negative values start no recovery.
		if (!isTesting && damage < 0)
		{
			CoroutineControl.instance.StartCoroutine(Recover(-damage * _recoverPercent));
		}
	}

	IEnumerator Recover(float amount)
	{
		yield return new WaitForSeconds(0.2f);
		Labyrinth.instance.ApplyEffectToPlayer(amount);
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 13;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_recoverPercent * 100);
		saveArray[saveArrayCounter++] = id;
	}
}
