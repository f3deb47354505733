/*
 * Heals the player by a share of each hit taken, 0.3 seconds after the hit. The damage hook holds
 * the round end or disables GUI buttons and starts a coroutine. The coroutine heals, saves the
 * game and releases the same kind of hold.
 */
using UnityEngine;
using System.Collections;

public class RecoverWhenAttacked : PassiveSkill2
{
	private float			_recoverPercent;
	private PlayerMonsterInstance	_caster;
	private bool			isRecover;
	
	public RecoverWhenAttacked(float recoverPercent)
	{
		_recoverPercent = recoverPercent;
	}
	
	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.alterToPlayerDamage2Event += _functionCalledWhenDamagePlayer;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamage2Event -= _functionCalledWhenDamagePlayer;
	}
	
	void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
											int ignoreReduceDamage, bool ignoreIncreaseDamage, 
											bool ignoreSideEffect, bool isTesting)
	{
		// Test runs and side-effect-free damage trigger nothing, and damage is read but never
		// changed.
		if (!isTesting && !ignoreSideEffect)
		{
			if (Puzzle.duringPuzzleRound)
				++Labyrinth.blockEndWholeRoundCounter;
			else
				GUILibObject.DisableGUIButton();

			// Current HP is captured at hook time to cap the heal.
			CoroutineControl.instance.StartCoroutine(WaitUntilDamageFinish(damage, PlayerData.mCurrentHP));
		}
		return;
	}

	System.Collections.IEnumerator WaitUntilDamageFinish(float damage, float lastCurrentHP)
	{
		yield return new WaitForSeconds(0.3f);
		
		_caster.UsePassiveSkill();


		// Damage arrives negative. The heal is the smaller of the hit size and the captured HP,
		// times the percent: -800 at 500 HP with 0.2 heals 100.
		float healValue = (-damage < lastCurrentHP ? -damage : lastCurrentHP) * _recoverPercent * 1f;
		Labyrinth.playerHealingDisplayHandler.GetHeal(healValue, true, false);
		SkillInstance.lab.ApplyEffectToPlayer(healValue, false);
		RestoreGameplay.SaveGame(false);

		if (Puzzle.duringPuzzleRound)
			--Labyrinth.blockEndWholeRoundCounter;
		else
			GUILibObject.EnableGUIButton();
	}

}
