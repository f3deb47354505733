/*
 * Cuts damage to the player more the higher the player's HP is, through the player-damage hook.
 */
using UnityEngine;

public class DecreaseDamageAccordingToHP : PassiveSkill2
{
	PlayerMonsterInstance _caster;
	
	public DecreaseDamageAccordingToHP()
	{}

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
		// Hits flagged to bypass passive reductions pass through untouched, with no sound and no
		// skill use.
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
			return;

		if (!isTesting)
		{
			AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
			_caster.UsePassiveSkill();
		}
		// The factor is 1 - 0.6 × current/max HP, so at full HP damage drops to 40% and at zero HP
		// it is unchanged.
		damage *=  (1 - (PlayerData.mCurrentHP / PlayerData.mMaxHP * 0.6f));
	}
}
