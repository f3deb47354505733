// Player status: runestones of the given element do not drop.
public class NotDropElementASStatus : ChangeDropASStatus
{
	public NotDropElementASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON144;
		grouping = 55;
		base.Activate();
	}

	protected override void ChangeDrop()
	{
		// Removes the element from the allowed drop list. If that would leave the list empty, the
		// list stays as it was.
		int[] left = ArrayLib.removeSpecificElements(Puzzle.canOnlyHaveThisElement, _element);
		if (left.Length > 0)
		{
			Puzzle.canOnlyHaveThisElement = left;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Only element, turns and id are saved, under type code 25. The loading constructor reads
		// the same three.
		SaveElementTurnAndId(25, saveArray, ref saveArrayCounter);
	}
}
