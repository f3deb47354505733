/*
 * Counter-attacks the enemy that landed a direct hit, in the element that beats that enemy's
 * element. The hook takes a hold on round end or GUI buttons and starts a coroutine. After 0.1
 * seconds the coroutine releases the hold, counts the passive use, takes a new hold, plays the
 * retribute sound, locks the target and attacks.
 */
using System.Collections;
using UnityEngine;

public class RetributeOpposite : PassiveSkill2
{
	private float			_multiplier;
	private PlayerMonsterInstance	_caster;
	
	public RetributeOpposite(float multiplier)
	{
		_multiplier = multiplier;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.alterToPlayerDamage2Event += _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamage2Event -= _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
	}
	
	void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
											int ignoreReduceDamage, bool ignoreIncreaseDamage, 
											bool ignoreSideEffect, bool isTesting)
	{
		// Test runs, side-effect-free damage and indirect hits start no counter.
		if (!isTesting && !ignoreSideEffect && directAttack)
		{
			if (Puzzle.duringPuzzleRound)
				++Labyrinth.blockEndWholeRoundCounter;
			else
				GUILibObject.DisableGUIButton();

			CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, damage));
		}
		return;
	}

	System.Collections.IEnumerator Attack(
		EnemyInstance enemyInstance,
		float damage)
	{
		yield return new WaitForSeconds(0.1f);

		if (Puzzle.duringPuzzleRound)
			--Labyrinth.blockEndWholeRoundCounter;
		else
			GUILibObject.EnableGUIButton();

		_caster.UsePassiveSkill();

		if (Puzzle.duringPuzzleRound)
			++Labyrinth.blockEndWholeRoundCounter;
		else
			GUILibObject.DisableGUIButton();

		AudioController.sfx.Play(Sound1.instance.skill_retribute);
		// The element is looked up from the enemy's element for both the lock and the attack. -500
		// with multiplier 1.2 strikes for 600.
		Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, _caster, damage * _multiplier * -1f, Element.GetBetterElement(enemyInstance.mData.mElement), true, false, false, 8);
		Labyrinth.PlayerMonsterAttack(enemyInstance, _caster, damage * _multiplier * -1f, true, true, false, Element.GetBetterElement(enemyInstance.mData.mElement), 8);
		CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1f));
		if (!Puzzle.duringPuzzleRound)
			CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1.0f));
	}
	
	/// <summary>
	/// Adds 0.3 seconds to each enemy attack's timing while active.
	/// </summary>
	void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time)
	{
		time += 0.3f;
	}
}
