/*
 * Reduces damage to the player by a share that grows with the cube of the current-to-max HP ratio,
 * so the cut stays small until HP nears full. The largest share comes from the constructor.
 */
using UnityEngine;

public class DecreaseDamageAccordingToHPV2 : PassiveSkill2
{
	PlayerMonsterInstance _caster;
	
	float _maxDecreaseDamagePercent;

	public DecreaseDamageAccordingToHPV2(float maxDecreaseDamagePercent)
	{
		_maxDecreaseDamagePercent = maxDecreaseDamagePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent +=  _functionCalledWhenDamagePlayer;
		_caster = caster;
	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent -= _functionCalledWhenDamagePlayer;
	}
	
	void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
											int ignoreReduceDamage, bool ignoreIncreaseDamage, 
											bool ignoreSideEffect, bool isTesting)
	{
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
			return;
		
		// Test evaluations still compute the reduced damage but play no sound and count no skill
		// use.
		if (!isTesting)
		{
			AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
			_caster.UsePassiveSkill();
		}
		// At full HP with a maximum of 0.5, damage is halved; at zero HP it is unchanged.
		damage *=  1 - (PlayerData.mCurrentHP /  PlayerData.mMaxHP * (PlayerData.mCurrentHP /  PlayerData.mMaxHP) * (PlayerData.mCurrentHP /  PlayerData.mMaxHP) * _maxDecreaseDamagePercent);
	}
}
