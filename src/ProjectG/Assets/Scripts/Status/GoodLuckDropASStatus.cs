// Player status: runestones of the given element drop more often, by the given percent.
public class GoodLuckDropASStatus : ChangeDropASStatus
{
	int _percentChanceAdded;

	/// <summary>
	/// Reads four ints in a fixed order: element, turns left, id, then the percent. It moves the
	/// shared counter past all four. Save writes the percent right after what SaveElementTurnAndId
	/// writes, so both methods must keep the same order.
	/// </summary>
	public GoodLuckDropASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_percentChanceAdded = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON145;
		grouping = 56;
		base.Activate();
	}

	protected override void ChangeDrop()
	{
		// Adds the percent to the element's drop chance each time ChangeDrop runs.
		Puzzle.AddDropChanceToElement(_percentChanceAdded, _element);
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		SaveElementTurnAndId(26, saveArray, ref saveArrayCounter);
		saveArray[saveArrayCounter++] = _percentChanceAdded;
	}
}
