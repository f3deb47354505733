// Enemy status: the enemy is turned to the player's side; its attacks heal the player instead of hurting.
public class TurnEnemyStatus : EnemyStatus
{
	/// <summary>
	/// Set in Activate, so a clone from New gets its own enemy once it is activated.
	/// </summary>
	EnemyInstance _enemyInstance;

	public TurnEnemyStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON129;
		grouping = 38;
		// Runs on the third alter event, the same event ReturnAttackAndHpOverPercentNoDieState
		// uses for its survive clamp.
		SkillInstance.alterToPlayerDamage3Event += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamage3Event -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Only hits from this enemy are flipped: -300 becomes +300. Hits from other enemies and
		// non-negative values pass unchanged.
		if (enemyInstance == _enemyInstance && damage < 0)
		{
			damage = -damage;
		}
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 8;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
