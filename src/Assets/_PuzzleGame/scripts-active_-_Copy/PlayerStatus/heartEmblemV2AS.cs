/*
 * The player-status form of the heart emblem: the skill stores its multiplier minus one and adds a
 * heartEmblemV2ASStatus through SkillInstance.lab.AddStatus. On activation the status multiplies
 * every player monster's mRecoverMultiplier by the stored value plus one. It ends itself by
 * setting turnLeft to -1 at a round start if no heart combo was eaten since the previous round
 * start. DeActivate divides the same factor back out.
 */
using UnityEngine;

public class heartEmblemV2AS : PlayerStatusActiveSkill {

	float maxMultiplierMinusOne;

	public heartEmblemV2AS(float maxMultiplier, int id)
	{
		_grouping = StackGroupIdx.StackGroupIdx30;
		_id = id;
		// The value is stored minus one, and Activate and DeActivate add the one back, so 1.5 is
		// kept as 0.5 and scales recovery by 1.5.
		maxMultiplierMinusOne = maxMultiplier - 1;
	}

	public override void Activate(PlayerMonsterInstance playerMonserInstance)
	{
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		SkillInstance.lab.AddStatus(new heartEmblemV2ASStatus(maxMultiplierMinusOne, _id), true);
	}
}

public class heartEmblemV2ASStatus : PlayerStatus
{
	float maxMultiplierMinusOne;
	bool haveEatenHeart = false;

	public heartEmblemV2ASStatus(float maxMultiplierMinusOne, int id)
	{
		this.id = id;
		this.maxMultiplierMinusOne = maxMultiplierMinusOne;
	}

	public heartEmblemV2ASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		id = saveArray[saveArrayCounter++];
		// The minus-one value is saved as truncated hundredths, so 0.5 is written as 50 and read
		// as 0.5. The id comes first because Save's type index is consumed before this constructor
		// runs.
		maxMultiplierMinusOne = saveArray[saveArrayCounter++]/100f;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.heartEmblemAS;
		// turnLeft is effectively unlimited, so the heart check ends the status. The int[]
		// constructor relies on this line to set turnLeft.
		turnLeft = 999999;
		grouping = StackGroupIdx.StackGroupIdx30;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= (maxMultiplierMinusOne + 1);
		}
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
	}
	
	public override void DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= (maxMultiplierMinusOne + 1);
		}
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == Element.HEART)
		{
			haveEatenHeart = true;
		}
	}

	void StartProcessPlayerRoundFunc()
	{
		if (!haveEatenHeart)
		{
			turnLeft = -1; //remove
		}
		// The flag is reset so each round needs a fresh heart combo.
		haveEatenHeart = false;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.heartEmblemV2ASStatusIdx;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)(maxMultiplierMinusOne*100f);
	}
}
