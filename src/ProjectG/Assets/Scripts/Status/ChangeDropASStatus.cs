// Base of the player statuses that change which runestones drop while they last, through Puzzle's drop-chance skills.
public abstract class ChangeDropASStatus : PlayerStatus
{
	protected int _element;
	ChangeDropChanceObject changeDropChanceObject;
	int[] oriDropElement;

	public override void Activate()
	{
		// Registers the two delegates with Puzzle, which decides when each one runs.
		changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateDelegate, DeactivateDelegate, 1);
	}

	public override void DeActivate()
	{
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
	}

	protected abstract void ChangeDrop();

	void ActivateDelegate()
	{
		// Copies the allowed-drop array before ChangeDrop edits it in place, so DeactivateDelegate
		// can put the old contents back.
		oriDropElement = (int[])Puzzle.canOnlyHaveThisElement.Clone();
		ChangeDrop();
	}

	void DeactivateDelegate()
	{
		Puzzle.canOnlyHaveThisElement = oriDropElement;
	}

	/// <summary>
	/// Subclasses pass their own type tag, such as 24, which is written first.
	/// </summary>
	protected void SaveElementTurnAndId(int saveIndex, int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = saveIndex;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
