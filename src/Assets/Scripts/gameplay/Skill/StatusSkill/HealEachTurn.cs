/*
 * Active skill that plays a sound and adds a HealEachTurnStatus to the labyrinth, carrying its
 * turn count, heal rate and id, with grouping 2.
 */
using UnityEngine;

public class HealEachTurn : PlayerStatusActiveSkill {
	float _healRate;
	
	public HealEachTurn(int numOfTurn, float healRate, int id) {
		_numOfTurn = numOfTurn;
		_healRate = healRate;
		_id = id;
		_grouping = 2;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		SkillInstance.lab.AddStatus(new HealEachTurnStatus(playerMonsterInstance, _numOfTurn, _healRate, _id));
	}
}
