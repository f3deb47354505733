/*
 * After each finished damage pass on enemies, heals the player when any gem was eaten this turn.
 * It shows the heal figure, applies the heal and plays the recover effect.
 */
using UnityEngine;

public class HealEveryTurn : PassiveSkill2
{
	private float _recoverPercent;
	private PlayerMonsterInstance _caster;
	
	public HealEveryTurn(float recoverPercent)
	{
		_recoverPercent = recoverPercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.finishDamageEnemyEvent += _functionCalledEachTurn;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.finishDamageEnemyEvent -= _functionCalledEachTurn;
	}
	
	/// <summary>
	/// delayTime is passed by ref but left unchanged, so this heal adds no wait.
	/// </summary>
	void _functionCalledEachTurn(ref float delayTime)
	{
		if(Puzzle.haveEatenGem)
		{
			_caster.UsePassiveSkill();
			if (PlayerData.HaveStatus(MapAbnoramlityStatus.NOTAKING))
			{
				// The heal is the caster's recover stat times the percent, so 200 × 1.5 heals 300.
				Labyrinth.playerHealingDisplayHandler.GetHeal(_caster.mData.mRecover * _recoverPercent, false, false);
			}
			else
			{
				Labyrinth.playerHealingDisplayHandler.GetHeal(_caster.mData.mRecover * _recoverPercent, false, false);
			}
			SkillInstance.lab.ApplyEffectToPlayer(_caster.mData.mRecover * _recoverPercent * 1, false);
			Labyrinth.instance.HpRecoverEffectPlay();
			Labyrinth.playerHealingDisplayHandler.EndDisplay(0.7f);
		}
	}
}
