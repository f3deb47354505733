/*
 * Rebuilt from a save array whose type tag has already been read. While active, it adds its
 * per-runestone share to the magnitude bonus that each dissolved group passes along the eat-combo
 * event. Save writes tag 23, then the fields in the order the constructor reads them.
 */
using UnityEngine;

// Player status: every runestone dissolved adds the given share to the attack of its group.
public class AddEatGemAttackStatus : PlayerStatus
{
	float _percentPerGem;

	public AddEatGemAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// Stored in hundredths: 25 becomes 0.25, and Save multiplies back, dropping any finer
		// fraction.
		_percentPerGem = saveArray[saveArrayCounter++] / 100f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON142;
		grouping = 53;
		SkillInstance.eatComboEvent += EatComboFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		additonalPercentToMagnitude += _percentPerGem;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 23;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_percentPerGem * 100);
		saveArray[saveArrayCounter++] = id;
	}
}
