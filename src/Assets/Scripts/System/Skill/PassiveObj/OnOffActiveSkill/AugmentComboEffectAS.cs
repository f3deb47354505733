/*
 * Group-4 toggle that raises Puzzle.comboDamageMultiplier while on, but punishes short combos.
 * Below _noActionBelowCombo, the team's attack is cancelled, healing is blocked and player HP gain
 * during the puzzle round is zeroed. ActivateToOn and ActivateToOff add and remove the same
 * multiplier and the same four handlers, so the two must stay symmetric.
 */
using UnityEngine;

public class AugmentComboEffectAS : OnOffActiveSkill {
	private float _comboDamageMultiplierAdd;
	private int _noActionBelowCombo;
	
	public AugmentComboEffectAS(float comboDamageMultiplierAdd, int noActionBelowCombo){
		onIconIndex = IconIndex.ICON081;
		activeSkillType = ActiveSkillType.OnOffActiveSkill;
		onOffASGroup = 4;
		_comboDamageMultiplierAdd = comboDamageMultiplierAdd;
		_noActionBelowCombo = noActionBelowCombo;
	}
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		Puzzle.comboDamageMultiplier += _comboDamageMultiplierAdd;
		SkillInstance.alterPlayerHPEvent += AlterPlayerHPFunc;
		SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}
	
	protected override void ActivateToOff() {
		Puzzle.comboDamageMultiplier -= _comboDamageMultiplierAdd;
		SkillInstance.alterPlayerHPEvent -= AlterPlayerHPFunc;
		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}
	
	void PerformPlayerAttackFunc(){
		// Below the threshold, each monster with more than 0.1 aim power drops to 0, and the heal
		// display is pulled down to 0.1.
		if (Puzzle.comboTextDisplayNum < _noActionBelowCombo){
			for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f){
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
			}
			
			if (Labyrinth.playerHealingDisplayHandler.aimDisplay > 0.1f){
				Labyrinth.playerHealingDisplayHandler.GetHeal(-Labyrinth.playerHealingDisplayHandler.aimDisplay + 0.1f, false, false);
			}
			
			Labyrinth.delayPlayerAttack = true;
			// Paired with EndWholeRoundFunc: the flag makes the counter go down at round end after
			// a round in which it was raised.
			Labyrinth.blockHealCounter++;
			addedBlockHealThisRound = true;
		}
	}
	
	bool addedBlockHealThisRound;
	void EndWholeRoundFunc(){
		if (addedBlockHealThisRound){
			Labyrinth.blockHealCounter--;
		}
		addedBlockHealThisRound = false;
	}
	
	void AlterPlayerHPFunc(ref float magnitude, bool forceHeal){
		if (forceHeal){
			return;
		}
		
		// forceHeal bypasses this. Otherwise only positive changes during a puzzle round with a
		// low combo are cancelled, so damage still applies.
		if (Puzzle.duringPuzzleRound && Puzzle.comboTextDisplayNum < _noActionBelowCombo && magnitude > 0){

			magnitude = 0;
		}
	}
	
	void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
			ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting){
		
		// Every damage reaching this handler while the skill is on gets ignoreReduceDamage set to
		// 2, whatever it held before.
		ignoreReduceDamage = 2;
	}
}
