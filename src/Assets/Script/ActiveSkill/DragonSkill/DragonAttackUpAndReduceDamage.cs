/*
 * A dragon-team active skill whose skill object only stores its settings and, when activated, adds
 * a status built from them to the labyrinth. The status does the work. On activation it either
 * strikes all enemies at once or hooks the hurt and enemy-attack events to hit back later with a
 * share of stored damage. It also raises attack by 500 for every party monster of the chosen race
 * and scales incoming enemy damage by a factor that shrinks with that count. Deactivation undoes
 * the attack raise and the damage hook, while Save and the array constructor carry the settings
 * through a save array in the same field order.
 */
using UnityEngine;


public class DragonAttackUpAndReduceDamage : PlayerStatusActiveSkill {
	
	int _damgeUp;
	float _endTurnAttackPercent;
	float _reduceDamagePercent;
	
	int _race;
	int _element;
	bool _endTurnDamage;
	bool _considerDefence;
		
	public DragonAttackUpAndReduceDamage(int numOfTurn, int damgeUp, float reduceDamagePercent ,int race, bool endTurnDamage, float endTurnAttackPercent, bool considerDefence, int element, int id){
		_grouping = 15;
		_numOfTurn = numOfTurn;
		_reduceDamagePercent = reduceDamagePercent;
		_damgeUp = damgeUp;
		_race = race;
		_endTurnDamage = endTurnDamage;
		_endTurnAttackPercent = endTurnAttackPercent;
		_considerDefence = considerDefence;
		_element = element;
		_id = id;

		// Without delayed damage the skill strikes as soon as it is activated, so it counts as an
		// attack skill.
		if(!endTurnDamage){
			isAttackSkill = true;
	    }
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster){
		PlayerStatus p = new DragonAttackUpAndReduceDamageStatus(
			_numOfTurn, _damgeUp, _reduceDamagePercent, _race, 
			_endTurnDamage, _endTurnAttackPercent, _considerDefence, _element, 
			_id, playerMonster);
		SkillInstance.lab.AddStatus(p, true);
	}
}


public class DragonAttackUpAndReduceDamageStatus : PlayerStatus{
	int _damgeUp;
	float _reduceDamagePercent;
	float totalReduceDamagePercent;
	float _endTurnAttackPercent;
	float storeDamage;
		
	int _race;
	int _element;
	bool _endTurnDamage;
	PlayerMonsterInstance _playerMonster;
	bool _considerDefence;
		
	public DragonAttackUpAndReduceDamageStatus(int numOfTurn, int damgeUp, float reduceDamagePercent ,int race, bool endTurnDamage, float endTurnAttackPercent, bool considerDefence, int element, int id, PlayerMonsterInstance playerMonster){
		turnLeft = numOfTurn;
		_reduceDamagePercent = reduceDamagePercent;
		_damgeUp= damgeUp;
		
		_endTurnDamage = endTurnDamage;
		_endTurnAttackPercent = endTurnAttackPercent;
		_race = race;
		_playerMonster = playerMonster;
		_considerDefence = considerDefence;
		_element = element;
		this.id = id;
	}
		
	/// <summary>
	/// Reads fields in the order Save writes them, starting after Save's leading tag. Percentages
	/// come back from whole hundredths, so 15 becomes 0.15, and the monster is looked up by its
	/// saved array index.
	/// </summary>
	public DragonAttackUpAndReduceDamageStatus(int[] saveArray, ref int saveArrayCounter){
		_reduceDamagePercent = saveArray[saveArrayCounter++]/100f;
		_damgeUp = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_element = saveArray[saveArrayCounter++];
		_race = saveArray[saveArrayCounter++];
		_endTurnDamage = saveArray[saveArrayCounter++] == 1;
		_endTurnAttackPercent = saveArray[saveArrayCounter++]/100f;
		_considerDefence = saveArray[saveArrayCounter++] == 1;
		_playerMonster = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
	}
		
	public override void Activate()
	{
		iconIndex = IconIndex.ICON019;
		grouping = 15;
		int count = 0;
		if(!_endTurnDamage){
			// This uses the caster's attack before the race bonus below is added: attack 2000 at
			// percent 1.5 deals 3000 to all enemies.
			Status.skillEffect.largeEffect(_element, _playerMonster.mData.mElement);
			Labyrinth.instance.DamageAllEnemy(_playerMonster.mData.mAttack*_endTurnAttackPercent, _element, _playerMonster, _considerDefence);
		}else{
			SkillInstance.getHurtDamageEvent += StoreDamagePhease;
			SkillInstance.performEnemyAttackEvent += Attack;
		}
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++){
			if(Labyrinth.LevelPlayerMonster[i].mData.race == _race){
				Labyrinth.LevelPlayerMonster[i].mData.mAttack += 500;
				count ++;
			}
		}
		// Each boosted monster cuts incoming damage further: two matching monsters at 0.1 each
		// give a factor of 0.8, so a 1000 hit becomes 800.
		totalReduceDamagePercent = 1-count*_reduceDamagePercent;
		SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
		Labyrinth.CalculateDisplayKiller();
	}
		
	public override void DeActivate()
	{
		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++){
			if(Labyrinth.LevelPlayerMonster[i].mData.race == _race){
				Labyrinth.LevelPlayerMonster[i].mData.mAttack -= 500;
			}
		}
		SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
		Labyrinth.CalculateDisplayKiller();
	}
		
	void Attack(){
		// Fires only once, because both handlers are removed after the stored damage is spent:
		// 4000 stored at 0.5 deals 2000 to all enemies.
		if(_endTurnDamage){
			Status.skillEffect.largeEffect(_element, _playerMonster.mData.mElement);
			Labyrinth.instance.DamageAllEnemy(storeDamage*_endTurnAttackPercent, _element, _playerMonster, _considerDefence);
			SkillInstance.getHurtDamageEvent -= StoreDamagePhease;
			SkillInstance.performEnemyAttackEvent -= Attack;
		}
	}
		
	public void StoreDamagePhease(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType){
		// Only damage with a non-zero element is added to the store.
		if(element != 0){
			storeDamage += damage;
		}
	}
	
	void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting){
		if(IgnoreDamageType.IsIgnoreReduceDamageForActiveSkill(ignoreReduceDamage)){
			return;
		}
		// Damage is scaled only when the source enemy has data, and the sound is skipped for test
		// calculations.
		if(enemyInstance.mData != null){
			if(!isTesting){
				AudioController.sfx.Play(Sound1.instance.mitigateDefenceEachRound);
			}
			damage = damage*totalReduceDamagePercent;
		}
	}
		
	public override void Save(int[] saveArray, ref int saveArrayCounter){
		// Leading tag for this status type; the array constructor begins reading after it.
		saveArray[saveArrayCounter++] = 36;
		saveArray[saveArrayCounter++] = (int)(_reduceDamagePercent*100f);
		saveArray[saveArrayCounter++] = _damgeUp;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = _race;
		saveArray[saveArrayCounter++] = _endTurnDamage ? 1 : 0;
		saveArray[saveArrayCounter++] = (int)(_endTurnAttackPercent*100f);
		saveArray[saveArrayCounter++] = _considerDefence ? 1 : 0;
		saveArray[saveArrayCounter++] = _playerMonster.arrayIndex;
	}	
}
