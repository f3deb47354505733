/// <summary>
/// A party skill that adds a fixed amount to lv2GemComboFactor in Activate, and DeActivate does not
/// undo it.
/// </summary>
public class IncreaseLv2GemEffectPS : PartySkill
{
	private float _increasePercent;

	public IncreaseLv2GemEffectPS(float increasePercent)
	{
		this._increasePercent = increasePercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		Labyrinth.lv2GemComboFactor += this._increasePercent;
	}

	public override void DeActivate()
	{
	}
}
