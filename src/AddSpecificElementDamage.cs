/*
 * Boosts the attack of every team monster of one element when that element was erased this round.
 * Activate hooks the player-attack event and records the caster, and DeActivate unhooks it. On
 * each attack the handler scales those monsters' aim power. If any monster matched, it plays the
 * multiply sound, delays the player attack and counts a passive use on the caster.
 */
using UnityEngine;

public class AddSpecificElementDamage : PassiveSkill2
{
	private int _element;
	private float _damagePercent;
	private PlayerMonsterInstance _caster;
	
	public AddSpecificElementDamage(int element, float damagePercent)
	{
		_element = element;
		_damagePercent = damagePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		_caster = caster;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}
	
	void PerformPlayerAttackFunc()
	{
		if(Puzzle.haveErasedEachRound[_element])
		{
			bool skillActivated = false;
			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; ++i)
			{
				if(Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					skillActivated = true;
				}
			}
			if(skillActivated)
			{
				AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
				Labyrinth.delayPlayerAttack = true;
				_caster.UsePassiveSkill();
			}
				
		}
	}
}
