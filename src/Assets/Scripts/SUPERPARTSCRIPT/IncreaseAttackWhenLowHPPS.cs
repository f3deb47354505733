/*
 * A party skill that, on each player attack, multiplies the aim power of party monsters with
 * positive aim power by a factor that grows as HP falls. At full HP nothing happens. At or below
 * 10% of max HP the full factor picked by num applies, and between those two points the bonus
 * scales with the sixth power of the HP drop.
 */
using UnityEngine;

public class IncreaseAttackWhenLowHPPS : PartySkill
{
	private float damagePercent;

	private float[] _maxDamagePercent = new float[7];

	public IncreaseAttackWhenLowHPPS(float maxDamagePercent2, float maxDamagePercent3, float maxDamagePercent4, float maxDamagePercent5, float maxDamagePercent6)
	{
		this._maxDamagePercent[2] = maxDamagePercent2;
		this._maxDamagePercent[3] = maxDamagePercent3;
		this._maxDamagePercent[4] = maxDamagePercent4;
		this._maxDamagePercent[5] = maxDamagePercent5;
		this._maxDamagePercent[6] = maxDamagePercent6;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		this.damagePercent = this._maxDamagePercent[num];
		SkillInstance.performPlayerAttackEvent += new VoidDelegate(this.PerformPlayerAttackFunc);
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= new VoidDelegate(this.PerformPlayerAttackFunc);
	}

	private void PerformPlayerAttackFunc()
	{
		if (PlayerData.mCurrentHP == PlayerData.mMaxHP)
		{
			return;
		}
		// This is set before the branches, so any attack at less than full HP is delayed.
		Labyrinth.delayPlayerAttack = true;
		if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * 0.1f)
		{
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0f)
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= this.damagePercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
			}
		}
		else
		{
			// num is 0 at full HP and 1 at 10%. At 550 of 1000 HP, num = 1 - 450/900 = 0.5, so a
			// factor of 3 gives 1 + 0.015625*2 = 1.03125.
			float num = 1f - (PlayerData.mCurrentHP - PlayerData.mMaxHP * 0.1f) / (PlayerData.mMaxHP * 0.9f);
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
			{
				if (Labyrinth.LevelPlayerMonster[j].mData.mAimPower > 0f)
				{
					Labyrinth.LevelPlayerMonster[j].mData.mAimPower *= 1f + Mathf.Pow(num, 6f) * (this.damagePercent - 1f);
					Labyrinth.LevelPlayerMonster[j].JumpDigital();
				}
			}
		}
	}
}
