// Player status: each round in a row with combos raises the team's attack by the given step; a round without
// combos brings it back to normal.
public class IncreaseAttackIfContinueComboStatus : PlayerStatus
{
	float _increasePerRound;
	/// <summary>
	/// The bonus built up so far, as a fraction. It is saved, so a reloaded battle keeps the
	/// streak.
	/// </summary>
	float currentIncrease;

	public IncreaseAttackIfContinueComboStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// Both values are saved as whole percents: 20 reads as 0.2. Save multiplies by 100 and
		// truncates with the int cast.
		_increasePerRound = saveArray[saveArrayCounter++] / 100f;
		currentIncrease = saveArray[saveArrayCounter++] / 100f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON138;
		grouping = 45;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}

	void PerformPlayerAttackFunc()
	{
		// Fewer than two shown combos counts as a round without combos, and the streak resets to
		// 0.
		if (Puzzle.comboTextDisplayNum < 2)
		{
			currentIncrease = 0;
			return;
		}
		// Example with a step of 0.2: the first combo round gives 0.2, a multiplier of 1.2. The
		// second gives 0.4, a multiplier of 1.4.
		currentIncrease += _increasePerRound;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Monsters with no attack power this round are skipped.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= 1 + currentIncrease;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
			}
		}
		Labyrinth.delayPlayerAttack = true;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 15;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_increasePerRound * 100);
		saveArray[saveArrayCounter++] = (int)(currentIncrease * 100);
		saveArray[saveArrayCounter++] = id;
	}
}
