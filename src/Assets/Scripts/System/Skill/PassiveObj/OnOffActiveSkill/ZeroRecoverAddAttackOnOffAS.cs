/*
 * Group-1 toggle that moves recovery into attack. Each monster's recover is zeroed and
 * _increaseAttackPercent times it is added to attack, and PlayerData.mHeal is zeroed. addedValue
 * and reducedHeal hold what was taken, so ActivateToOff can put it back.
 */
using UnityEngine;

public class ZeroRecoverAddAttackOnOffAS : OnOffActiveSkill {
	private float _increaseAttackPercent;
	
	public ZeroRecoverAddAttackOnOffAS(float increaseAttackPercent){
		_increaseAttackPercent = increaseAttackPercent;
		onIconIndex = IconIndex.ICON078;
		activeSkillType = ActiveSkillType.OnOffActiveSkill;
		onOffASGroup = 1;
		addedValue = new float[Labyrinth.LevelPlayerMonster.Count];
	}
	
	float[] addedValue;
	float reducedHeal;
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			addedValue[i] = Labyrinth.LevelPlayerMonster[i].mData.mRecover;
			Labyrinth.LevelPlayerMonster[i].mData.mRecover = 0f;
			// With recover 50 and percent 2, recover becomes 0 and attack gains 100; turning off
			// sets recover back to 50 and takes the 100 away.
			Labyrinth.LevelPlayerMonster[i].mData.mAttack += addedValue[i] * _increaseAttackPercent;
		}
		
		reducedHeal = PlayerData.mHeal;
		PlayerData.mHeal = 0;
	}
	
	protected override void ActivateToOff() {
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			Labyrinth.LevelPlayerMonster[i].mData.mRecover = addedValue[i];
			Labyrinth.LevelPlayerMonster[i].mData.mAttack -= addedValue[i] * _increaseAttackPercent;
		}
		PlayerData.mHeal += reducedHeal;
	}
}
