/*
 * A timed player status that scales attack and incoming damage by two separate rates. On each
 * player attack it multiplies every aim power above 0.1 by _attackRate. On each hit the player
 * takes, it multiplies the damage by _damageTakenRate unless the hit ignores active-skill
 * reduction. Activate and DeActivate subscribe and unsubscribe both handlers and then call
 * Labyrinth.CalculateDisplayKiller, so the recalculation sees the handler present or absent. Rates
 * are saved as truncated hundredths.
 */
using UnityEngine;

public class ChangeAttackDefence_AS : PlayerStatusActiveSkill {
	
	float _attackRate;
	float _damageTakenRate;

	public ChangeAttackDefence_AS(float attackRate, float damageTakenRate, int numOfTurn, int id)
	{
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = StackGroupIdx.StackGroupIdx27;
		_attackRate = attackRate;
		_damageTakenRate = damageTakenRate;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		SkillInstance.lab.AddStatus(new ChangeAttackDefence_ASStatus (_attackRate, _damageTakenRate, _numOfTurn, _id), true);
	}
	
}

public class ChangeAttackDefence_ASStatus : PlayerStatus {

	float _attackRate;
	float _damageTakenRate;

	public ChangeAttackDefence_ASStatus(float attackRate, float damageTakenRate, int numOfTurn, int id)
	{
		this.turnLeft = numOfTurn;
		this.id = id;
		_attackRate = attackRate;
		_damageTakenRate = damageTakenRate;
	}

	public ChangeAttackDefence_ASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		// Rates come back in hundredths, so 1.5, saved as 150, reads as 1.5.
		_attackRate = saveArray[saveArrayCounter++]/100f;
		_damageTakenRate = saveArray[saveArrayCounter++]/100f;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ChangeAtkDef_AS;
		grouping = StackGroupIdx.StackGroupIdx27;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		SkillInstance.alterToPlayerDamageEvent += functionCalledWhenPlayerTakeDamage;
		// This runs after subscribing, so the recalculation already includes the new damage
		// handler.
		Labyrinth.CalculateDisplayKiller();
	}
	
	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.alterToPlayerDamageEvent -= functionCalledWhenPlayerTakeDamage;
		Labyrinth.CalculateDisplayKiller();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.ChangeAttackDefencePlayerStatusIdx;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)(_attackRate*100);
		saveArray[saveArrayCounter++] = (int)(_damageTakenRate*100);
	}
	
	void PerformPlayerAttackFunc()
	{
		bool multiplied = false;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// The 0.1 threshold skips monsters dealing no damage this turn, so they neither jump
			// nor trigger the sound and delay.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				// With _attackRate 1.5, an aim power of 200 becomes 300.
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower*_attackRate;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				multiplied = true;
			}
		}
		
		if (multiplied)
		{
			AudioController.sfx.Play(Sound1.instance.skill_multiplyDamage);
			Labyrinth.delayPlayerAttack = true;
		}
	}
	void functionCalledWhenPlayerTakeDamage(ref float damage,  EnemyInstance  enemyInstance,  int element, 
	                                        bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Hits that bypass reduction keep their damage and play no sound.
		if (IgnoreDamageType.IsIgnoreReduceDamageForActiveSkill(ignoreReduceDamage))
			return;
		
		// Test calls still scale the damage but stay silent.
		if (isTesting == false)
			AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
		
		// With _damageTakenRate 0.5, 1000 incoming damage becomes 500; a rate above 1 increases
		// it.
		damage = damage*_damageTakenRate;
	}
}
