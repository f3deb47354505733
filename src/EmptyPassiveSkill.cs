/*
 * Passive skill with no effect: both activation hooks do nothing.
 */
using UnityEngine;

public class EmptyPassiveSkill : PassiveSkill2 {
	public override void Activate(PlayerMonsterInstance caster){}
	public override void DeActivate(PlayerMonsterInstance caster){}
}
