/*
 * Strengthens attacks of one element against enemies it beats. The damage hook runs per hit and
 * scales the damage. The attack hook only plays the sound, delays the player attack and counts the
 * passive use when that element was erased this round.
 */
using UnityEngine;

public class AugmentOppositeElementDamage : PassiveSkill2
{
	private int				_element;
	private float			_multiplier;
	private PlayerMonsterInstance	_caster;
	
	public AugmentOppositeElementDamage(int element, float multiplier)
	{
		_element = element;
		_multiplier = multiplier;
	}
	
	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		SkillInstance.performPlayerAttackEvent += theFunction;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
		SkillInstance.performPlayerAttackEvent -= theFunction;
	}
	
	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType = -1)
	{
		// A null attacker gets no boost. When the boost applies, ignoreElement is set and damage
		// is scaled instead, so 300 with multiplier 2 becomes 600.
		if(attacker != null && _element == element && Element.IsBetterThan(element, enemyInstance.mData.mElement))
		{
			ignoreElement = true;
			damage *= _multiplier;
		}
	}
	
	private void theFunction()
	{
		if(Puzzle.haveErasedEachRound[_element])
		{
			AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
			Labyrinth.delayPlayerAttack = true;
			_caster.UsePassiveSkill();
		}
	}
}
