/*
 * Every few enemy attacks, plays a charge animation and then resets the cooldowns of all player
 * monsters. PerformEnemyAttackFunc counts only the attacks made while the enemy is neither frozen
 * nor dead. When the count reaches _everyNRound, it starts DisplayEffect on the shared coroutine
 * runner and raises the shared enemy-attack wait time so the sequence can finish.
 * EndWholeRoundFunction clears that wait at round end, and Save and Load carry the counter.
 */
using UnityEngine;
using System.Collections;

public class ChargePlayerSkill_EA:EnemyAttribute {
	
	EnemyInstance _enemyInstance;
	int _everyNRound;
	int roundPassed;
	Material effectMat;
	Transform enemyEffectT;
	
	GameObject chargeEffectPerfab=Resources.Load("ChargePlayerSkill_EA/ChargeEffect") as GameObject;
	GameObject magicCyclePerfab=Resources.Load("ChargePlayerSkill_EA/MagicCycle") as GameObject;


	public ChargePlayerSkill_EA(int everyNRound=0){
		_everyNRound=everyNRound;
	}
	
	public override void Activate (EnemyInstance enemyInstance){
		enemyInstance.DisplayBossIcon (IconIndex.ICON097);
		_enemyInstance=enemyInstance;
		_enemyInstance.dieEvent+= new VoidDelegate(DeActivate);
		SkillInstance.exitGameplayEvent+= new VoidDelegate(DeActivate);
		SkillInstance.endWholeRoundEvent+=new VoidDelegate(EndWholeRoundFunction);
		SkillInstance.performEnemyAttackEvent+=new VoidDelegate(PerformEnemyAttackFunc);
	}
	
	public void DeActivate(){
		if(_enemyInstance.mData.haveEvolution){
			return;
		}
		SkillInstance.endWholeRoundEvent-= new VoidDelegate(EndWholeRoundFunction);
		SkillInstance.performEnemyAttackEvent-=new VoidDelegate(PerformEnemyAttackFunc);
	}

	void PerformEnemyAttackFunc(){
		if(_enemyInstance.haveFreezeStatus || _enemyInstance.mData.mCurrentHP<=0){
			return;
		}
		roundPassed++;
		// With _everyNRound at 0 or 1, the check passes on every counted attack.
		if(roundPassed>=_everyNRound){
			roundPassed=0;
			CoroutineControl.instance.StartCoroutine(DisplayEffect());
			// 1.6 seconds covers DisplayEffect's waits of 1 + 0.3 + 0.3 seconds; a longer wait
			// already set elsewhere is kept.
			if(Labyrinth.waitToPerformEnemyAttackTime<1.6f){
				Labyrinth.waitToPerformEnemyAttackTime=1.6f;
			}
		}
	}
	
	IEnumerator DisplayEffect(){
		GameObject go = (GameObject)Instantiate(magicCyclePerfab, _enemyInstance.shadowGO.transform.position, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
		go.transform.Translate(0, 0.1f, -0.6f);
		go.GetComponent<ChargeMagicCycle>().Init(_enemyInstance.mData.widthPortion, _enemyInstance.mData.heightPortion);
		yield return new WaitForSeconds(1f);

		// Holds one charge effect per player monster, at the same index as in LevelPlayerMonster,
		// so the second loop can end each one.
		GameObject[] chargeEffect = new GameObject[6];
		for(int i = 0 ;i < Labyrinth.LevelPlayerMonster.Count ; i ++)
		{
			chargeEffect[i] = Instantiate(chargeEffectPerfab, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.identity) as GameObject;
			chargeEffect[i].transform.Translate(0, 0, -2);
			chargeEffect[i].GetComponent<ChargeEffectControl>().Init(Labyrinth.LevelPlayerMonster[i].mData.mElement);
		}
		yield return new WaitForSeconds(0.3f);
		for(int i= 0 ; i < Labyrinth.LevelPlayerMonster.Count ;i ++)
		{
			chargeEffect[i].GetComponent<ChargeEffectControl>().DestroyEffect();
		}
		yield return new WaitForSeconds(0.3f);
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i ++)
		{
			Labyrinth.LevelPlayerMonster[i].MakeCDZeroWithEffect();
		}
	}
	
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// Writes a marker of 1 and then the round counter, advancing the shared counter by two.
		saveArray[saveArrayCounter++]=1;
		saveArray[saveArrayCounter++]=roundPassed;
	}
	public override void Load (int[] saveArray){
		if(saveArray==null){
			roundPassed=0;
		}else{
			// A null array means nothing was saved, so counting restarts from zero; otherwise the
			// counter is read from the first element given.
			roundPassed=saveArray[0];
		}
	}
	
	void EndWholeRoundFunction(){
		Labyrinth.waitToPerformEnemyAttackTime=-1;
	}
}
