// Player status put on by PoisonEA: each enemy round the player loses a share of the maximum HP (down to
// 1 HP unless canKill), as long as an enemy with PoisonEA lives.
public class PoisonEAStatus : PlayerStatus
{
	/// <summary>
	/// A fixed id used by every status of this kind. It is set in both constructors rather than
	/// read from the save.
	/// </summary>
	public const int ID = -12;
	float _damagePercent;
	bool _canKill;

	public PoisonEAStatus(float damagePercent, bool canKill)
	{
		_damagePercent = damagePercent;
		_canKill = canKill;
		id = ID;
	}

	public PoisonEAStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// The share is saved in thousandths: 50 reads as 0.05, which is 5% of max HP each enemy
		// round.
		_damagePercent = saveArray[saveArrayCounter++] / 1000f;
		_canKill = saveArray[saveArrayCounter++] == 1;
		id = ID;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON005;
		// Turns are not saved and are set to 99 here. FunctionCalledEachEndRound ends the status
		// once no poisoner remains.
		turnLeft = 99;
		grouping = 42;
	}

	public override void FunctionCalledEachEnemyRound(ref float delayTime)
	{
		float damage = PlayerData.mMaxHP * _damagePercent;
		// Without canKill, a tick that would kill leaves 1 HP: at 40 HP, a 100 tick becomes 39. At
		// 1 HP it becomes 0 and is skipped below.
		if (!_canKill && damage >= PlayerData.mCurrentHP)
		{
			damage = PlayerData.mCurrentHP - 1;
		}
		if (!PoisonerAlive() || damage <= 0)
		{
			return;
		}
		AudioController.sfx.Play(Sound1.instance.poisonEachRound);
		Labyrinth.instance.MinusPlayerHP(-damage);
		// The caller's delay is raised to at least 0.5 seconds but never lowered.
		if (delayTime < 0.5f)
		{
			delayTime = 0.5f;
		}
	}

	public override bool FunctionCalledEachEndRound()
	{
		if (PoisonerAlive())
		{
			return false;
		}
		// The status deactivates itself and returns true only when no poisoner remains.
		DeActivate();
		return true;
	}

	static bool PoisonerAlive()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			// Only isDead is checked, so an enemy that is waiting to die still keeps the poison
			// going.
			if (!Labyrinth.BattleZoneEnemy[i].isDead && Labyrinth.BattleZoneEnemy[i].mData.enemyAttribute is PoisonEA)
			{
				return true;
			}
		}
		return false;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 12;
		saveArray[saveArrayCounter++] = (int)(_damagePercent * 1000);
		saveArray[saveArrayCounter++] = _canKill ? 1 : 0;
	}
}
