/*
 * Group-6 toggle that pools attack. Every race-4 monster keeps only _minionAttackRate of its
 * attack, while the activating monster takes the sum of their attacks. addedDamage records, per
 * slot, how much each attack changed, so ActivateToOff can subtract it back. AlterPlayerAttackFunc
 * keeps that record right when a minion's attack changes while on. If no gem of the owner's
 * element is eaten in a round, the owner's attack for that round is cancelled.
 */
using UnityEngine;

public class CombineDragonDamage_OnOff : OnOffActiveSkill {
	private float[] addedDamage;
	private bool haveEatenGoodElementThisRound;
	private int goodElement;
	private PlayerMonsterInstance _playerMonsterInstance;
	private float _minionAttackRate;

	public CombineDragonDamage_OnOff(float minionAttackRate){
		onIconIndex = IconIndex.ICON118;
		activeSkillType = ActiveSkillType.OnOffActiveSkill;
		onOffASGroup = 6;
		_minionAttackRate = minionAttackRate;
	}

	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_playerMonsterInstance = playerMonster;
		float increaseDamage = 0;
		addedDamage = new float[Labyrinth.LevelPlayerMonster.Count];
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			if (Labyrinth.LevelPlayerMonster[i].mData.race == 4){
				increaseDamage += Labyrinth.LevelPlayerMonster[i].mData.mAttack;
				// Records the loss each minion will take. With rate 0.5, owner slot 0 at 100 and
				// slot 1 at 200, both race 4: the sum is 300 and addedDamage[1] = -100.
				addedDamage[i] = -Labyrinth.LevelPlayerMonster[i].mData.mAttack * (1-_minionAttackRate);
			}
		}
		// Overwrites the owner's entry even when the owner is a minion: 300 - 100 = 200 in the
		// example. Turning off then gives 300 - 200 = 100 and 100 - (-100) = 200.
		addedDamage[_playerMonsterInstance.arrayIndex] = increaseDamage - _playerMonsterInstance.mData.mAttack;

		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			if (Labyrinth.LevelPlayerMonster[i].mData.race == 4){
				Labyrinth.LevelPlayerMonster[i].mData.mAttack = 
					Labyrinth.LevelPlayerMonster[i].mData.mAttack * _minionAttackRate;
				

				Labyrinth.LevelPlayerMonster[i].mData.alterPlayerAttackEvent += AlterPlayerAttackFunc;

			}
		}
		// Removed after the loop because the owner may also have been subscribed as a minion.
		_playerMonsterInstance.mData.alterPlayerAttackEvent -= AlterPlayerAttackFunc;
		_playerMonsterInstance.mData.mAttack = increaseDamage;

		goodElement = _playerMonsterInstance.mData.mElement;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
	}

	protected override void ActivateToOff() {
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			Labyrinth.LevelPlayerMonster[i].mData.alterPlayerAttackEvent -= AlterPlayerAttackFunc;
			Labyrinth.LevelPlayerMonster[i].mData.mAttack -= addedDamage[i];
		}
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
	}
	
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude){
		if (element == goodElement){
			haveEatenGoodElementThisRound = true;
		}
	}
	
	void PerformPlayerAttackFunc(){
		// Without the owner's element eaten this round, its aim power is zeroed; delayPlayerAttack
		// is set either way.
		if (!haveEatenGoodElementThisRound){
			if (_playerMonsterInstance.mData.mAimPower > 0.1f){
				_playerMonsterInstance.mData.mAimPower = 0;
				_playerMonsterInstance.JumpDigital();
			}
			Labyrinth.delayPlayerAttack = true;
		}
	}
	
	void EndWholeRoundFunc(){
		haveEatenGoodElementThisRound = false;
	}
	
	public void AlterPlayerAttackFunc(ref float alterValue, PlayerMonsterInstance playerMonster){
		// A minion change is split: the owner gets the full delta, the minion gets only rate times
		// it, and addedDamage absorbs both. A minion at 100 (rate 0.5, originally 200) altered to
		// 150 has a delta of 50 and becomes 125. Its record goes from -100 to -125, so turning off
		// restores 250.
		float normalizedAlter = alterValue - playerMonster.mData.mAttack;
		addedDamage[playerMonster.arrayIndex] -= normalizedAlter * (1-_minionAttackRate);
		_playerMonsterInstance.mData.mAttack += normalizedAlter;
		addedDamage[_playerMonsterInstance.arrayIndex] += normalizedAlter;

		alterValue = playerMonster.mData.mAttack + normalizedAlter * _minionAttackRate;
	}
}
