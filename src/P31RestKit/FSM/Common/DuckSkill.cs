/*
 * Once GetEvent hooks ReduceLeaderCD to a SO_ChanceToResetCDImmediately outcome, each raised event
 * lowers the cooldown of the monster at index 0 by one round.
 */
using UnityEngine;
using System.Collections.Generic;

public class DuckSkill : PartySkill
{
	public DuckSkill()
	{
	}


	#region PartySkill implementation
	
	public override void Activate (int num, List<int> cardIDs, int id)
	{
		this.id = id;
	}
	
	public override void DeActivate ()
	{	
	}

	public void GetEvent(SkillOutcome skillOutcome)
	{
		((SO_ChanceToResetCDImmediately)skillOutcome).eventCalledWhenConditionMet += ReduceLeaderCD;
	}

	void ReduceLeaderCD()
	{
		// A cooldown already at zero is left alone; reaching zero plays the reset effect.
		if (Labyrinth.LevelPlayerMonster[0].mData.currentActiveSkillRound != 0)
		{
			Labyrinth.LevelPlayerMonster[0].mData.currentActiveSkillRound --;

			if (Labyrinth.LevelPlayerMonster[0].mData.currentActiveSkillRound == 0)
			{
				Labyrinth.LevelPlayerMonster[0].MakeCDZeroWithEffect();
			}
		}
	}

	#endregion
}
