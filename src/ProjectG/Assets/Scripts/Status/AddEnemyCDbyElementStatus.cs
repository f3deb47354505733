// Enemy status: in each round where the player dissolves runestones of the given element, the enemy's attack countdown does not go down.
public class AddEnemyCDbyElementStatus : EnemyStatus
{
	int _element;

	public AddEnemyCDbyElementStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		iconIndex = IconIndex.ICON134;
		grouping = 69;
	}

	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
		if (Puzzle.haveErasedEachRound[_element])
		{
			enemyInstance.AddRoundNonRepeat(true);
		}
	}

	public override EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 39;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
