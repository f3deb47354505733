// Enemy status: the enemy takes the given element, and attacks of the element that beats it deal the given share more damage.
public class ChangeEnemyElementAndIncreaseOppositeDamageStatus : ChangeEnemyElementStatus
{
	float _increasePercent;

	public ChangeEnemyElementAndIncreaseOppositeDamageStatus(int[] saveArray, ref int saveArrayCounter) : base(saveArray, ref saveArrayCounter)
	{
		// Read after the base fields, as Save writes it last: 50 becomes 0.5.
		_increasePercent = saveArray[saveArrayCounter++] / 100f;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		base.Activate(enemyInstance);
		// Replaces the grouping 46 that the base Activate just set.
		grouping = 49;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}

	public override void DeActivate()
	{
		base.DeActivate();
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}

	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		// Compares against the status's element, and only for this enemy: a 1000 hit with 0.5
		// becomes 1500.
		if (enemyInstance == _enemyInstance && Element.IsBetterThan(element, _element))
		{
			damage *= 1 + _increasePercent;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 19;
		SaveElementTurnAndId(saveArray, ref saveArrayCounter);
		saveArray[saveArrayCounter++] = (int)(_increasePercent * 100);
	}
}
