// Player status: the combos of the rounds under the status add up, and each round the team's attack also
// gains the combo bonus of all the combos saved before it.
public class SaveComboStatus : PlayerStatus
{
	int savedCombo;

	public SaveComboStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		savedCombo = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON149;
		grouping = 70;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}

	void PerformPlayerAttackFunc()
	{
		if (savedCombo > 0)
		{
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0)
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= 1 + Puzzle.comboDamageMultiplier * savedCombo;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
			}
			Labyrinth.delayPlayerAttack = true;
		}
		savedCombo += Puzzle.comboTextDisplayNum;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 40;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = savedCombo;
		saveArray[saveArrayCounter++] = id;
	}
}
