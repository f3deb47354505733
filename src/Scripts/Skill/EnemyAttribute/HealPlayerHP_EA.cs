/*
 * Every few enemy attacks, heals the player by a fixed amount through a timed effect sequence.
 * PerformEnemyAttackFunc counts the attacks made while the enemy is neither frozen nor dead. When
 * the count reaches _everyNRound, it raises the shared attack wait time and starts HealPlayer.
 * HealPlayer holds the end of the whole round through blockEndWholeRoundCounter until it finishes.
 * EndWholeRoundFunction clears the wait, and Save and Load keep the counter.
 */
using UnityEngine;
using System.Collections;

public class HealPlayerHP_EA:EnemyAttribute {

	EnemyInstance _enemyInstance;
	float _amount;
	int _everyNRound;
	int roundPassed;
	Transform effectT;


	public HealPlayerHP_EA(float amount, int everyNRound){
		_amount=amount;
		_everyNRound=everyNRound;
	}

	public override void Activate (EnemyInstance enemyInstance){
		enemyInstance.DisplayBossIcon (IconIndex.ICON098);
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
		if(roundPassed>=_everyNRound){
			roundPassed=0;
			if(Labyrinth.waitToPerformEnemyAttackTime<2){
				Labyrinth.waitToPerformEnemyAttackTime=2;
			}
			CoroutineControl.instance.StartCoroutine(HealPlayer());
		}
	}

	IEnumerator HealPlayer(){
		// This increment is paired with the decrement at the end, so round end is held for the
		// sequence's 0.1 + 0.6 + 0.3 + 0.3 + 0.5 + 0.3 = 2.1 seconds.
		Labyrinth.blockEndWholeRoundCounter++;
		yield return new WaitForSeconds(0.1f);

		// The cap is stored back into _amount, so later heals also use the capped value.
		if(_amount>PlayerData.mMaxHP){
			_amount=PlayerData.mMaxHP;
		}

		effectT=((GameObject)Instantiate(Resources.Load("BossResources/HealHP_EA_Effect"), _enemyInstance.monsterFaceT.position+new Vector3(0, -_enemyInstance.height/2, 0), Quaternion.identity)).transform;
		GameObject effect1=(GameObject)Instantiate(Resources.Load("HelpPlayerRecover1")
		                                           , new Vector3(2, -1,0 ), Quaternion.identity);
		GameObject effect2=(GameObject)Instantiate(Resources.Load("HelpPlayerRecover2")
		                                           , Labyrinth.newHPBar.decor_Sprite.transform.position+new Vector3(0, 0, -10), 
		                                           Quaternion.identity);

		// UpdateEffectScale grows effectT every frame until it is unsubscribed just before the
		// counter is released.
		UpdateControl.myEvent+=UpdateEffectScale;
		yield return new WaitForSeconds(0.6f);
		// The heal is shown in three equal ticks, so an amount of 900 displays as 300 three times;
		// the full amount goes to ApplyEffectToPlayer once, below.
		Labyrinth.playerHealingDisplayHandler.GetHeal(_amount/3, false, true);

		yield return new WaitForSeconds(0.3f);
		Labyrinth.playerHealingDisplayHandler.GetHeal(_amount/3, false, true);
		yield return new WaitForSeconds(0.3f);
		Labyrinth.playerHealingDisplayHandler.GetHeal(_amount/3, false, true);

		yield return new WaitForSeconds(0.5f);
		effect1.particleSystem.Stop();
		ParticleSystem[] psList=effect2.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in psList){
			ps.Stop();
		}
		GameObject.Destroy(effect1, 2f);
		GameObject.Destroy(effect2, 1);
		Labyrinth.instance.ApplyEffectToPlayer(_amount, true);

		yield return new WaitForSeconds(0.3f);
		Labyrinth.playerHealingDisplayHandler.EndDisplay(null);
		GameObject.Destroy(effectT.gameObject);
		UpdateControl.myEvent-=UpdateEffectScale;
		Labyrinth.blockEndWholeRoundCounter--;
	}

	void UpdateEffectScale(){
		// The per-frame factor is 1 + widthPortion/6 times the frame time: with widthPortion 3 and
		// a 0.02 s frame, the scale is multiplied by 1.01.
		effectT.localScale*=1+_enemyInstance.mData.widthPortion/6*Time.deltaTime;
	}
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++]=1;
		saveArray[saveArrayCounter++]=roundPassed;
	}
	public override void Load (int[] saveArray){
		if(saveArray==null){
			roundPassed=0;
		}else{
			roundPassed=saveArray[0];
		}
	}

	void EndWholeRoundFunction(){
		Labyrinth.waitToPerformEnemyAttackTime=-1;
	}
}
