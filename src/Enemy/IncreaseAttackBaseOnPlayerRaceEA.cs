// The enemy's attacks deal 50% more damage for each of the player's monsters of the given race.
public class IncreaseAttackBaseOnPlayerRaceEA : EnemyAttribute
{
	const float increasePerMonster = 0.5f;
	EnemyInstance _enemyInstance;
	int _race;

	public IncreaseAttackBaseOnPlayerRaceEA(int race)
	{
		_race = race;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		enemyInstance.DisplayBossIcon(IconIndex.ICON104);
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}

	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.exitGameplayEvent -= DeActivate;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Damage flagged with ignoreIncreaseDamage, and damage from other enemies, is left
		// unchanged.
		if (enemyInstance != _enemyInstance || ignoreIncreaseDamage)
		{
			return;
		}
		// Recounted on every hit, so a change in the player's team is picked up at once.
		int count = 0;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.race == _race)
			{
				count++;
			}
		}
		// Example: two monsters of the race give 1 + 0.5 x 2 = 2, which doubles the damage. With
		// none, the damage is multiplied by 1.
		damage *= 1 + increasePerMonster * count;
	}
}
