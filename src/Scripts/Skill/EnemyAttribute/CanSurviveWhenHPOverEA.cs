/*
 * Stops an enemy from dying to one hit while its HP is at or above a set share of its maximum,
 * trimming that hit so it is left at one HP. DieFunc clamps each hit on this enemy and marks it
 * hurt. CheckHp runs at the end of each whole round, or on the next hit after a skill use, and
 * calls Recover to re-arm or disarm the guard from the current HP. With _returnHpIsOne set, damage
 * this enemy deals to the player also heals it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CanSurviveWhenHPOverEA:EnemyAttribute {

	EnemyInstance _enemyInstance;
	float _hpCanSurvive;
	bool canActive;
	bool _returnHpIsOne;
	bool useskill;
	bool hurt;
	float _healPercent;

	public CanSurviveWhenHPOverEA(float hpCanSurvive, bool returnHpIsOne, float healPercent = 0){
		_hpCanSurvive=hpCanSurvive;
		_returnHpIsOne=returnHpIsOne;
		_healPercent = healPercent;
	}

	public override void Activate (EnemyInstance enemyInstance){ 
		enemyInstance.DisplayBossIcon (IconIndex.ICON099);
		_enemyInstance=enemyInstance; 
		_enemyInstance.dieEvent+= new VoidDelegate(DeActivate); 
		SkillInstance.exitGameplayEvent+= new VoidDelegate(DeActivate); 
		SkillInstance.separateEnemyAttackEvent+= new VoidDelegateEIBoolRefFloat(DelayAttack);
		// The guard starts armed only if HP already meets the threshold: with max HP 1000 and
		// _hpCanSurvive 0.5, current HP must be at least 500.
		if(_enemyInstance.mData.mCurrentHP>=_enemyInstance.mData.mMaxHP*_hpCanSurvive){
			canActive=true;
		}
		if(_returnHpIsOne){
			SkillInstance.alterToPlayerDamageEvent+= new VoidDelegateRefFloatMB1(EnemyHeal);
		}

		SkillInstance.alterToEnemyDamageAfterDefenceEvent+=new VoidDelegateRefFloatSS(DieFunc);
		SkillInstance.endWholeRoundEvent += new VoidDelegate(CheckHp);
		SkillInstance.useSkillEvent+=new VoidDelegateActiveSkill(UseSkill);
	}

	void DelayAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime){
	}
	void UseSkill(ActiveSkill activeSkill){
		useskill=true;
	}
	void EnemyHeal(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting){
		//判断是否启动
		if(_enemyInstance==enemyInstance && !isTesting){
			//恢复的血量根据伤害比率恢复
			_enemyInstance.Heal(-damage * _healPercent);
		}
	}
	void DieFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1){
		if(_enemyInstance==enemyInstance){
			// While the guard is armed, a lethal hit becomes current HP minus one: with 300 HP, a
			// 450 hit is cut to 299.
			if(canActive && damage>=_enemyInstance.mData.mCurrentHP){
				damage=_enemyInstance.mData.mCurrentHP-1;
			}

			// If HP is below one, the trimmed value would be negative, so it is floored at zero.
			if(damage<0){
				damage=0;
			}
		}
		if(useskill){
			CheckHp();
		}
		// hurt is set on every call, even for other enemies, so the next CheckHp re-evaluates the
		// guard.
		hurt=true;
	}
	public void CheckHp(){
		if(hurt){
			Recover();
		}
		hurt=false;
	}

	IEnumerator CallRecover(){
		yield return new WaitForSeconds(0.05f);
		Recover ();
	}

	void Recover(){
		if(_enemyInstance.mData.mCurrentHP>=_enemyInstance.mData.mMaxHP*_hpCanSurvive){
			canActive=true;
		}else{
			canActive=false;
		}
		useskill=false;
	}

	IEnumerator EffectStop(GameObject effect){
		yield return new WaitForSeconds(0.9f);
		effect.GetComponentsInChildren<ParticleSystem>()[0].Stop();
		yield return new WaitForSeconds(0.6f);
		effect.GetComponentsInChildren<ParticleSystem>()[2].Stop();
		GameObject.Destroy(effect, 0.59f);
	}

	public void DeActivate(){
		if(_enemyInstance.mData.haveEvolution){
			return;
		}
		SkillInstance.alterToPlayerDamageEvent-= new VoidDelegateRefFloatMB1(EnemyHeal);
		SkillInstance.endWholeRoundEvent -= new VoidDelegate(CheckHp);
		SkillInstance.alterToEnemyDamageAfterDefenceEvent-=new VoidDelegateRefFloatSS(DieFunc);
		SkillInstance.useSkillEvent-=new VoidDelegateActiveSkill(UseSkill);
		SkillInstance.separateEnemyAttackEvent-= new VoidDelegateEIBoolRefFloat(DelayAttack);
		_enemyInstance.dieEvent-= new VoidDelegate(DeActivate); 
		SkillInstance.exitGameplayEvent-= new VoidDelegate(DeActivate); 
	}
}
