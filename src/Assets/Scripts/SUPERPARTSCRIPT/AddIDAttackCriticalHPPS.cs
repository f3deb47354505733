/*
 * A party skill that scales attack and HP by fixed factors for party monsters whose card id is in
 * cardIDs, and then hooks the player attack event. On each player attack it rolls a 25% chance. If
 * the roll hits, it doubles the aim power of each chosen monster whose element was erased this
 * round and sets the delay flag. DeActivate removes the hook.
 */
using System;

public class AddIDAttackCriticalHPPS : PartySkill
{
	private float[] _attackPercent;

	private float[] _hpPercent;

	private bool _nonRepeatID;

	private PlayerMonsterInstance[] validPlayerMonsters;

	public AddIDAttackCriticalHPPS(float attackPercent, float hpPercent, bool nonRepeatID = false)
	{
		this._attackPercent = new float[7];
		this._hpPercent = new float[7];
		for (int i = 0; i < 7; i++)
		{
			this._attackPercent[i] = attackPercent;
			this._hpPercent[i] = hpPercent;
		}
		this._nonRepeatID = nonRepeatID;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		// With nonRepeatID set, duplicate ids are removed from the caller's list in place, so an
		// id listed twice boosts only once. The j-- keeps the scan on the item that shifted into
		// place.
		if (this._nonRepeatID)
		{
			for (int i = 0; i < cardIDs.Count; i++)
			{
				for (int j = i + 1; j < cardIDs.Count; j++)
				{
					if (cardIDs[i] == cardIDs[j])
					{
						cardIDs.RemoveAt(j);
						j--;
					}
				}
			}
		}
		for (int k = 0; k < cardIDs.Count; k++)
		{
			for (int l = 0; l < Labyrinth.LevelPlayerMonster.Count; l++)
			{
				if (cardIDs[k] == Labyrinth.LevelPlayerMonster[l].mData.mData.cardId)
				{
					Labyrinth.LevelPlayerMonster[l].mData.mAttack += Labyrinth.LevelPlayerMonster[l].mData.mOriAttack * (this._attackPercent[num] - 1f);
					Labyrinth.LevelPlayerMonster[l].mData.mHP += Labyrinth.LevelPlayerMonster[l].mData.mOriHP * (this._hpPercent[num] - 1f);
					// Each list entry boosts only the first party monster that has its card id.
					break;
				}
			}
		}
		SkillInstance.performPlayerAttackEvent += new VoidDelegate(this.PerformPlayerAttackFunc);
		this.validPlayerMonsters = base.GetValidPlayerMonster(cardIDs);
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= new VoidDelegate(this.PerformPlayerAttackFunc);
	}

	private void PerformPlayerAttackFunc()
	{
		bool flag = false;
		if (RandLib.Range(0f, 1f, 2) < 0.25f)
		{
			for (int i = 0; i < this.validPlayerMonsters.Length; i++)
			{
				if (Puzzle.haveErasedEachRound[this.validPlayerMonsters[i].mData.mElement])
				{
					this.validPlayerMonsters[i].mData.mAimPower = this.validPlayerMonsters[i].mData.mAimPower * 2f;
					this.validPlayerMonsters[i].JumpDigital();
					flag = true;
				}
			}
		}
		if (flag)
		{
			Labyrinth.delayPlayerAttack = true;
		}
	}
}
