/// <summary>
/// A party skill that adds an amount picked by num to the player's parry rate, and DeActivate does
/// not undo it.
/// </summary>
public class IgnoreAttackPS : PartySkill
{
	private float[] _tmpChance = new float[7];

	public IgnoreAttackPS(float two, float three, float four, float five, float six)
	{
		this._tmpChance[2] = two;
		this._tmpChance[3] = three;
		this._tmpChance[4] = four;
		this._tmpChance[5] = five;
		this._tmpChance[6] = six;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		PlayerData.parryRate += this._tmpChance[num];
	}

	public override void DeActivate()
	{
	}
}
