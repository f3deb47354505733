// Player status: heart runestones drop as the given element instead.
public class DropHeartToDropOtherASStatus : ChangeDropASStatus
{
	public DropHeartToDropOtherASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		// Icon and grouping are set before base.Activate registers the drop change with Puzzle.
		iconIndex = IconIndex.ICON080;
		grouping = 54;
		base.Activate();
	}

	protected override void ChangeDrop()
	{
		// Every heart entry becomes _element and the other entries stay as they are: {water,
		// heart, heart} with fire becomes {water, fire, fire}. The base class has already saved a
		// copy to restore.
		for (int i = 0; i < Puzzle.canOnlyHaveThisElement.Length; i++)
		{
			if (Puzzle.canOnlyHaveThisElement[i] == Element.HEART)
			{
				Puzzle.canOnlyHaveThisElement[i] = _element;
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		SaveElementTurnAndId(24, saveArray, ref saveArrayCounter);
	}
}
