/*
 * On each player attack, multiplies the aim power of every monster of one of up to two races whose
 * element was erased this round. If any monster matched, it plays the multiply sound, delays the
 * player attack and counts a passive use.
 */
using UnityEngine;

public class IncreaseSpecificRaceDamage : PassiveSkill2
{
	private int _race;
	private int _race2;
	private float _damagePercent;
	private PlayerMonsterInstance _caster;
	
	public IncreaseSpecificRaceDamage(int race, float damagePercent)
	{
		_race = race;
		// The single-race form stores -1 in the second slot, so the second race test compares
		// against -1.
		_race2 = -1;
		_damagePercent = damagePercent;
	}
	public IncreaseSpecificRaceDamage(int race, int race2, float damagePercent)
	{
		_race = race;
		_race2 = race2;
		_damagePercent = damagePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.performPlayerAttackEvent += theFunction;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -= theFunction;
	}
	
	private void theFunction()
	{
		bool skillActivated = false;
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; ++i)
		{
			if(Puzzle.haveErasedEachRound[Labyrinth.LevelPlayerMonster[i].mData.mElement])
			{
				if(Labyrinth.LevelPlayerMonster[i].mData.race == _race
					|| Labyrinth.LevelPlayerMonster[i].mData.race == _race2)
				{
					// With damagePercent 1.5, aim power 600 becomes 900.
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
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
