// Enemy status: a bubble keeps a share of every damage the enemy takes, and when the status runs out it
// bursts, dealing all it kept to the enemy.
public class BubbleBurstStatus : EnemyStatus
{
	EnemyInstance _enemyInstance;
	float _keepPercent;
	/// <summary>
	/// Saved as a whole number, so any fraction is lost across a save.
	/// </summary>
	float keptDamage;
	/// <summary>
	/// Set before the burst so the burst's own hit is not kept back into the bubble.
	/// </summary>
	bool bursting;

	public BubbleBurstStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// Stored in thousandths: 250 becomes 0.25.
		_keepPercent = saveArray[saveArrayCounter++] / 1000f;
		keptDamage = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON131;
		grouping = 40;
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
	}

	void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		if (enemyInstance == _enemyInstance && !bursting)
		{
			// With _keepPercent 0.25, a 400 hit adds 100; the hit itself is not reduced here.
			keptDamage += damage * _keepPercent;
		}
	}

	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
	{
		// Bursts only on a round where the base call returns true, and passes that result on.
		if (!base.FunctionCalledEachEndRound(enemyInstance))
		{
			return false;
		}
		if (keptDamage > 0)
		{
			bursting = true;
			Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(keptDamage, 0, null, false, null, true, true), enemyInstance);
			// A burst that leaves the enemy waiting to die starts its death coroutine here.
			if (enemyInstance.waitingToDie)
			{
				CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.3f));
			}
		}
		return true;
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 10;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_keepPercent * 1000);
		saveArray[saveArrayCounter++] = (int)keptDamage;
		saveArray[saveArrayCounter++] = id;
	}
}
