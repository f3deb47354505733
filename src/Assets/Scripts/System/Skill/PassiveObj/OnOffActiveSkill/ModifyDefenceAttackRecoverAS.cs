/*
 * Group-5 toggle that scales three things at once: every monster's recover multiplier by
 * _recoverPercent, each charged attack by _attackPercent, and incoming damage by
 * _damageTakenPercent. ActivateToOff divides the recover multiplier back and removes both
 * handlers, so on and off cancel out for any non-zero _recoverPercent.
 */
using UnityEngine;

public class ModifyDefenceAttackRecoverAS : OnOffActiveSkill {
	private float _damageTakenPercent;
	private float _recoverPercent;
	private float _attackPercent;

	public ModifyDefenceAttackRecoverAS(float damageTakenPercent, float attackPercent, float recoverPercent){
		onIconIndex = IconIndex.ICON119;
		activeSkillType = ActiveSkillType.OnOffActiveSkill;
		onOffASGroup = 5;
		_damageTakenPercent = damageTakenPercent;
		_recoverPercent = recoverPercent;
		_attackPercent = attackPercent;
	}
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			// A multiplier of 1 with _recoverPercent 0.5 becomes 0.5 while on, and 1 again after
			// the division in ActivateToOff.
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _recoverPercent;
		}
		
		SkillInstance.alterToPlayerDamageEvent += functionCalledWhenPlayerTakeDamage;
		
		Labyrinth.CalculateDisplayKiller();
	}
	
	protected override void ActivateToOff() {
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _recoverPercent;
		}
		
		SkillInstance.alterToPlayerDamageEvent -= functionCalledWhenPlayerTakeDamage;
		
		Labyrinth.CalculateDisplayKiller();
	}
	
	private void PerformPlayerAttackFunc(){
		bool haveAdd = false;
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f){
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _attackPercent;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				haveAdd = true;
			}
		}
		// The sound plays and the attack is delayed once per call, and only if some monster was
		// scaled.
		if (haveAdd){
			AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
			Labyrinth.delayPlayerAttack = true;
		}
	}
	
	private void functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, 
		bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting){
				
		// Damage marked to ignore active-skill reductions skips both the sound and the scaling.
		if (IgnoreDamageType.IsIgnoreReduceDamageForActiveSkill(ignoreReduceDamage)){
			return;
		}
		
		// Test calculations still scale the damage but stay silent.
		if (!isTesting){
			AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
		}
		
		damage = damage * _damageTakenPercent;
	}
}
