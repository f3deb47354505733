/*
 * Base class for statuses attached to enemies. Subclasses supply Activate and New, and may
 * override the per-round hooks. The default end-of-round hook counts turnLeft down and deactivates
 * at zero. The static helpers attach a fresh copy from New to each enemy that is not waiting to
 * die, dead or hidden. They can also spawn an effect at that enemy's face, and then save the game.
 */
using UnityEngine;
using System.Collections;

public abstract class EnemyStatus : Status {
	public abstract void Activate(EnemyInstance enemyInstance);
	
	public virtual void Activate2(EnemyInstance enemyInstance) {
		
	}
	
	public virtual void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime) {
		
	}
	
	/// <summary>
	/// Returns true once the status has expired: with turnLeft at 1 it drops to 0, DeActivate runs
	/// and true is returned, while 3 becomes 2 and returns false.
	/// </summary>
	public virtual bool FunctionCalledEachEndRound(EnemyInstance enemyInstance) {
		turnLeft--;
		if (turnLeft <= 0) {
			DeActivate();
			return (true);
		} else {
			return (false);
		}
	}
	
	/// <summary>
	/// Each enemy receives its own object from this call, so implementations must return a new
	/// instance rather than the template.
	/// </summary>
	public abstract EnemyStatus New();
	
	public static void AddToAll(EnemyStatus status, GameObject effect = null) {
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided) {
				Labyrinth.BattleZoneEnemy[i].AddStatus(status.New());
				if (effect != null) {
					GameObject.Instantiate(effect, Labyrinth.BattleZoneEnemy[i].monsterFaceT.position,Quaternion.identity);
				}
			}
		}	
		
		RestoreGameplay.SaveGame(false);
	}
	
	/// <summary>
	/// Spawns the effects first, then disables GUI buttons while waiting delayTime. Eligibility is
	/// checked again after the wait, so an enemy that died meanwhile gets no status. Buttons are
	/// re-enabled only after the save and a zero-second wait.
	/// </summary>
	public static IEnumerator AddToAll(float delayTime, EnemyStatus status, GameObject effect = null) {	
		if (effect != null) {
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
				if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided) {
					GameObject.Instantiate(effect, Labyrinth.BattleZoneEnemy[i].monsterFaceT.position, Quaternion.identity);
				}
			}
		}
		
		GUILibObject.DisableGUIButton();
		
		yield return new WaitForSeconds(delayTime);
		
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided) {
				Labyrinth.BattleZoneEnemy[i].AddStatus(status.New());
			}
		}	
		
		RestoreGameplay.SaveGame(false);
		
		yield return new WaitForSeconds(0f);
		
		GUILibObject.EnableGUIButton();
	}
	
	/// <summary>
	/// An ineligible enemy gets no status and no effect, but the game is still saved.
	/// </summary>
	public static void AddToSingle(EnemyInstance enemyInstance, EnemyStatus status, GameObject effect = null) {
		if (!enemyInstance.waitingToDie && !enemyInstance.isDead && !enemyInstance.hided) {
			enemyInstance.AddStatus(status.New());
			if (effect != null) {
				GameObject.Instantiate(effect, enemyInstance.monsterFaceT.position, Quaternion.identity);
			}
		}
		
		RestoreGameplay.SaveGame(false);
	}
}
