/*
 * A timed player status that cuts incoming damage by a fixed rate for each player monster whose
 * race is listed. Each hit is multiplied by one minus the rate times that count, unless it ignores
 * active-skill reduction. The count is taken on every hit, so it follows the current team.
 * Activate and DeActivate subscribe and unsubscribe the handler and then call
 * Labyrinth.CalculateDisplayKiller. Save writes the race list before rate, turns and id, and the
 * int[] constructor mirrors that order.
 */
using UnityEngine;

public class ReduceDragonDamage_AS : PlayerStatusActiveSkill {

	float _reduceDamageRate;
	int[] _race;

	public ReduceDragonDamage_AS(float reduceDamageRate, int[] race, int numOfTurn, int id)
	{
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = StackGroupIdx.StackGroupIdx26;
		this._reduceDamageRate = reduceDamageRate;
		this._race = race;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.useBasicActiveSkill);
		
		SkillInstance.lab.AddStatus(new ReduceDragonDamage_PlayerStatus(_reduceDamageRate, _race, _numOfTurn, _id), true);
	}
	
}

public class ReduceDragonDamage_PlayerStatus : PlayerStatus
{
	float _reduceDamageRate;
	int []_race;
	
	public ReduceDragonDamage_PlayerStatus(float redueDamageRate, int[] race, int numOfTurn, int id)
	{
		this.turnLeft = numOfTurn;
		this.id = id;
		_reduceDamageRate = redueDamageRate;
		_race = race;
	}
	
	public ReduceDragonDamage_PlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// The read order must match Save: race count, races, rate in hundredths, turnLeft, then
		// id.
		int j = saveArray[saveArrayCounter++];
		_race = new int[j];
		for (int i = 0; i < j; i++)
		{
			_race[i] = saveArray[saveArrayCounter++];
		}
		_reduceDamageRate = saveArray[saveArrayCounter++]/100f;
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate()
	{
		iconIndex = IconIndex.ReduceDragonDamage_AS;
		grouping = StackGroupIdx.StackGroupIdx26;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		Labyrinth.CalculateDisplayKiller();
	}
	
	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		
		Labyrinth.CalculateDisplayKiller();
	}
	
	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
	                             int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (IgnoreDamageType.IsIgnoreReduceDamageForActiveSkill(ignoreReduceDamage))
			return;
		
		// Test calls are silent but still apply the reduction.
		if (isTesting == false)
			AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
		
		int raceplayermonster = SkillInstance.GetPlayerMonstersByRace(_race).Length; //number of players with the certain race

		// Rate 0.1 with 3 matches gives 1000 × 0.7 = 700. The factor is not clamped, so rate 0.3
		// with 4 matches gives -0.2.
		damage = damage*(1f-_reduceDamageRate*raceplayermonster);
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = StatusSaveEnumIdx.ReduceDragonDamage_PlayerStatusIdx;
		saveArray[saveArrayCounter++] = _race.Length;
		for(int i = 0; i < _race.Length; i++)
		{
			saveArray[saveArrayCounter++] = _race[i];
		}
		saveArray[saveArrayCounter++] = (int)(_reduceDamageRate*100);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
