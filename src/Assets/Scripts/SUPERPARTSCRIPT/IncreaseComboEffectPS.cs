/// <summary>
/// A party skill that adds a fixed amount to the puzzle combo damage multiplier in Activate, and
/// DeActivate does not undo it.
/// </summary>
public class IncreaseComboEffectPS : PartySkill
{
	private float _increasePercent;

	public IncreaseComboEffectPS(float increasePercent)
	{
		this._increasePercent = increasePercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		Puzzle.comboDamageMultiplier += this._increasePercent;
	}

	public override void DeActivate()
	{
	}
}
