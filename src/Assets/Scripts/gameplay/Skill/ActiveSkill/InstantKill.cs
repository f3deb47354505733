/// <summary>
/// Attack skill that kills enemies at or below a health fraction. An enemy counts if it is not
/// dead, not waiting to die and not hidden, and its current HP divided by max HP is at most the
/// threshold; CheckCanUse applies the same test. Activate hooks _ChangeHurtHP onto the
/// after-defence damage event only for the loop. During that time each zero-damage Hurt call is
/// raised to current HP plus one, so an enemy at 40 HP takes 41. Enemies then waiting to die get a
/// Die coroutine. During a puzzle round the round-end block counter is raised; otherwise GUI
/// buttons are disabled until the closing re-enable check.
/// </summary>
public class InstantKill : ActiveSkill {
	float _belowBloodPercent;
	int killCounter;
	
	public InstantKill(float belowBloodPercent) {
		_belowBloodPercent = belowBloodPercent;
		isAttackSkill = true;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
		AudioController.sfx.Play(Sound1.instance.instantKill);
		if (Puzzle.duringPuzzleRound) {
			Labyrinth.blockEndWholeRoundCounter++;
		} else {
			GUILibObject.DisableGUIButton();
		}
		
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;	
		
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			if (!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].hided && (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP / Labyrinth.BattleZoneEnemy[i].mData.mMaxHP <= _belowBloodPercent)) {
				Labyrinth.BattleZoneEnemy[i].isInstantKill = true;
			Labyrinth.BattleZoneEnemy[i].Hurt(0, 0, playerMonsterInstance, false, null, true, false, false, true, 8);
				
				if (Labyrinth.BattleZoneEnemy[i].waitingToDie) {
					CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].Die(0));
				}
			
				killCounter++;
			}
		}
		
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
		
		if (killCounter > 0) {
			SkillInstance.skillEffect.largeEffect(playerMonsterInstance.mData.mElement, playerMonsterInstance.mData.mElement);
		}
		
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
		
		RestoreGameplay.SaveGame(false);
	}
	
	public override bool CheckCanUse() {
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			if (!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided && !Labyrinth.BattleZoneEnemy[i].waitingToDie && (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP / Labyrinth.BattleZoneEnemy[i].mData.mMaxHP <= _belowBloodPercent)) {
				return true;
			}
		}
		
		return false;
	}
	
	void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1) {
		damage = oldDamage = enemyInstance.mData.mCurrentHP + 1;
	}
}
