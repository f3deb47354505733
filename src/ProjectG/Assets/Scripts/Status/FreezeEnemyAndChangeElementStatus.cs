// Enemy status: the enemy is frozen (its attack countdown stops) and takes the given element for the given number of rounds.
public class FreezeEnemyAndChangeElementStatus : ChangeEnemyElementStatus
{
	public FreezeEnemyAndChangeElementStatus(int[] saveArray, ref int saveArrayCounter) : base(saveArray, ref saveArrayCounter)
	{
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		base.Activate(enemyInstance);
		iconIndex = IconIndex.ICON126;
		grouping = 32;
		enemyInstance.haveFreezeStatus = true;
	}

	public override void DeActivate()
	{
		base.DeActivate();
		_enemyInstance.haveFreezeStatus = false;
	}

	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
		enemyInstance.AddRoundNonRepeat(true);
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 2;
		SaveElementTurnAndId(saveArray, ref saveArrayCounter);
	}
}
