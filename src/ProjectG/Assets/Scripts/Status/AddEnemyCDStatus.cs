// Enemy status: the enemy's attack countdown does not go down for the given number of rounds.
public class AddEnemyCDStatus : EnemyStatus
{
	public AddEnemyCDStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		iconIndex = IconIndex.ICON133;
		grouping = 52;
	}

	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
		enemyInstance.AddRoundNonRepeat(true);
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 22;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
