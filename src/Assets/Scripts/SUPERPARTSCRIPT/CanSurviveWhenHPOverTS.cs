/*
 * A party skill that hooks player damage so that a hit which would drop HP to zero or below leaves
 * 1 HP instead. This works only while current HP is at least a set share of max HP, and calls
 * flagged ignoreSideEffect are left unchanged.
 */
using UnityEngine;

public class CanSurviveWhenHPOverTS : PartySkill
{
	private float _overPercent;

	public CanSurviveWhenHPOverTS(float overPercent)
	{
		this._overPercent = overPercent;
	}

	public override void Activate(int num, System.Collections.Generic.List<int> cardIDs, int id)
	{
		this.id = id;
		SkillInstance.alterToPlayerDamage3Event += new VoidDelegateRefFloatMB1(this._functionCalledWhenPlayerTakeDamage);
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamage3Event -= new VoidDelegateRefFloatMB1(this._functionCalledWhenPlayerTakeDamage);
	}

	private void _functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (ignoreSideEffect)
		{
			return;
		}
		// Damage is negative for a loss: at 800 of 1000 HP with a share of 0.7, a damage of -900
		// becomes -799.
		if (damage <= PlayerData.mCurrentHP * -1f && PlayerData.mCurrentHP / PlayerData.mMaxHP >= this._overPercent)
		{
			damage = -PlayerData.mCurrentHP + 1f;
		}
	}
}
