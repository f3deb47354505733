// Enemy status (like heartEmblemASStatus): the enemy takes the given multiple of damage, and the emblem goes
// away after a round without combos.
public class comboEmblemASStatus : EnemyStatus
{
	EnemyInstance _enemyInstance;
	float _damageMultiplier;

	public comboEmblemASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// The id is read first, then the multiplier in whole percents, so 150 becomes 1.5. No
		// turns are saved, because Activate sets them.
		id = saveArray[saveArrayCounter++];
		_damageMultiplier = saveArray[saveArrayCounter++] / 100f;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON135;
		// A very large turn count, so the emblem lasts until StartProcessPlayerRoundFunc marks it.
		turnLeft = 999999;
		grouping = 61;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
	}

	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (enemyInstance == _enemyInstance)
		{
			// Applied to every hit on this enemy, whatever the attacker, element or testing flag:
			// with 1.5, 400 becomes 600.
			damage *= _damageMultiplier;
		}
	}

	void StartProcessPlayerRoundFunc()
	{
		// Uses the same test as the combo-streak status: fewer than two shown combos counts as no
		// combo.
		if (Puzzle.comboTextDisplayNum < 2)
		{
			turnLeft = -1; //remove
		}
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 31;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)(_damageMultiplier * 100f);
	}
}
