/// <summary>
/// A party skill that scales the HP of party monsters whose card id is in cardIDs, using a factor
/// picked by num.
/// </summary>
public class AddIDHPTeamSkill : PartySkill
{
	private float[] numAddHP = new float[7];

	public AddIDHPTeamSkill(float two, float three, float four, float five, float six)
	{
		this.numAddHP[2] = two;
		this.numAddHP[3] = three;
		this.numAddHP[4] = four;
		this.numAddHP[5] = five;
		this.numAddHP[6] = six;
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
					// A factor of 1.3 on a base HP of 1000 adds 300, and only the first matching
					// monster per id is boosted.
					Labyrinth.LevelPlayerMonster[j].mData.mHP += Labyrinth.LevelPlayerMonster[j].mData.mOriHP * (this.numAddHP[num] - 1f);
					break;
				}
			}
		}
	}

	public override void DeActivate()
	{
	}
}
