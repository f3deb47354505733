/*
 * A party skill that gives chosen monsters a chance of doubled aim power. Activate picks the
 * chance by num, collects the party monsters matching cardIDs and hooks the player attack event.
 * On each attack, a roll below the chance doubles the aim power of each collected monster whose
 * element was erased this round, and sets the delay flag.
 */
using System;

public class AddIDCriticalHitTeamSkill : PartySkill
{
	private float[] numAddedAttack = new float[7];

	private float chance;

	private PlayerMonsterInstance[] validPlayerMonsters;

	public AddIDCriticalHitTeamSkill(float two, float three, float four, float five, float six)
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
		this.chance = this.numAddedAttack[num];
		this.validPlayerMonsters = base.GetValidPlayerMonster(cardIDs);
		SkillInstance.performPlayerAttackEvent += new VoidDelegate(this.theFunction);
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= new VoidDelegate(this.theFunction);
	}

	private void theFunction()
	{
		bool flag = false;
		// One roll per attack decides for all collected monsters together.
		if (RandLib.Range(0f, 1f, 2) < this.chance)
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
