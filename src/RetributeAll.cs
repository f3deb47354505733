/*
 * Strikes back at every living enemy after the player takes a direct hit. The damage hook holds
 * the round end or disables GUI buttons and starts a coroutine. After 0.1 seconds the coroutine
 * releases that hold, counts the passive use, runs a full-attack preview and attacks each enemy.
 * It takes a fresh hold per target and, outside puzzle rounds, a delayed checked GUI re-enable.
 */
using UnityEngine;
using System.Collections;

public class RetributeAll : PassiveSkill2
{
	private float			_multiplier;
	private PlayerMonsterInstance	_caster;
	
	public RetributeAll(int element, float multiplier)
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
		// Only direct hits retaliate; test runs and side-effect-free damage do nothing.
		if (!isTesting && !ignoreSideEffect && directAttack)
		{
			if (Puzzle.duringPuzzleRound)
				++Labyrinth.blockEndWholeRoundCounter;
			else
				GUILibObject.DisableGUIButton();
			CoroutineControl.instance.StartCoroutine(Attack(damage));
		}
		return;
	}

	System.Collections.IEnumerator Attack(
		float damage)
	{
		yield return new WaitForSeconds(0.1f);

		if (Puzzle.duringPuzzleRound)
			--Labyrinth.blockEndWholeRoundCounter;
		else
			GUILibObject.EnableGUIButton();

		_caster.UsePassiveSkill();


		// Damage to the player arrives negative, so multiplying by -1 gives a positive counter:
		// -400 with multiplier 1.5 deals 600 to each enemy.
		Labyrinth.instance.DoFullAttackPredit( damage* _multiplier * -1f, _caster.mData.mElement, _caster, false, true, 8);
		
		for (int i = 0 ; i < Labyrinth.BattleZoneEnemy.Count ; ++i)
		{
			if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead)
			{
				if (Puzzle.duringPuzzleRound)
					++Labyrinth.blockEndWholeRoundCounter;
				else
					GUILibObject.DisableGUIButton();
				Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[i], _caster, damage * _multiplier * -1f, true, true, false, -1, 8);
				CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].CheckDie(1f));
				if (!Puzzle.duringPuzzleRound)
					CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1.0f));
			}
		}
	}
	
	void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time)
	{
		// Adds 0.3 seconds to each enemy's attack timing while the skill is active.
		time += 0.3f;
	}
	
}
