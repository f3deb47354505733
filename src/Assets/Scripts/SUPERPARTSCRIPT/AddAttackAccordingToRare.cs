/// <summary>
/// A party skill that raises attack only for party monsters whose star value is 3 or less, and it
/// does not use num.
/// </summary>
public class AddAttackAccordingToRare : PartySkill
{
	private float _damagePercent;

	public AddAttackAccordingToRare(float damagePercent)
	{
		this._damagePercent = damagePercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.mData.star <= 3)
			{
				// This adds the base-attack share, so a factor of 1.5 on a base of 100 adds 50.
				Labyrinth.LevelPlayerMonster[i].mData.mAttack += Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (this._damagePercent - 1f);
			}
		}
	}

	public override void DeActivate()
	{
	}
}
