/*
 * While the player's HP is at or below a threshold share of max HP, multiplies the attack of every
 * monster whose element was erased this round. The skill also listens to HP changes to show or
 * hide a face hint on the caster. On activation it checks once, after a yield, whether the hint
 * should already show.
 */
using UnityEngine;
using System.Collections;

public class IncreaseAttackAccordingToHP : PassiveSkill2
{
	private float _belowHPPercent;
	private float _damagePercent;
	private PlayerMonsterInstance _caster;
	
	public IncreaseAttackAccordingToHP(float belowHPPercent, float damagePercent)
	{
		_belowHPPercent = belowHPPercent;
		_damagePercent = damagePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent += theFunction;
		_caster = caster;
		SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
		CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunc());
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -= theFunction;
		SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
	}
	
	System.Collections.IEnumerator EnterBattleZoneFunc()
	{
		// Yielding moves the check out of Activate into a later frame.
		yield return new WaitForSeconds(0);
	
		if(PlayerData.mCurrentHP <= PlayerData.mMaxHP * _belowHPPercent && PlayerData.mCurrentHP > 0)
		{
			SkillInstance.DisplayPlayerFaceHint(_caster);
		}
	}
	
	private void GetAlterPlayerHPFunc(float magnitude)
	{
		// Tests the HP the change will produce. With max 1000 and a 0.3 threshold, HP 400 taking
		// -150 leaves 250, so the hint shows; a result of zero or below hides it.
		if(PlayerData.mCurrentHP + magnitude <= PlayerData.mMaxHP * _belowHPPercent  && PlayerData.mCurrentHP + magnitude > 0)
		{
			SkillInstance.DisplayPlayerFaceHint(_caster);
		}
		else
		{
			SkillInstance.UnDisplayPlayerFaceHint(_caster);
		}
	}
	
	private void theFunction()
	{
		// Unlike the hint, this check has no lower bound at zero HP.
		if(PlayerData.mCurrentHP <= PlayerData.mMaxHP * _belowHPPercent)
		{
			bool skillActivated = false;
			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; ++i)
			{
				if(Puzzle.haveErasedEachRound[Labyrinth.LevelPlayerMonster[i].mData.mElement])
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
