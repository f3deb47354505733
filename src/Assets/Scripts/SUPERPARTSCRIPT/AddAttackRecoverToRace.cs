/// <summary>
/// A party skill that, for each party monster of one race, scales attack and recover by factors
/// picked by num. It also adds the summed recover gain to the player's heal value.
/// </summary>
public class AddAttackRecoverToRace : PartySkill
{
	private float[] _attackPercent;

	private float[] _recoverPercent;

	private int _race;

	public AddAttackRecoverToRace(int race, float[] attackPercent, float[] recoverPercent)
	{
		this._race = race;
		this._attackPercent = attackPercent;
		this._recoverPercent = recoverPercent;
	}

	/// <summary>
	/// This fills all seven slots with the same factors, so any num from 0 to 6 gives the same
	/// result.
	/// </summary>
	public AddAttackRecoverToRace(int race, float attackPercent, float recoverPercent)
	{
		this._race = race;
		this._attackPercent = new float[7];
		this._recoverPercent = new float[7];
		for (int i = 0; i < 7; i++)
		{
			this._attackPercent[i] = attackPercent;
			this._recoverPercent[i] = recoverPercent;
		}
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		float num2 = 0f;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.race == this._race)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAttack += Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (this._attackPercent[num] - 1f);
				// This tracks the total recover gain: a base recover of 200 at a factor of 1.2
				// adds 40 to both mRecover and mHeal.
				num2 += Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (this._recoverPercent[num] - 1f);
				Labyrinth.LevelPlayerMonster[i].mData.mRecover += Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (this._recoverPercent[num] - 1f);
			}
		}
		PlayerData.mHeal += num2;
	}

	public override void DeActivate()
	{
	}
}
