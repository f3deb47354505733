/*
 * Enemy status that damages its enemy once per enemy round until its base turn countdown ends.
 * Each round it plays a sound and spawns the poison particle at the enemy's face. After 0.4
 * seconds it hurts the enemy by the caster's attack times damagePercent and starts Die if the
 * enemy is then waiting to die. Save writes code 3, turns, caster index, id and percent.
 */
using UnityEngine;
using System.Collections;

public class PoisonStatus : EnemyStatus {
	float damagePercent;
	
	public PoisonStatus(PlayerMonsterInstance playerMonsterInstance, float damagePercent, int numOfTurn, int id) {
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		this.damagePercent = damagePercent;
	}
	
	/// <summary>
	/// Reads in Save's order, which differs from the other constructor's parameter order: turns,
	/// caster index, id, then percent in hundredths.
	/// </summary>
	public PoisonStatus(int[] saveArray, ref int saveArrayCounter) {
		turnLeft = saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		id = saveArray[saveArrayCounter++];
		damagePercent = saveArray[saveArrayCounter++] / 100f;
	}
	
	public override void Activate(EnemyInstance enemyInstance) {
		iconIndex = IconIndex.ICON005;
		grouping = 8;
	}
	
	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime) {
		// Raises the shared delay to at least 0.5 seconds: 0.3 becomes 0.5, while 0.8 is left
		// unchanged.
		if (delayTime <= 0.5f) {
			delayTime = 0.5f;
		}
		AudioController.sfx.Play(Sound1.instance.poisonEachRound);
		CoroutineControl.instance.StartCoroutine(Attack(enemyInstance));
		
		GameObject.Instantiate(BriviriaParticleBank.instance.posisoneffect, enemyInstance.monsterFaceT.position, Quaternion.identity);
	}
	
	public override EnemyStatus New() {
		// The copy takes the current turnLeft, so each enemy's countdown starts from the
		// template's value.
		PoisonStatus result = new PoisonStatus(_playerMonsterInstance, damagePercent, turnLeft, id);
		return result;
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 3;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = id;
		// The percent is saved in truncated hundredths, so 0.255 is saved as 25 and reloads as
		// 0.25.
		saveArray[saveArrayCounter++] = (int)(damagePercent * 100);
	}
	
	IEnumerator Attack(EnemyInstance enemyInstance) {
		yield return new WaitForSeconds(0.4f);
	// With attack 1000 and damagePercent 0.3, the hit is 300.
	Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(_playerMonsterInstance.mData.mAttack * damagePercent, 0, _playerMonsterInstance, false, null, true), enemyInstance);
		
		if (enemyInstance.waitingToDie) {
			CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.1f));
		}
	}
}
