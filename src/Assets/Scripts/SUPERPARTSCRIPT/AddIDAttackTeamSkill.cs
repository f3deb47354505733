/// <summary>
/// A party skill that scales attack for party monsters whose card id is in cardIDs, with the factor
/// picked by num from slots 2 to 6.
/// </summary>
public class AddIDAttackTeamSkill : PartySkill
{
	private float[] numAddedAttack = new float[7];

	public AddIDAttackTeamSkill(float two, float three, float four, float five, float six)
	{
		this.numAddedAttack[2] = two;
		this.numAddedAttack[3] = three;
		this.numAddedAttack[4] = four;
		this.numAddedAttack[5] = five;
		this.numAddedAttack[6] = six;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		for (int i = 0; i < cardIDs.Count; i++)
		{
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
			{
				if (cardIDs[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.cardId)
				{
					Labyrinth.LevelPlayerMonster[j].mData.mAttack += Labyrinth.LevelPlayerMonster[j].mData.mOriAttack * (this.numAddedAttack[num] - 1f);
					// The loop stops at the first matching party monster, so each list entry
					// boosts at most one monster.
					break;
				}
			}
		}
	}

	public override void DeActivate()
	{
	}
}
