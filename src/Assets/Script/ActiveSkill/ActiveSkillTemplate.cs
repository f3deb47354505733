/*
 * An ActiveSkill whose constructor and Activate both do nothing.
 */
using UnityEngine;

public class ActiveSkillTemplate : ActiveSkill {

	
	public ActiveSkillTemplate()
	{
	}
	
	
	
	public override void Activate(PlayerMonsterInstance playerMonster){
	}	
}
