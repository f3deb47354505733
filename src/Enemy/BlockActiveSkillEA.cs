// While the enemy lives, none of the player's active skills can be used.
public class BlockActiveSkillEA : EnemyAttribute
{
	EnemyInstance _enemyInstance;

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON030);
		// Only touches the monsters in LevelPlayerMonster at the moment of activation.
		SetCanUseSkill(false);
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		// Sets canUseSkill back to true for every monster in the list.
		SetCanUseSkill(true);
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	static void SetCanUseSkill(bool canUseSkill)
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].canUseSkill = canUseSkill;
		}
	}
}
