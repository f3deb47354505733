// Player status: for the given number of rounds the enemies' attack countdowns stop and nothing they do hurts the player.
public class RemoveAllCDAndDamageStatus : PlayerStatus
{
	public RemoveAllCDAndDamageStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON137;
		grouping = 44;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Every negative damage is cut to zero whatever its source or flags. Zero and positive
		// values pass unchanged.
		if (damage < 0)
		{
			damage = 0;
		}
	}

	public override void FunctionCalledEachEnemyRound(ref float delayTime)
	{
		// Called on every battle-zone enemy without checking isDead or hided.
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			Labyrinth.BattleZoneEnemy[i].AddRoundNonRepeat(true);
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes type code 14, then turns and id, matching the loading constructor.
		saveArray[saveArrayCounter++] = 14;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
