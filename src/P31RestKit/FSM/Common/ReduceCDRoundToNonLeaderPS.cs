/*
 * Shortens party monsters' total active-skill cooldown by the constructor amount, keeping it at
 * least 1 and lowering the current count to the new total.
 */
using UnityEngine;

public class ReduceCDRoundToNonLeaderPS : PartySkill
{
	private int _cdReduced;

	public ReduceCDRoundToNonLeaderPS(int cdReduced)
	{
		_cdReduced = cdReduced;
	}

	#region PartySkill implementation

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;

		// Index 0 and the last index are skipped; with 5 monsters only indices 1 to 3 change.
		for (int i = 1; i < Labyrinth.LevelPlayerMonster.Count - 1; i++)
		{
			Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound -= _cdReduced;

			// Example: total 4 reduced by 5 gives -1, raised to 1; a current count of 3 then drops
			// to 1.
			if (Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound < 1)
			{
				Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound = 1;
			}

			if (Labyrinth.LevelPlayerMonster[i].mData.currentActiveSkillRound > Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound)
			{
				Labyrinth.LevelPlayerMonster[i].mData.currentActiveSkillRound = Labyrinth.LevelPlayerMonster[i].mData.totalActiveSkillRound;
			}
		}
	}

	public override void DeActivate()
	{

	}

	#endregion
}
