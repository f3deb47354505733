/// <summary>
/// A party skill that scales attack by one factor for party monsters from index 1 up to, but not
/// including, the last index.
/// </summary>
public class AddAttackToNonLeader : PartySkill
{
	private float _damagePercent;

	public AddAttackToNonLeader(float damagePercent)
	{
		this._damagePercent = damagePercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		for (int i = 1; i < Labyrinth.LevelPlayerMonster.Count - 1; i++)
		{
			Labyrinth.LevelPlayerMonster[i].mData.mAttack += Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (this._damagePercent - 1f);
		}
	}

	public override void DeActivate()
	{
	}
}
