/*
 * Scales the damage of the caster's own element against enemies of the same element or of an
 * element it beats. The attack hook only adds the sound, the attack delay and the passive-use
 * count when that element was erased. HP plays no part in this code.
 */
using UnityEngine;

public class IncreaseDamageBasedOnHPAndElement : PassiveSkill2
{
	private int				_element;
	private PlayerMonsterInstance	_caster;
	private float			_betterElementPercent;
	private float			_sameElementPercent;
	
	public IncreaseDamageBasedOnHPAndElement(float betterElementPercent, float sameElementPercent)
	{
		_betterElementPercent = betterElementPercent;
		_sameElementPercent = sameElementPercent;
	}
	
	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.performPlayerAttackEvent +=  PerformPlayerAttackFunc;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		// The element is read from the caster at each activation, so it follows whichever monster
		// activates the skill.
		_element = caster.mData.mElement;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -=  PerformPlayerAttackFunc;
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}
	
	private void PerformPlayerAttackFunc()
	{
		if(Puzzle.haveErasedEachRound[_element])
		{
			AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
			Labyrinth.delayPlayerAttack = true;
			_caster.UsePassiveSkill();
		}
	}
	
	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType = -1)
	{
		if(attacker != null && _element == element)
		{
			// ignoreElement is set for any matching attack, even when the enemy is neither the
			// same element nor beaten and damage stays unchanged.
			ignoreElement = true;
			if(_element == enemyInstance.mData.mElement)
			{
				damage *= _sameElementPercent;
			}
			else if(Element.IsBetterThan(_element, enemyInstance.mData.mElement))
			{
				damage *= _betterElementPercent;
			}
		}
	}
}
