/*
 * On each player attack, multiplies by 2.5 the aim power of every team monster whose element was
 * erased this round and is either not fully charged or only virtually full charged.
 */
using UnityEngine;

public class AugmentDamageWhenSingleEnemy : PassiveSkill2
{
	private PlayerMonsterInstance _caster;
	
	public AugmentDamageWhenSingleEnemy()
	{}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent +=  PerformPlayerAttackFunc;
		_caster = caster;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -=  PerformPlayerAttackFunc;
	}
	
	void PerformPlayerAttackFunc()
	{
		bool skillActivated = false;
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; ++i)
		{
			int element = Labyrinth.LevelPlayerMonster[i].mData.mElement;
			
			// A monster whose element is truly full charged, with no virtual flag, is skipped; a
			// qualifying monster with aim power 400 ends at 1000.
			if(!Labyrinth.fullCharge[element] || Labyrinth.isVirtualFullCharge[element])
			{
				if(Puzzle.haveErasedEachRound[element])
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= 2.5f;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					skillActivated = true;
				}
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
