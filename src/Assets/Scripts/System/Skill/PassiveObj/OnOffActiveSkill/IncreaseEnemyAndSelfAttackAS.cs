/*
 * Group-3 toggle that multiplies incoming damage by _enemyPercent. In attack turns it multiplies,
 * by _playerPercent, the aim power of monsters whose element was cleared. While on, it also
 * registers a drop-chance change that swaps Puzzle.canOnlyHaveThisElement for a fixed table and
 * restores the saved array when removed. ActivateToOn and ActivateToOff mirror each other, and
 * each re-runs Labyrinth.CalculateDisplayKiller after changing the damage handler.
 */
using UnityEngine;

public class IncreaseEnemyAndSelfAttackAS : OnOffActiveSkill {
	private float _enemyPercent;
	private float _playerPercent;
	private ChangeDropChanceObject changeDropChanceObject;

	public IncreaseEnemyAndSelfAttackAS(float enemyPercent, float playerPercent){
		onIconIndex = IconIndex.ICON079;
		activeSkillType = ActiveSkillType.OnOffActiveSkill;
		onOffASGroup = 3;

		_enemyPercent = enemyPercent;
		_playerPercent = playerPercent;
	}
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;

		Labyrinth.CalculateDisplayKiller();
		
		changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance, DeactivateChangeDropChance, 2);
	}
	
	protected override void ActivateToOff() {
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;

		Labyrinth.CalculateDisplayKiller();

		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
	}

	bool haveIncreasedDropChance;
	int[] oriDropArray;
	void ActivateChangeDropChance(){
		// Arrays shorter than 6 are left alone and haveIncreasedDropChance stays false, so the
		// matching restore does nothing.
		if (Puzzle.canOnlyHaveThisElement.Length >= 6){
			haveIncreasedDropChance = true;
			oriDropArray = (int[])Puzzle.canOnlyHaveThisElement.Clone();
			// Twenty entries: 1 to 6 three times each, then two extra 2s, so 2 makes up five of
			// the twenty.
			Puzzle.canOnlyHaveThisElement = new int[]{
				1
				, 2
				, 3
				, 4
				, 5
				, 6
				, 1
				, 2
				, 3
				, 4
				, 5
				, 6
				, 1
				, 2
				, 3
				, 4
				, 5
				, 6
				, 2
				, 2
				};
		}
	}

	void DeactivateChangeDropChance(){
		if (haveIncreasedDropChance){
			haveIncreasedDropChance = false;
			Puzzle.canOnlyHaveThisElement = oriDropArray;
		}
	}

	void PerformPlayerAttackFunc(){
		bool haveAdd = false;
		for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			// Indexed by element, so each monster is judged by whether its own element was cleared
			// this round; unlike the other toggles there is no 0.1 aim-power floor.
			if (Puzzle.haveErasedEachRound[Labyrinth.LevelPlayerMonster[i].mData.mElement]) {
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower 
					= Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _playerPercent;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				haveAdd = true;
			}
		}
		if (haveAdd){
			Labyrinth.delayPlayerAttack = true;
		}
	}
	
	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
		int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting){

		// Damage flagged ignoreIncreaseDamage passes through unchanged.
		if (ignoreIncreaseDamage){
			return;
		}

		damage = damage * _enemyPercent;
	}
	
	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, 
		ref bool ignoreElement, bool isTesting = false, int attackType = -1){
		
		if (Puzzle.duringPuzzleRound && attacker != null){
			damage = damage * _playerPercent;
		}
	}
}
