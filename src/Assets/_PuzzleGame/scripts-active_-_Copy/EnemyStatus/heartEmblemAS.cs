/*
 * Builds a status that scales player monsters' healing: the skill passes a new heartEmblemASStatus
 * to EnemyStatus.AddToAll, and when that status activates it multiplies every player monster's
 * mRecoverMultiplier by the stored value and subscribes to the combo and round events. Eating a
 * heart combo sets a flag that each round start checks and clears; a round that starts with the
 * flag unset sets turnLeft to -1, and DeActivate divides the multiplier back out. Save and the
 * int[] constructor carry the id and multiplier as hundredths.
 */
using UnityEngine;

public class heartEmblemAS : EnemyStatusActiveSkill {
	
	float maxMultiplierMinusOne;

	public heartEmblemAS(float maxMultiplier, int id)
	{
		_grouping = StackGroupIdx.StackGroupIdx25;
		_id = id;
		// The argument is stored unchanged and Activate uses it as the whole multiplier, with no
		// one added back.
		maxMultiplierMinusOne = maxMultiplier;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonserInstance)
	{
		EnemyStatus.AddToAll(new heartEmblemASStatus(maxMultiplierMinusOne, _id), null);
	}
}

public class heartEmblemASStatus : EnemyStatus
{
	float maxMultiplierMinusOne;
	bool haveEatenHeart = false;

	public heartEmblemASStatus(float maxMultiplierMinusOne, int id)
	{
		this.id = id;
		this.maxMultiplierMinusOne = maxMultiplierMinusOne;
	}

	public heartEmblemASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// Reading starts at the id, so the caller must already have consumed the type index that
		// Save writes first.
		id = saveArray[saveArrayCounter++];
		// Save truncates to hundredths, so 1.257 is written as 125 and read back as 1.25.
		maxMultiplierMinusOne = saveArray[saveArrayCounter++]/100f;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		iconIndex = IconIndex.heartEmblemAS;
		
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		// The large count keeps the status alive until the heart check sets -1. The int[]
		// constructor does not set turnLeft and relies on this line.
		turnLeft = 999999;
		grouping = StackGroupIdx.StackGroupIdx25;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= maxMultiplierMinusOne;
		}
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
	}
	
	public override void DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			// This divides by the same value Activate multiplied by, so it must run once per
			// Activate and the value must be nonzero to restore the original multiplier.
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= maxMultiplierMinusOne;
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
		// The flag is cleared every round, so each round needs its own heart combo.
		haveEatenHeart = false;
	}
	
	public override EnemyStatus New()
	{
		// The copy starts with haveEatenHeart false and gets turnLeft from its own Activate.
		return new heartEmblemASStatus(maxMultiplierMinusOne, id);
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.heartEmblemASStatusIdx;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)(maxMultiplierMinusOne*100f);
	}
}
