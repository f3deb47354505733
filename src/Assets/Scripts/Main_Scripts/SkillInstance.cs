using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The battle's event hub. Skills, statuses and enemy attributes add their handlers to these events;
// Labyrinth, Puzzle, EnemyInstance and PlayerMonsterInstance raise them at each step of a round. A raiser
// hands its ref arguments from handler to handler, so each handler may change the damage or the time.
public abstract class SkillInstance
{
	public static Labyrinth lab { get { return Labyrinth.instance; } }
	public static SkillEffect skillEffect { get { return GamePlay.getInstance().skillEffect; } }

	#region Events
	public static VoidDelegate enterBattleZoneEvent, activateSkillAfterEnemyAppearEvent, enemyAppearedEvent, retrySuccessEvent, exitGameplayEvent;
	public static VoidDelegateRefBool endBattleZoneEvent;
	public static VoidDelegate startProcessPlayerRoundEvent, startMoveGemEvent, fingerUpEvent, eventCalledBeforeNewGemMoveDown, endWholeRoundEvent;
	public static VoidDelegateIntIntIntV3 eatComboEvent;
	public static VoidDelegate performPlayerAttack1Event, performPlayerAttackEvent, performPlayerAttack2Event, performPlayerAttack3Event;
	public static VoidDelegate performEnemyAttackEvent;
	public static VoidDelegateRefFloat finishDamageEnemyEvent;
	public static VoidDelegateEIBoolRefFloat separateEnemyAttackEvent;
	public static VoidDelegateRefFloatS alterToEnemyDamageEvent;
	public static VoidDelegateRefFloatSS alterToEnemyDamageAfterDefenceEvent;
	public static VoidDelegateEIFI getHurtDamageEvent;
	public static VoidDelegateGetHurt2 getHurtDamage2Event;
	public static VoidDelegateRefFloatMB0 alterToPlayerDamage0Event;
	public static VoidDelegateRefFloatMB1 alterToPlayerDamageEvent, alterToPlayerDamage2Event, alterToPlayerDamage3Event;
	public static VoidDelegateRefFloatBool alterPlayerHPEvent;
	public static VoidDelegateF getAlterPlayerHPEvent;
	public static VoidDelegateActiveSkill useSkillEvent;
	#endregion

	#region Raisers
	public static void EnterBattleZoneEvent() { if (enterBattleZoneEvent != null) enterBattleZoneEvent(); }
	public static void ActivateSkillAfterEnemyAppearEvent() { if (activateSkillAfterEnemyAppearEvent != null) activateSkillAfterEnemyAppearEvent(); }
	public static void RetrySuccessEvent() { if (retrySuccessEvent != null) retrySuccessEvent(); }
	public static void EndBattleZoneEvent(ref bool skipEnd) { if (endBattleZoneEvent != null) endBattleZoneEvent(ref skipEnd); }
	public static void StartProcessPlayerRoundEvent() { if (startProcessPlayerRoundEvent != null) startProcessPlayerRoundEvent(); }
	public static void StartMoveGemEvent() { if (startMoveGemEvent != null) startMoveGemEvent(); }
	public static void FingerUpEvent() { if (fingerUpEvent != null) fingerUpEvent(); }
	public static void EventCalledBeforeNewGemMoveDown() { if (eventCalledBeforeNewGemMoveDown != null) eventCalledBeforeNewGemMoveDown(); }
	public static void EndWholeRoundEvent() { if (endWholeRoundEvent != null) endWholeRoundEvent(); }
	public static void PerformEnemyAttackEvent() { if (performEnemyAttackEvent != null) performEnemyAttackEvent(); }
	public static void FinishDamageEnemyEvent(ref float delayTime) { if (finishDamageEnemyEvent != null) finishDamageEnemyEvent(ref delayTime); }
	public static void UseSkillEvent(ActiveSkill activeSkill) { if (useSkillEvent != null) useSkillEvent(activeSkill); }

	// The raise waits delay seconds when the enemies are put back by a restore instead of appearing.
	public static void EnemyAppearedEvent(float delay = 0f)
	{
		if (delay > 0f)
			CoroutineControl.instance.StartCoroutine(EnemyAppearedLater(delay));
		else if (enemyAppearedEvent != null)
			enemyAppearedEvent();
	}

	static IEnumerator EnemyAppearedLater(float delay)
	{
		yield return new WaitForSeconds(delay);
		EnemyAppearedEvent();
	}

	public static void EatComboEvent(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGems, ref float damageMultiplier, ref float hpMultiplier)
	{
		if (eatComboEvent != null) eatComboEvent(numEaten, numEatenLv2, element, pos, eatenGems, ref damageMultiplier, ref hpMultiplier);
	}

	// 1 comes before the attack boosts, 2 after them, 3 last (it sees the final attack).
	public static void PerformPlayerAttackEvent()
	{
		if (performPlayerAttack1Event != null) performPlayerAttack1Event();
		if (performPlayerAttackEvent != null) performPlayerAttackEvent();
		if (performPlayerAttack2Event != null) performPlayerAttack2Event();
		if (performPlayerAttack3Event != null) performPlayerAttack3Event();
	}

	public static void SeparateEnemyAttackEvent(EnemyInstance enemyInstance, ref bool canAttack, ref float additionalSeparateTime)
	{
		if (separateEnemyAttackEvent != null) separateEnemyAttackEvent(enemyInstance, ref canAttack, ref additionalSeparateTime);
	}

	public static void AlterToEnemyDamageEvent(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (alterToEnemyDamageEvent != null) alterToEnemyDamageEvent(attacker, ref damage, element, enemyInstance, ref ignoreElement, isTesting, attackType);
	}

	public static void AlterToEnemyDamageAfterDefenceEvent(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int element, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		if (alterToEnemyDamageAfterDefenceEvent != null) alterToEnemyDamageAfterDefenceEvent(attacker, ref damage, ref oDamage, element, enemyInstance, isTesting, attackType);
	}

	public static void GetHurtDamageEvent(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		if (getHurtDamageEvent != null) getHurtDamageEvent(attacker, enemyInstance, damage, element, attackType);
	}

	public static void GetHurtDamage2Event(EnemyInstance enemyInstance, float damage, int element)
	{
		if (getHurtDamage2Event != null) getHurtDamage2Event(enemyInstance, damage, element);
	}

	// damage is negative. Event 0 may set the ignore flags the others are given; 3 makes the last change
	// (surviving a deadly blow), and 2 (recover, retribute) hears the final damage.
	public static void AlterToPlayerDamageEvent(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack = true, bool isTesting = false)
	{
		int ignoreReduceDamage = 0;
		bool ignoreIncreaseDamage = false, ignoreSideEffect = false;
		if (alterToPlayerDamage0Event != null)
			alterToPlayerDamage0Event(ref damage, enemyInstance, element, directAttack, ref ignoreReduceDamage, ref ignoreIncreaseDamage, ref ignoreSideEffect, isTesting);
		if (alterToPlayerDamageEvent != null)
			alterToPlayerDamageEvent(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
		if (alterToPlayerDamage3Event != null)
			alterToPlayerDamage3Event(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
		if (alterToPlayerDamage2Event != null)
			alterToPlayerDamage2Event(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
	}

	// magnitude > 0 heals; the get event hears the final change.
	public static void AlterPlayerHPEvent(ref float magnitude, bool forceHeal)
	{
		if (alterPlayerHPEvent != null) alterPlayerHPEvent(ref magnitude, forceHeal);
		if (getAlterPlayerHPEvent != null) getAlterPlayerHPEvent(magnitude);
	}

	// The battle is over: tells every listener, takes the team's skills off and forgets every handler.
	public static void ExitGameplayEvent()
	{
		if (exitGameplayEvent != null) exitGameplayEvent();
		ClearAllSkills(null);
		enterBattleZoneEvent = activateSkillAfterEnemyAppearEvent = enemyAppearedEvent = retrySuccessEvent = exitGameplayEvent = null;
		startProcessPlayerRoundEvent = startMoveGemEvent = fingerUpEvent = eventCalledBeforeNewGemMoveDown = endWholeRoundEvent = null;
		performPlayerAttack1Event = performPlayerAttackEvent = performPlayerAttack2Event = performPlayerAttack3Event = performEnemyAttackEvent = null;
		alterToPlayerDamageEvent = alterToPlayerDamage2Event = alterToPlayerDamage3Event = null;
		endBattleZoneEvent = null;
		eatComboEvent = null;
		finishDamageEnemyEvent = null;
		separateEnemyAttackEvent = null;
		alterToEnemyDamageEvent = null;
		alterToEnemyDamageAfterDefenceEvent = null;
		getHurtDamageEvent = null;
		getHurtDamage2Event = null;
		alterToPlayerDamage0Event = null;
		alterPlayerHPEvent = null;
		getAlterPlayerHPEvent = null;
		useSkillEvent = null;
	}
	#endregion

	#region Team
	static int[] onOffKept;

	// Takes the team's leader, team and on/off skills off and forgets them (a rebuilt team makes new ones).
	// With leaving (the members merged away by MonstersIntegrationAS), the on/off skills of the others that
	// are on are noted for ReInitSkills at their places in the rebuilt team, where the merged monster takes
	// the place of the first leaving member.
	public static void ClearAllSkills(bool[] leaving)
	{
		onOffKept = null;
		if (leaving != null)
		{
			List<int> kept = new List<int>();
			for (int i = 0; i < OnOffActiveSkill.activatedSkillPlayerIndex.Count; i++)
			{
				int old = OnOffActiveSkill.activatedSkillPlayerIndex[i];
				if (leaving[old])
					continue;
				int place = 0;
				bool merged = false;
				for (int j = 0; j < old; j++)
				{
					if (leaving[j]) merged = true;
					else place++;
				}
				kept.Add(merged ? place + 1 : place);
			}
			kept.Insert(0, kept.Count);
			onOffKept = kept.ToArray();
		}
		OnOffActiveSkill.DeActivateAll();
		OnOffActiveSkill.ReInit();

		PassiveSkill2.DeactivatePassiveSkill();
		if (Labyrinth.leaderPassiveSkill != null) Labyrinth.leaderPassiveSkill.ReInit();
		if (Labyrinth.helperPassiveSkill != null) Labyrinth.helperPassiveSkill.ReInit();
		Labyrinth.leaderPassiveSkill = Labyrinth.helperPassiveSkill = null;

		if (PlayerData.partySkills != null)
		{
			for (int i = 0; i < PlayerData.partySkills.Length; i++)
			{
				if (PlayerData.partySkills[i] != null) PlayerData.partySkills[i].DeActivate();
			}
		}
		PlayerData.partySkills = new PartySkill[0];
	}

	// Rebuilds the team from these cards with their skills on again (after ClearAllSkills): activeCounter
	// holds each member's cool-down (-1: a fresh one, the last is the helper's); the HP left is kept.
	public static void ReInitSkills(Card[] cards, int[] overridePic, int[] activeCounter)
	{
		float hp = PlayerData.mCurrentHP;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].Destroy();
			Object.Destroy(Labyrinth.LevelPlayerMonster[i]);
		}
		Labyrinth.LevelPlayerMonster.Clear();

		lab.ReadyPlayer(cards, overridePic);

		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (activeCounter[i] < 0)
				continue;
			Labyrinth.LevelPlayerMonster[i].mData.currentActiveSkillRound = activeCounter[i];
			if (activeCounter[i] == 0)
				Labyrinth.LevelPlayerMonster[i].MakeCDZeroWithEffect();
		}
		if (onOffKept != null)
		{
			int counter = 0;
			OnOffActiveSkill.Load(onOffKept, ref counter);
			onOffKept = null;
		}

		PlayerData.mCurrentHP = hp;
		PlayerData.ReInitMaxHP();
	}

	public static PlayerMonsterInstance[] GetPlayerMonstersByRace(int[] races)
	{
		List<PlayerMonsterInstance> result = new List<PlayerMonsterInstance>();
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (System.Array.IndexOf(races, Labyrinth.LevelPlayerMonster[i].mData.race) != -1)
				result.Add(Labyrinth.LevelPlayerMonster[i]);
		}
		return result.ToArray();
	}

	// A pulsing tint on the face of a member whose leader skill is working (e.g. its HP condition is met).
	static readonly Color[] faceHintColors = { Color.white, new Color(1f, 0.55f, 0.55f, 1f), Color.white };

	public static void DisplayPlayerFaceHint(PlayerMonsterInstance playerMonster)
	{
		Animate_Color ani = playerMonster.myR.GetComponent<Animate_Color>();
		if (ani == null)
			ani = playerMonster.myR.gameObject.AddComponent<Animate_Color>();
		if (!ani.enabled)
			ani.init(faceHintColors, 0.8f, CurveMode.linear, -1, AniEndAction.disableScript);
	}

	public static void UnDisplayPlayerFaceHint(PlayerMonsterInstance playerMonster)
	{
		Animate_Color ani = playerMonster.myR.GetComponent<Animate_Color>();
		if (ani != null && ani.enabled)
			ani.end();
	}
	#endregion
}
