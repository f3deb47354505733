/// <summary>
/// A party skill that scales the recover of party monsters matching cardIDs by a factor picked by
/// num. It then adds the total gain to the player's heal value.
/// </summary>
public class AddIDRecoverTeamSkill : PartySkill
{
	private float[] numAddRecover = new float[7];

	private float addedRecover;

	public AddIDRecoverTeamSkill(float two, float three, float four, float five, float six)
	{
		this.numAddRecover[2] = two;
		this.numAddRecover[3] = three;
		this.numAddRecover[4] = four;
		this.numAddRecover[5] = five;
		this.numAddRecover[6] = six;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		// This is the gain per base point: a factor of 1.4 gives 0.4, so a base recover of 50 adds
		// 20.
		float num2 = this.numAddRecover[num] - 1f;
		for (int i = 0; i < cardIDs.Count; i++)
		{
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
			{
				if (cardIDs[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.cardId)
				{
					this.addedRecover += Labyrinth.LevelPlayerMonster[j].mData.mOriRecover * num2;
					Labyrinth.LevelPlayerMonster[j].mData.mRecover += Labyrinth.LevelPlayerMonster[j].mData.mOriRecover * num2;
					break;
				}
			}
		}
		PlayerData.mHeal += this.addedRecover;
	}

	public override void DeActivate()
	{
	}
}
