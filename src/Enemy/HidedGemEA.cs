using UnityEngine;

// While the enemy lives, each runestone that drops in place of a dissolved one has the given chance to come
// face down, up to the given number of hidden runestones on the board.
public class HidedGemEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	float _hideChance;
	int _maxHided;

	public HidedGemEA(float hideChance, int maxHided)
	{
		_hideChance = hideChance;
		_maxHided = maxHided;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON113);
		SkillInstance.eatComboEvent += EatComboFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			if (Puzzle.puzzleGems[i].isHided)
			{
				Puzzle.puzzleGems[i].isHided = false;
				Puzzle.puzzleGems[i].UpdateAppearance();
			}
		}
	}

	// the dissolved runestones are the ones that drop again with a new element
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		for (int i = 0; i < numEaten; i++)
		{
			eatenGem[i].isHided = false;
		}
		int hided = 0;
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			if (Puzzle.puzzleGems[i].isHided)
			{
				hided++;
			}
		}
		for (int i = 0; i < numEaten && hided < _maxHided; i++)
		{
			if (RandLib.Range(0f, 1f, 1) < _hideChance)
			{
				eatenGem[i].isHided = true;
				hided++;
			}
		}
	}
}
