/*
 * Defers party damage and healing. While turnLeft is at least 1, each attack adds every player
 * monster's aim power and the healing display's aim value into running totals. When turnLeft is 1,
 * the totals are added onto the aim powers and healed. The skill adds the status through
 * SkillInstance.lab.AddStatus, and Activate and DeActivate subscribe and unsubscribe the two
 * attack-phase handlers. Save writes turns, id, one total per monster and the heal total, and the
 * int[] constructor reads them back in that order.
 */
using UnityEngine;

public class AccumulateAttackToNextRoundAS : PlayerStatusActiveSkill {

	public AccumulateAttackToNextRoundAS(int numOfTurn, int id)
	{
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = StackGroupIdx.StackGroupIdx24;
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		SkillInstance.lab.AddStatus(new AccumulateAttackToNextRoundASStatus(_numOfTurn, _id), true);
	}
}

public class AccumulateAttackToNextRoundASStatus : PlayerStatus
{
	/// <summary>
	/// This is indexed like Labyrinth.LevelPlayerMonster and sized from its Count at construction,
	/// so the team size must stay the same while the status lives.
	/// </summary>
	int [] accumulatedDamage;
	int accumulatedHeal;

	public AccumulateAttackToNextRoundASStatus(int numOfTurn, int id)
	{
		turnLeft = numOfTurn;
		this.id = id;
		accumulatedDamage = new int[Labyrinth.LevelPlayerMonster.Count];
	}
	
	public AccumulateAttackToNextRoundASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		// Exactly Count damage entries are read, so the party must have as many monsters as when
		// Save ran, or the heal total is read from the wrong slot.
		accumulatedDamage = new int[Labyrinth.LevelPlayerMonster.Count];
		for (int i = 0; i < accumulatedDamage.Length; i++)
		{
			accumulatedDamage[i] = saveArray[saveArrayCounter++];
		}
		accumulatedHeal = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.AccumulateAttackToNextRoundAS;
		grouping = StackGroupIdx.StackGroupIdx24;
		SkillInstance.performPlayerAttack1Event += PerformPlayerAttack1Func;
		SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Func;
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttack1Event -= PerformPlayerAttack1Func;
		SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Func;
	}

	public void PerformPlayerAttack1Func()
	{
		// Only the final turn releases the totals: a monster with 300 accumulated gets 300 added
		// to its aim power, and the attack is marked delayed.
		if(turnLeft == 1)
		{
			for(int i = 0 ; i < accumulatedDamage.Length ; i++)
			{
				Labyrinth.LevelPlayerMonster[i].mText.myR.enabled = true;
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower += accumulatedDamage[i];
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
			}
			
			Labyrinth.playerHealingDisplayHandler.GetHeal(accumulatedHeal, false, false);
			Labyrinth.delayPlayerAttack = true;
		}
	}

	public void PerformPlayerAttack3Func()
	{
		if(turnLeft >= 1)
		{
			for (int i = 0; i < accumulatedDamage.Length; i++) 
			{
				// The int cast drops fractions on each addition, so an aim power of 150.7 adds
				// 150.
				accumulatedDamage[i] += (int)Labyrinth.LevelPlayerMonster[i].mData.mAimPower;
			}
			accumulatedHeal += (int)Labyrinth.playerHealingDisplayHandler.aimDisplay;
		}
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.AccumulateAttackToNextRoundASStatusIdx;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		for (int i = 0; i < accumulatedDamage.Length; i++)
		{
			saveArray[saveArrayCounter++] = accumulatedDamage[i];
		}
		saveArray[saveArrayCounter++] = accumulatedHeal;
	}
}
