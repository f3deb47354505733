// Player status: for the given number of rounds every monster of the team attacks all enemies.
public class AttackAllPlayerStatus : PlayerStatus
{
	public AttackAllPlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON141;
		grouping = 51;
		Labyrinth.forceAttackAllEnemy = true;
	}

	public override void DeActivate()
	{
		Labyrinth.forceAttackAllEnemy = false;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 21;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
