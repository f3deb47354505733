/*
 * A skill that can never be used and does nothing when activated.
 */
using UnityEngine;

public class EmptyActiveSkill : ActiveSkill {

	public EmptyActiveSkill():base(){}
	
	public override bool CheckCanUse (){
		return false;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster){}
}
