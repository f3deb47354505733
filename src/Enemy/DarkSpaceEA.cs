// While the enemy lives the board is dark: at the end of every round all runestones turn face down, and they
// show again only when the player lets go of the runestone being moved.
public class DarkSpaceEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON107);
		SkillInstance.endWholeRoundEvent += Hide;
		SkillInstance.fingerUpEvent += Show;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.endWholeRoundEvent -= Hide;
		SkillInstance.fingerUpEvent -= Show;
		SkillInstance.exitGameplayEvent -= DeActivate;
		Show();
	}

	void Hide()
	{
		SetHided(true);
	}

	void Show()
	{
		SetHided(false);
	}

	static void SetHided(bool hided)
	{
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			Puzzle.puzzleGems[i].isHided = hided;
			Puzzle.puzzleGems[i].UpdateAppearance();
		}
	}
}
