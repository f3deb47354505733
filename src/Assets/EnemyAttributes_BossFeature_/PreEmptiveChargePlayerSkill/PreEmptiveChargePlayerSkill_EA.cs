/*
 * When battle starts, plays a timed sequence: a magic circle at the enemy's shadow, then one
 * element-coloured charge effect per party monster. The charge effects are removed after 0.3
 * seconds. After another 0.3 seconds every party monster's cooldown is set to zero, and control
 * returns.
 */
using UnityEngine;
using System.Collections;

public class PreEmptiveChargePlayerSkill_EA:PreEmptive_EA 
{
	/// <summary>
	/// These field initializers load both prefabs each time an instance is constructed.
	/// </summary>
	private GameObject chargeEffectPerfab = Resources.Load("ChargePlayerSkill_EA/ChargeEffect") as GameObject;
	private GameObject magicCyclePerfab = Resources.Load("ChargePlayerSkill_EA/MagicCycle") as GameObject;

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
		enemyInstance.DisplayBossIcon(IconIndex.ICON097);
    }
	
	
	protected override void EnterBattleZoneFunction ()
	{				
		CoroutineControl.instance.StartCoroutine(DisplayEffect());
	}
	
	System.Collections.IEnumerator DisplayEffect()
	{
		GameObject go=GameObject.Instantiate(magicCyclePerfab,_enemyInstance.shadowGO.transform.position,Quaternion.identity) as GameObject;
		go.transform.Translate(0,0.1f,-0.6f);
		// The enemy's width and height portions are passed to the circle.
		go.GetComponent<ChargeMagicCycle>().Init(_enemyInstance.mData.widthPortion,_enemyInstance.mData.heightPortion);
		
        yield return new WaitForSeconds(1f);

		// Holds six slots, filled in party order by the loop below.
		GameObject[] chargeEffect=new GameObject[6];
		
		for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++)
		{
			chargeEffect[i]=GameObject.Instantiate(chargeEffectPerfab,Labyrinth.LevelPlayerMonster[i].myT.position,Quaternion.identity) as GameObject;
			chargeEffect[i].transform.Translate(0,0,-1);
			chargeEffect[i].GetComponent<ChargeEffectControl>().Init(Labyrinth.LevelPlayerMonster[i].mData.mElement);
		}
		
        yield return new WaitForSeconds(0.3f);

		for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++)
			chargeEffect[i].GetComponent<ChargeEffectControl>().DestroyEffect();
		

        yield return new WaitForSeconds(0.3f);
		
		// Cooldowns are cleared only after both effect phases, just before the input blocker is
		// lifted.
		for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++)
			Labyrinth.LevelPlayerMonster[i].MakeCDZeroWithEffect();
		
		ReturnControlToPlayer();
	}
}
