// Player status: the player's HP cannot be recovered for the given number of rounds (forced heals still work).
public class CannotRecoverStatus : PlayerStatus
{
	public CannotRecoverStatus(int numOfTurn, int id)
	{
		turnLeft = numOfTurn;
		this.id = id;
	}

	public CannotRecoverStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON125;
		grouping = 17;
		SkillInstance.alterPlayerHPEvent += AlterPlayerHPFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterPlayerHPEvent -= AlterPlayerHPFunc;
	}

	void AlterPlayerHPFunc(ref float magnitude, bool forceHeal)
	{
		if (magnitude > 0 && !forceHeal)
		{
			magnitude = 0;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 37;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
