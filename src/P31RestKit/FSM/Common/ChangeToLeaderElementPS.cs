/*
 * Gives each party monster whose card id is in cardIDs the element of the monster at index 0,
 * updating its stored element, text color and border together.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeToLeaderElementPS : PartySkill 
{
	public ChangeToLeaderElementPS()
	{
	}


	#region PartySkill implementation

	public override void Activate (int num, List<int> cardIDs, int id)
	{
		this.id = id;

		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++)
		{
			for (int c = 0; c < cardIDs.Count; c ++)
			{
				// A monster matching several list entries just gets the same element again.
				if (cardIDs[c] == Labyrinth.LevelPlayerMonster[i].mData.mData.cardId)
				{
					Labyrinth.LevelPlayerMonster[i].mData.mElement = Labyrinth.LevelPlayerMonster[0].mData.mElement;
					Labyrinth.LevelPlayerMonster[i].mText.fixedColor = (Labyrinth.LevelPlayerMonster[0].mData.mElement);
					Labyrinth.LevelPlayerMonster[i].SetBorder(Labyrinth.LevelPlayerMonster[0].mData.mElement);
				}
			}
		}
	}

	public override void DeActivate ()
	{

	}

	#endregion
}
