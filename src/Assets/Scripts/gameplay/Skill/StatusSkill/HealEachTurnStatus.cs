/*
 * Player status that heals once per enemy round by the monster's recover stat times the heal rate.
 * It shows the amount through the healing display and applies it in a coroutine. Expiry uses the
 * base countdown on turnLeft. Save writes code 5, then the monster index, turns, rate and id, and
 * the loading constructor reads them back in that order.
 */
using UnityEngine;
using System.Collections;

public class HealEachTurnStatus : PlayerStatus {
	float _healRate;	
	
	public HealEachTurnStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float healRate, int id) {
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		_healRate = healRate;
		this.id = id;
	}
	
	/// <summary>
	/// Reads the fields Save writes after its leading code 5, in the same order, and advances the
	/// shared counter past them.
	/// </summary>
	public HealEachTurnStatus(int[] saveArray, ref int saveArrayCounter) {
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		// The rate is saved in truncated thousandths: 1.5 round-trips as 1500, but any part below
		// 0.001 is lost.
		_healRate = saveArray[saveArrayCounter++] / 1000f;
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate() {
		iconIndex = IconIndex.ICON012;
		grouping = 2;
	}
	
	public override void FunctionCalledEachEnemyRound(ref float delayTime) {
		// With recover 200 and rate 1.5 the displayed and applied heal is 300.
		Labyrinth.playerHealingDisplayHandler.GetHeal(_playerMonsterInstance.mData.mRecover * _healRate);
		Labyrinth.playerHealingDisplayHandler.EndDisplay(0.7f);
		CoroutineControl.instance.StartCoroutine(HPRecover(_playerMonsterInstance.mData.mRecover * _healRate));
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 5;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_healRate * 1000);
		saveArray[saveArrayCounter++] = id;
	}
	
	/// <summary>
	/// The effect and HP change happen at once; nothing follows the 0.1 second wait.
	/// </summary>
	IEnumerator HPRecover(float hpr) {
		Labyrinth.instance.HpRecoverEffectPlay();
		Labyrinth.instance.ApplyEffectToPlayer(hpr);
		yield return new WaitForSeconds(0.1f);
	}
}
