/*
 * While active, it handles each dissolved group of a non-heart element. It works out that group's
 * charge power and gives it to every team monster of another element. Save writes tag 23's
 * neighbour 17, then the turns and id in the constructor's order.
 */
using UnityEngine;

// Player status: runestones of every element (not hearts) also charge each monster of another element, as if
// they were of its own element.
public class AllElementAlsoActAsMonsterElementStatus : PlayerStatus
{
	public AllElementAlsoActAsMonsterElementStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON139;
		grouping = 47;
		SkillInstance.eatComboEvent += EatComboFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == Element.HEART)
		{
			return;
		}
		// Five runestones, one enhanced, percent 1 and no bonus give ((5-3)*0.25 +
		// lv2GemComboFactor + 0 + 1) * 1, which is 1.5 plus the enhanced factor.
		float power = ((numEaten - 3) * 0.25f + numEatenLv2 * Labyrinth.lv2GemComboFactor + numEaten * additonalPercentToMagnitude + 1) * percent;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Monsters of the group's own element get nothing from this handler.
			if (Labyrinth.LevelPlayerMonster[i].mData.mElement != element)
			{
				Labyrinth.LevelPlayerMonster[i].GainPower(power);
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 17;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
