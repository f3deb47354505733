/*
 * Plays a large effect chosen by ID in the caster's element, then deals the fixed damage to all
 * enemies.
 */
using UnityEngine;

/// <summary>
/// 以固定的傷害攻擊所有敵人
/// </summary>
public class FixedAreaDamageSkill : ActiveSkill
{
    protected int _effectID;
    protected float _damage;
    
	/// <summary>
	/// The parameterless form leaves the effect ID and damage at zero.
	/// </summary>
	public FixedAreaDamageSkill() { }

	public FixedAreaDamageSkill(int effectID, float damage)
	{
		_effectID = effectID;
		_damage = damage;
	}

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.skillEffect.largeEffect(_effectID, playerMonster.mData.mElement);
        SkillInstance.lab.DamageAllEnemy(_damage, playerMonster.mData.mElement, playerMonster, true, false, false);
    }
}
