// Player status: the lower the player's HP, the stronger the team's attack, up to the given increase at no HP.
public class LessBloodMoreAttackStatus : PlayerStatus
{
	/// <summary>
	/// The increase at zero HP as a fraction, loaded from whole percents, so 50 becomes 0.5.
	/// </summary>
	float _maxIncrease;

	public LessBloodMoreAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		_maxIncrease = saveArray[saveArrayCounter++] / 100f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON140;
		grouping = 50;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}

	void PerformPlayerAttackFunc()
	{
		// At full HP the multiplier is 1. At 0 HP it is 1 + _maxIncrease, for example 1.5 with a
		// stored 50.
		float multiplier = 1 + _maxIncrease * (1 - PlayerData.mCurrentHP / PlayerData.mMaxHP);
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Only monsters attacking this round are boosted. The multiplier applies on every
			// player attack while the status lasts.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= multiplier;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
			}
		}
		Labyrinth.delayPlayerAttack = true;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 20;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_maxIncrease * 100);
		saveArray[saveArrayCounter++] = id;
	}
}
