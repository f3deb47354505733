/*
 * Reduces the damage the player takes from enemies of one element by a fixed factor, through the
 * player-damage hook.
 */
using UnityEngine;

public class ReduceSpecificElementDamage : PassiveSkill2
{
	private int _element;
	private float _damagePercent;
	private PlayerMonsterInstance _caster;
	
	public ReduceSpecificElementDamage(int element, float damagePercent)
	{
		_element = element;
		_damagePercent = damagePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent +=  functionCalledPlayerTakeDamage;
		_caster = caster;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
	}
	
	void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
											int ignoreReduceDamage, bool ignoreIncreaseDamage, 
											bool ignoreSideEffect, bool isTesting)
	{
		// Hits flagged to bypass passive reductions are left untouched.
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
			return;
		
		if(enemyInstance.mData != null && enemyInstance.mData.mElement == _element)
		{
			if(!isTesting)
			{	
				_caster.UsePassiveSkill();
				AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
			}
			// A factor of 0.7 turns a 1000 hit into 700. Test runs get the same reduction without
			// the sound or the use count.
			damage *= _damagePercent;
		}
	}
}
