/*
 * Handles two damage events together. SurviveFunc, on the third alter event, clamps a hit that
 * would leave less than 1 HP, as long as HP is at or above the threshold. ReturnFunc, on the
 * second alter event, starts a coroutine that waits 0.3 seconds and then hurts the attacker by the
 * returned amount. It skips an attacker that has died or is dying, and starts the attacker's death
 * if the hit finishes it. Activate and DeActivate add and remove both handlers together.
 */
using UnityEngine;
using System.Collections;

// Player status: each enemy hit is returned to the attacker multiplied by the given factor, and while the
// player's HP is at least the given share of the maximum, no hit can take it below 1.
public class ReturnAttackAndHpOverPercentNoDieState : PlayerStatus
{
	float _returnMultiplier;
	float _hpPercent;

	public ReturnAttackAndHpOverPercentNoDieState(int[] saveArray, ref int saveArrayCounter)
	{
		// The save order is multiplier, HP share, turns, then id. Here turns come after the two
		// parameters, and Save writes the same order.
		_returnMultiplier = saveArray[saveArrayCounter++] / 100f;
		_hpPercent = saveArray[saveArrayCounter++] / 100f;
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON147;
		grouping = 59;
		SkillInstance.alterToPlayerDamage3Event += SurviveFunc;
		SkillInstance.alterToPlayerDamage2Event += ReturnFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamage3Event -= SurviveFunc;
		SkillInstance.alterToPlayerDamage2Event -= ReturnFunc;
	}

	void SurviveFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Example with a 0.5 share and 1000 max HP: at 600 HP, a -900 hit becomes -599, leaving
		// exactly 1 HP. At 400 HP the threshold fails and the hit stands.
		if (damage < 0 && PlayerData.mCurrentHP >= PlayerData.mMaxHP * _hpPercent && PlayerData.mCurrentHP + damage < 1)
		{
			damage = 1 - PlayerData.mCurrentHP;
		}
	}

	void ReturnFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// A hit is returned only when it has a known attacker and is neither a testing pass nor
		// flagged to ignore side effects. With a multiplier of 1.5, a -200 hit sends back 300.
		if (damage < 0 && !isTesting && enemyInstance != null && !ignoreSideEffect)
		{
			CoroutineControl.instance.StartCoroutine(ReturnAttack(enemyInstance, -damage * _returnMultiplier));
		}
	}

	IEnumerator ReturnAttack(EnemyInstance enemyInstance, float damage)
	{
		yield return new WaitForSeconds(0.3f);
		// The enemy may have died during the 0.3-second wait. In that case nothing is returned.
		if (enemyInstance.isDead || enemyInstance.waitingToDie)
		{
			yield break;
		}
		AudioController.sfx.Play(Sound1.instance.skill_retribute);
		Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(damage, 0, null, false, null, true, true), enemyInstance);
		if (enemyInstance.waitingToDie)
		{
			CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.5f));
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 29;
		saveArray[saveArrayCounter++] = (int)(_returnMultiplier * 100);
		saveArray[saveArrayCounter++] = (int)(_hpPercent * 100);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
