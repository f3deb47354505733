// Enemy status: a share of every damage the enemy takes ripples on to all the other enemies.
public class RippleStatus : EnemyStatus
{
	/// <summary>
	/// A static guard shared by every RippleStatus. Any hurt event raised during a ripple is
	/// ignored by all of them, so ripples do not chain between rippled enemies.
	/// </summary>
	static bool rippling;
	EnemyInstance _enemyInstance;
	float _ripplePercent;

	public RippleStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		// Saved in thousandths: 250 reads as 0.25, so a 1000 hit sends 250 to each other enemy.
		_ripplePercent = saveArray[saveArrayCounter++] / 1000f;
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON130;
		grouping = 39;
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
	}

	void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		// The event fires for every hurt enemy, so only the stored enemy ripples.
		if (enemyInstance != _enemyInstance || rippling)
		{
			return;
		}
		rippling = true;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance other = Labyrinth.BattleZoneEnemy[i];
			// Skips the source and any enemy that is dead, dying or hidden.
			if (other != _enemyInstance && !other.isDead && !other.waitingToDie && !other.hided)
			{
				Labyrinth.DoSingleAttackPredit(other.Hurt(damage * _ripplePercent, element, attacker, false, null, true, true), other);
				// Death is started here only outside the puzzle round.
				if (other.waitingToDie && !Puzzle.duringPuzzleRound)
				{
					CoroutineControl.instance.StartCoroutine(other.Die(0.5f));
				}
			}
		}
		// The guard is cleared only after the loop has gone through every enemy.
		rippling = false;
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 9;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_ripplePercent * 1000);
		saveArray[saveArrayCounter++] = id;
	}
}
