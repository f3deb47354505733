/// <summary>
/// A party skill that raises the attack of every party monster by a factor that num picks from a
/// seven-slot table.
/// </summary>
public class AddAttackToAllTeamSkill : PartySkill
{
	/// <summary>
	/// The table is indexed by num, and the constructors set only slots 2 to 6, so slots 0 and 1
	/// stay 0.
	/// </summary>
	private float[] numAddedAttack = new float[7];

	public AddAttackToAllTeamSkill(float two, float three, float four, float five, float six)
	{
		this.numAddedAttack[2] = two;
		this.numAddedAttack[3] = three;
		this.numAddedAttack[4] = four;
		this.numAddedAttack[5] = five;
		this.numAddedAttack[6] = six;
	}

	public AddAttackToAllTeamSkill(float addedPercent)
	{
		this.numAddedAttack[2] = addedPercent;
		this.numAddedAttack[3] = addedPercent;
		this.numAddedAttack[4] = addedPercent;
		this.numAddedAttack[5] = addedPercent;
		this.numAddedAttack[6] = addedPercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// A factor of 2 on a base attack of 300 adds 300.
			Labyrinth.LevelPlayerMonster[i].mData.mAttack += Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (this.numAddedAttack[num] - 1f);
		}
	}

	public override void DeActivate()
	{
	}
}
