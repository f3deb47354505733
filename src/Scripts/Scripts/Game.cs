/*
 * Sends the player's game actions to the server and folds the replies back into the shared static
 * runtimeData. Each method builds a string-keyed dictionary, passes it to API.Request with an
 * endpoint path, and in the reply runs RespondChecker.Validate with a reply type. The reply
 * handlers act on respondCode 1, and some call a failure callback on other codes. Spending actions
 * first check the local diamond or friend-point balance and return early through a callback
 * without sending anything. Floor clear and fail also serialise battle statistics from runtimeData
 * into JSON strings, and several methods add Tencent session fields when asked to sync the
 * balance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using GameJSON;

/// <summary>
/// GameServer records the information of the game
/// </summary>
public partial class Game {




	/// <summary>
	/// Clear Current Floor Request for changing Floor data
	/// </summary>
	/// <param name="onSuccess">The callback if this action success</param>
	public static void ClearCurrentFloor(System.Action onSuccess,bool syncTCBlanace = false,TencentLoginData getTCData = null)
	{
		// The floor-clear payload is filled here, not when the timer below fires, so the entries
		// hold the values runtimeData has at this moment.
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("floorId", runtimeData.currentFloor.floorId);
		dict.Add("team", runtimeData.currentTeamIndex);
		dict.Add("floorHash", runtimeData.currentFloorHash);
		// helper_uid is sent only when a helper was picked, so without one the server sees no key
		// at all, whereas gamePlayData below carries a helperUid of 0.
		if(runtimeData.currentSelectedHelper != null)
		{
			dict.Add("helper_uid", runtimeData.currentSelectedHelper.uid);
		}
		dict.Add("waves", runtimeData.currentWaveIndex);
		dict.Add("maxAttack", runtimeData.maxAttack);
		dict.Add("maxCombo", runtimeData.maxCombo);
		// The loading-time statistics come from URLRequest statics rather than runtimeData.
		dict.Add("minLoad", URLRequest.minLoadingTime);
		dict.Add("maxLoad", URLRequest.maxLoadingTime);
		dict.Add("avgLoad", URLRequest.averageLoadingTime);
		dict.Add("bootTime", runtimeData.bootLoadingTime);	
		dict.Add("inGameRanking", "1");	
		
		// Tencent fields are added only when the flag is true and the data is non-null; the flag
		// alone with null data adds nothing. user_id repeats openId.
		if (syncTCBlanace  && getTCData != null)
		{
			dict.Add("syncBalance","1");	
			dict.Add("openid",getTCData.openId);
			dict.Add("openKey",getTCData.openKey);
			dict.Add("payToken",getTCData.payToken);
			dict.Add("pf",getTCData.pf);
			dict.Add("pfKey",getTCData.pfKey);
			dict.Add("sessionId",getTCData.sessionId);
			dict.Add("sessionType",getTCData.sessionType);
			dict.Add("channelId",getTCData.channelId);
			dict.Add("user_id",getTCData.openId);
		}		

		// ACS entries are merged flat into the same dictionary. Dictionary.Add throws on a
		// repeated key, and this loop is outside the try below, so these keys must not match any
		// added above.
		var ACSData = GetACSdata();
		foreach (KeyValuePair<string, object> keyPair in ACSData)
		{
			dict.Add(keyPair.Key, keyPair.Value);
		}
		// If any step in this block throws, the catch adds error and exception, and the request is
		// still sent with whatever keys were added before the throw.
		try {
			
			// acsh is the checksum of the very acs string sent next to it, computed with an empty
			// second argument.
			var acs = GetACSJson();
			dict.Add("acs", acs);
			dict.Add("acsh", Checksum.GetHash(acs, string.Empty));
            
			GamePlayData gData = new GamePlayData ();
			gData.stage.stageID = runtimeData.currentStage.stageId;
			gData.stage.stageType = runtimeData.currentStage.type.ToString();
			gData.stage.stageZone = runtimeData.currentStage.zone.type.ToString();
			gData.floor.staminaCost = runtimeData.currentFloor.stamina;
			
			// Traced: with currentStamina 50 and a floor cost of 10, staminaBeforeBattle is 40 and
			// staminaAfterBattle is 50.
			gData.user.staminaBeforeBattle = runtimeData.user.currentStamina - runtimeData.currentFloor.stamina;
			gData.user.staminaAfterBattle = runtimeData.user.currentStamina;
			gData.user.retryCount = runtimeData.retryTime;
			
			gData.team.maxHP = runtimeData.maxHP;
			gData.team.maxRecover = runtimeData.maxRecoverHP;
			gData.team.endHP = runtimeData.playerHPWhenExitGameplay;
			gData.team.teamSize = runtimeData.currentTeam.totalCost;

			// idx advances for null slots too, so playerAttackTimes stays indexed by slot
			// position. For slots A, null, B, card A reads index 0 and B reads index 2, and
			// totalCount is times[0] + times[2].
			int idx = 0;
			int totalCount = 0;
			foreach(Card card in runtimeData.currentTeam.cards.Values)
			{
				if(card == null)
				{
					idx++;
					continue;
				}
				GamePlayData.Team.TeamCard tGPCard = new GamePlayData.Team.TeamCard();
				tGPCard.monsterId = card.monsterId;
				tGPCard.monsterLevel = card.level;
				tGPCard.attackCount = runtimeData.playerAttackTimes[idx];
				
				gData.team.teamList.Add(tGPCard);
				totalCount+=runtimeData.playerAttackTimes[idx];
				idx++;
			}
			
			
			// The enemy-side totals are copied as they stand, while totalDamageCountToEnemy uses
			// the totalCount summed in the loop rather than a runtimeData field.
			gData.team.totalDamageByEnemy = runtimeData.totalDamageTaken;
			gData.team.totalDamageCountByEnemy = runtimeData.monsterAttackTime;
			gData.team.minDamageByEnemy = runtimeData.minDamageTaken;
			gData.team.maxDamageByEnemy = runtimeData.maxDamageTaken;;
			
			gData.team.totalDamageToEnemy = runtimeData.totalDamageToEnemy;
			gData.team.totalDamageCountToEnemy = totalCount;
			gData.team.minDamageToEnemy = runtimeData.minDamageToEnemy;
			gData.team.maxDamageToEnemy = runtimeData.maxDamageToEnemy;
			// Without a helper only helperUid is set, to 0, and the helper monster fields keep
			// their GamePlayData defaults.
			if(runtimeData.currentSelectedHelper != null)
			{
				gData.team.helperUid = runtimeData.currentSelectedHelper.uid;
				gData.team.helperMonsterId = runtimeData.currentSelectedHelper.helperCard.monsterId;
				gData.team.helperMonsterLevel = runtimeData.currentSelectedHelper.helperCard.level;
			}
			else
			{
				gData.team.helperUid = 0;
			}

			// gamePlayData travels as one JSON string value inside the dictionary, not as nested
			// entries.
			dict.Add ("gamePlayData", JsonWriter.Serialize (gData));

// SkillUsedTime is comma-separated text, parsed into a fixed six-slot array. int.TryParse writes 0
// for any piece that fails, so "3,,1" gives [3,0,1,0,0,0].
String[] SkillUsedTimeSep = runtimeData.SkillUsedTime.Split(',');
int[] SkillUsedTimeAry = new int[6];
for (int i=0;i<SkillUsedTimeSep.Count();i++)
{
	int.TryParse(SkillUsedTimeSep[i], out SkillUsedTimeAry[i]) ;
}

			// A second statistics object is filled field by field from runtimeData counters and
			// the parsed skill array, and is sent as its own JSON string.
			GamePlayTLData gPTL = new GamePlayTLData();
			gPTL.a = runtimeData.playerHPWhenExitGameplay;
			gPTL.b = runtimeData.maxRecoverHP;
			gPTL.c = runtimeData.totalRecoverCount;
			gPTL.d = runtimeData.totalRecoverHP;
			gPTL.e = runtimeData.maxDamageTaken;
			gPTL.f = runtimeData.playerDamageTakenCount;
			gPTL.g = runtimeData.totalDamageTaken;
			gPTL.h = runtimeData.fullAttackCount;
			gPTL.i = SkillUsedTimeAry;
			gPTL.j = runtimeData.cardCD;
			gPTL.k = runtimeData.totalNormalDamageDealByPlayer;
			gPTL.l = runtimeData.totalSkillDamageDealByPlayer;
			gPTL.m = runtimeData.maxNormalDamageDealByPlayerInt;
			gPTL.n = runtimeData.minNormalDamageDealByPlayer;
			gPTL.o = runtimeData.CombinedPlayerAttackTimes;
			gPTL.p = runtimeData.combinedTotalNormalDamageDealByPlayer;
			gPTL.q = runtimeData.InstantSkillDamage;
			gPTL.r = runtimeData.eatGemRound;
			gPTL.s = runtimeData.maxNormalDamageDealByPlayer;
			gPTL.t = runtimeData.maxComboMultiplier;
			gPTL.u = runtimeData.playerAttackTimes;
			gPTL.v = runtimeData.activeAttackNumMax;
			gPTL.w = runtimeData.totalDamageTaken;
			gPTL.x = runtimeData.totalEnemyInitHP;
			gPTL.y = runtimeData.totalEnemyNum;

			dict.Add("gamePlayTLData", JsonWriter.Serialize (gPTL));





		} catch (Exception e)
		{
			// The exception text replaces the statistics that could not be built, so the request
			// still goes out.
			dict.Add("error", true);
			dict.Add("exception",e.ToString() );
		}
		
		// The tutorial step and the waiting or hint display run now, before the request is even
		// scheduled.
		if (tutorialMode)
			TutorialController.Continue (2);
		
		if (tutorialMode)
			NetworkWaiting ();
		else
			ShowHints();

		// Traced: in tutorial mode with floorId 6 and completed floors 1 to 5, the maximum is 5,
		// which is below 6, so the announcement flag is set.
		var floorId = runtimeData.currentFloor.floorId;
		var maxCompletedFloorId = Mathf.Max (runtimeData.user.completedFloorIds.ToArray ());
		if (tutorialMode && floorId == 6 && maxCompletedFloorId < 6)
            TutorialController.isShownAnnouncement = true;
		
		// The request is sent from a callback of a timer created with 1000 and started with Run.
		// The lambda captures the dictionary built above and routes the reply to checkFloorClear
		// with onSuccess.
		Timer.Create(1000, (obj)=>{API.Request("floor/clear", dict, (request) => 
		         {
            checkFloorClear(request, onSuccess);
		}, API.Mode.NORMAL);}).Run();
	}
	
	// Reply of floor/clear: the floor is over; keep the result for the result view and
	// count the story items this clear added to the current stage.
	static void checkFloorClear(URLRequest request, System.Action onSuccess)
	{
		// Only respondCode 1 changes anything. Other codes leave the floor flags, runtime data and
		// onSuccess untouched.
		RespondChecker.Validate<FloorClear>(request, (respondCode, json) => 
		{
			switch(respondCode)
			{
			case 1:
				Stage stage = runtimeData.currentStage;
				// itemsBefore is read before NewSetUser and NewSetOpenStages run, so the later
				// subtraction compares against the value before the reply. For example, 3 before
				// and 5 after gives resultNewItemCount 2.
				int itemsBefore = stage.itemCollected;
				// The floor is closed locally only after the server has accepted the clear.
				floorDataReady = false;
				restoreOnResume = false;
				ResetCurrentFloorWaves();
				ResetOverrideTeam();
				NewSetUser(json, false);
				// NewSetOpenStages runs only when floorList is present, although it also receives
				// stageList.
				if (json.data.floorList != null)
					NewSetOpenStages(json.data.stageList, json.data.floorList);
				runtimeData.clearFloorData = json.data;
				runtimeData.resultLastStageId = stage.stageId;
				runtimeData.resultNewItemCount = stage.itemCollected - itemsBefore;
				// A stageClear flag in the reply triggers the achievement report before the
				// caller's callback.
				if (json.data.stageClear)
					ReportStageClearedAchievementIfAvailable();
				// onSuccess runs last, after the user, stages and result fields are updated, so it
				// sees the new state.
				RunAction(onSuccess);
				break;
			}
		});
	}
	
	/// <summary>
	/// Fail Current Floor Request for changing Floor data
	/// </summary>
	public static void FailCurrentFloor(string tc_user_id = "")
	{
		// Unlike the clear path, the fail path resets the floor state and calls UserInfoUpdated
		// before sending, so the local reset happens even if the request never succeeds.
		ResetCurrentFloorWaves();
		ResetOverrideTeam();
		
		floorDataReady = false;
		restoreOnResume = false;
		
		UserInfoUpdated();
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("floorId", runtimeData.currentFloor.floorId);
		dict.Add("team", runtimeData.currentTeamIndex);
		// user_id is always sent, as an empty string when no Tencent id is given.
		dict.Add("user_id", tc_user_id);
		// The same statistics as in ClearCurrentFloor are built here, but this payload carries no
		// ACS fields, loading times or tutorial handling.
		try {
			
			
			GamePlayData gData = new GamePlayData ();
			gData.stage.stageID = runtimeData.currentStage.stageId;
			gData.stage.stageType = runtimeData.currentStage.type.ToString();
			gData.stage.stageZone = runtimeData.currentStage.zone.type.ToString();
			gData.floor.staminaCost = runtimeData.currentFloor.stamina;
			
			gData.user.staminaBeforeBattle = runtimeData.user.currentStamina - runtimeData.currentFloor.stamina;
			gData.user.staminaAfterBattle = runtimeData.user.currentStamina;
			gData.user.retryCount = runtimeData.retryTime;
			
			gData.team.maxHP = runtimeData.maxHP;
			gData.team.maxRecover = runtimeData.maxRecoverHP;
			gData.team.endHP = runtimeData.playerHPWhenExitGameplay;
			gData.team.teamSize = runtimeData.currentTeam.totalCost;
			
			
			int idx = 0;
			int totalCount = 0;
			foreach(Card card in runtimeData.currentTeam.cards.Values)
			{
				if(card == null){
					idx++;
					continue;
				}
				GamePlayData.Team.TeamCard tGPCard = new GamePlayData.Team.TeamCard();
				tGPCard.monsterId = card.monsterId;
				tGPCard.monsterLevel = card.level;
				tGPCard.attackCount = runtimeData.playerAttackTimes[idx];
				
				gData.team.teamList.Add(tGPCard);
				totalCount+=runtimeData.playerAttackTimes[idx];
				idx++;
			}
			
			
			
			gData.team.totalDamageByEnemy = runtimeData.totalDamageTaken;
			gData.team.totalDamageCountByEnemy = runtimeData.monsterAttackTime;
			gData.team.minDamageByEnemy = runtimeData.minDamageTaken;
			gData.team.maxDamageByEnemy = runtimeData.maxDamageTaken;;
			
			gData.team.totalDamageToEnemy = runtimeData.totalDamageToEnemy;
			gData.team.totalDamageCountToEnemy = totalCount;
			gData.team.minDamageToEnemy = runtimeData.minDamageToEnemy;
			gData.team.maxDamageToEnemy = runtimeData.maxDamageToEnemy;
			if(runtimeData.currentSelectedHelper != null)
			{
				gData.team.helperUid = runtimeData.currentSelectedHelper.uid;
				gData.team.helperMonsterId = runtimeData.currentSelectedHelper.helperCard.monsterId;
				gData.team.helperMonsterLevel = runtimeData.currentSelectedHelper.helperCard.level;
			}
			else
			{
				gData.team.helperUid = 0;
			}
			dict.Add ("gamePlayData", JsonWriter.Serialize (gData));

String[] SkillUsedTimeSep = runtimeData.SkillUsedTime.Split(',');
int[] SkillUsedTimeAry = new int[6];
for (int i=0;i<SkillUsedTimeSep.Count();i++)
{
	int.TryParse(SkillUsedTimeSep[i], out SkillUsedTimeAry[i]) ;
}

			GamePlayTLData gPTL = new GamePlayTLData();
			gPTL.a = runtimeData.playerHPWhenExitGameplay;
			gPTL.b = runtimeData.maxRecoverHP;
			gPTL.c = runtimeData.totalRecoverCount;
			gPTL.d = runtimeData.totalRecoverHP;
			gPTL.e = runtimeData.maxDamageTaken;
			gPTL.f = runtimeData.playerDamageTakenCount;
			gPTL.g = runtimeData.totalDamageTaken;
			gPTL.h = runtimeData.fullAttackCount;
			gPTL.i = SkillUsedTimeAry;
			gPTL.j = runtimeData.cardCD;
			gPTL.k = runtimeData.totalNormalDamageDealByPlayer;
			gPTL.l = runtimeData.totalSkillDamageDealByPlayer;
			gPTL.m = runtimeData.maxNormalDamageDealByPlayerInt;
			gPTL.n = runtimeData.minNormalDamageDealByPlayer;
			gPTL.o = runtimeData.CombinedPlayerAttackTimes;
			gPTL.p = runtimeData.combinedTotalNormalDamageDealByPlayer;
			gPTL.q = runtimeData.InstantSkillDamage;
			gPTL.r = runtimeData.eatGemRound;
			gPTL.s = runtimeData.maxNormalDamageDealByPlayer;
			gPTL.t = runtimeData.maxComboMultiplier;
			gPTL.u = runtimeData.playerAttackTimes;
			gPTL.v = runtimeData.activeAttackNumMax;
			gPTL.w = runtimeData.totalDamageTaken;
			gPTL.x = runtimeData.totalEnemyInitHP;
			gPTL.y = runtimeData.totalEnemyNum;
			
			dict.Add("gamePlayTLData", JsonWriter.Serialize (gPTL));

		} catch (Exception e)
		{
			dict.Add("error", true);
			dict.Add("exception",e.ToString() );
		}
		
		// helper_uid is added after the try, so it is present even when the statistics block
		// threw.
		if(runtimeData.currentSelectedHelper != null)
		{
			dict.Add("helper_uid", runtimeData.currentSelectedHelper.uid);
		}
		
		// The request is silent, and the reply is passed to NewSetUser without any respondCode
		// check; the caller gets no callback.
		API.Request("floor/fail", dict, (request) => 
		            {
			RespondChecker.Validate<FloorFail>(request, (respondCode, json) => 
			                                   {
				NewSetUser(json, false);
			});
		},API.Mode.SLIENT);
	}
	
	public static void RecoverStamina(System.Action onSuccess,System.Action onInsufficentDiamond,bool syncTCBlanace = false,TencentLoginData getTCData = null)
	{
		// The cost is userDiamondConsume.staminaRestore. When the balance is short,
		// onInsufficentDiamond runs and no request is made.
		if (CheckUserOutOfDiamond (runtimeData.userDiamondConsume.staminaRestore)) {RunAction(onInsufficentDiamond); return;}
		Dictionary<string, object> dict = new Dictionary<string, object>();
		if (syncTCBlanace  && getTCData != null)
		{
			dict.Add("syncBalance","1");	
			dict.Add("openid",getTCData.openId);
			dict.Add("openKey",getTCData.openKey);
			dict.Add("payToken",getTCData.payToken);
			dict.Add("pf",getTCData.pf);
			dict.Add("pfKey",getTCData.pfKey);
			dict.Add("sessionId",getTCData.sessionId);
			dict.Add("sessionType",getTCData.sessionType);
			dict.Add("channelId",getTCData.channelId);
			dict.Add("user_id",getTCData.openId);
		}
		API.Request("user/diamond/restore_stamina", dict, (request) => 
		            {
			RespondChecker.Validate<DiamondRestoreStamina>(request, (respondCode, json) => 
			                        {
				switch(respondCode)
				{
				case 1:
					// Only stamina and diamond are copied from the reply instead of a full
					// NewSetUser.
					runtimeData.user.currentStamina = json.user.currentStamina;
					runtimeData.user.diamond = json.user.diamond;
					UserInfoUpdated();
					RunAction(onSuccess);
					break;
				}
			});
		});
	}
	
	public static void LuckyDraw(string type, int quantity, System.Action onSuccess, System.Action onInsufficentAmount,bool syncTCBlanace = false,TencentLoginData getTCData = null)
	{
		// Diamond draws check luckydraw * quantity, and friend-point draws check quantity * 200,
		// so 3 draws check 600. Any other type string skips the local check.
		if (type == "diamond" && CheckUserOutOfDiamond(runtimeData.userDiamondConsume.luckydraw*quantity)) {RunAction(onInsufficentAmount); return;}
		if (type == "friendpoint" && CheckUserOutOfFriendPoint(quantity*200)) {RunAction(onInsufficentAmount); return;}
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("quantity", quantity);
		if (syncTCBlanace && getTCData != null)
		{
			dict.Add("syncBalance","1");	
			dict.Add("openid",getTCData.openId);
			dict.Add("openKey",getTCData.openKey);
			dict.Add("payToken",getTCData.payToken);
			dict.Add("pf",getTCData.pf);
			dict.Add("pfKey",getTCData.pfKey);
			dict.Add("sessionId",getTCData.sessionId);
			dict.Add("sessionType",getTCData.sessionType);
			dict.Add("channelId",getTCData.channelId);
			dict.Add("user_id",getTCData.openId);
		}
		// type also forms the endpoint path, so "diamond" requests user/diamond/luckydraw.
		API.Request("user/"+type+"/luckydraw", dict, (request) => 
		            {
			RespondChecker.Validate<LuckyDraw>(request, (respondCode, json) => 
			                                   {
				switch(respondCode)
				{
				case 1:
					
					// The card lookups run after NewSetUser, so they read the refreshed inventory
					// for the returned card ids and the extra card id.
					NewSetUser(json, false);
					runtimeData.lastLuckyDrawCards = runtimeData.user.inventory.GetCards(json.data.cardIds.ToList());
					runtimeData.lastLuckyDrawExtraCard = runtimeData.user.inventory.GetCard(json.data.extraCardId);
					RunAction(onSuccess);
					break;
				}
			});
		},API.Mode.NORMAL);
	}

	public static void ExtendBox(System.Action onSuccess, System.Action onInsufficentDiamond, int extendNum,bool syncTCBlanace = false,TencentLoginData getTCData = null)
	{
        Debug.Log("[ServerOperation] ExtendBox() - extendNum:" + extendNum);

		// The cost is extendNum / InventoryExtendSize * boxExtend, evaluated left to right. With
		// extendNum 10, size 5 and boxExtend 3, the check is for 6.
		if (CheckUserOutOfDiamond (extendNum / runtimeData.InventoryExtendSize * runtimeData.userDiamondConsume.boxExtend)) {RunAction(onInsufficentDiamond); return;}
		Dictionary<string, object> dict = new Dictionary<string, object>();
        // The raw extendNum is sent as quantity, not the number of size blocks used for the cost
        // check.
        dict.Add("quantity", extendNum);
		if (syncTCBlanace && getTCData != null)
		{
			dict.Add("syncBalance","1");	
			dict.Add("openid",getTCData.openId);
			dict.Add("openKey",getTCData.openKey);
			dict.Add("payToken",getTCData.payToken);
			dict.Add("pf",getTCData.pf);
			dict.Add("pfKey",getTCData.pfKey);
			dict.Add("sessionId",getTCData.sessionId);
			dict.Add("sessionType",getTCData.sessionType);
			dict.Add("channelId",getTCData.channelId);
			dict.Add("user_id",getTCData.openId);
		}
		API.Request("user/diamond/extend_box", dict, (request) => 
		            {
			RespondChecker.Validate<BaseJson>(request, (respondCode, json) => 
			                        {
				switch(respondCode)
				{
				case 1:
					runtimeData.user.diamond = json.user.diamond;
					runtimeData.user.inventoryCapacity = json.user.inventoryCapacity;
					UserInfoUpdated();
					RunAction(onSuccess);
					break;
				// Every code other than 1, including 2 and 3, is reported to the caller as
				// insufficient diamonds.
				case 2:
				case 3:
				default:
					RunAction(onInsufficentDiamond);
					break;
				}
			});
		});
	}
	
	public static void ExtendFriend(System.Action onSuccess,System.Action onInsufficentDiamond, bool syncTCBlanace = false,TencentLoginData getTCData = null)
	{
		// The cost is the fixed friendExtend amount. When the balance is short, the callback runs
		// and no request is made.
		if (CheckUserOutOfDiamond (runtimeData.userDiamondConsume.friendExtend)) {RunAction(onInsufficentDiamond); return;}
		Dictionary<string, object> dict = new Dictionary<string, object>();
		if (syncTCBlanace && getTCData != null)
		{
			dict.Add("syncBalance","1");	
			dict.Add("openid",getTCData.openId);
			dict.Add("openKey",getTCData.openKey);
			dict.Add("payToken",getTCData.payToken);
			dict.Add("pf",getTCData.pf);
			dict.Add("pfKey",getTCData.pfKey);
			dict.Add("sessionId",getTCData.sessionId);
			dict.Add("sessionType",getTCData.sessionType);
			dict.Add("channelId",getTCData.channelId);
			dict.Add("user_id",getTCData.openId);
		}
		API.Request("user/diamond/extend_friend", dict, (request) => 
		            {
			RespondChecker.Validate<BaseJson>(request, (respondCode, json) => 
			                        {
				switch(respondCode)
				{
				case 1:
					runtimeData.user.diamond = json.user.diamond;
					// The new diamond balance and friend capacity are both taken from the reply.
					runtimeData.user.friendsCapacity = json.user.friendsCapacity;
					UserInfoUpdated();
					RunAction(onSuccess);
					break;
				}
			});
		});
	}
	
	public static void ChangeName(string newName, System.Action onSuccess)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The name is sent as given, and the local name is set from the reply rather than from
		// newName.
		dict.Add("name", newName);
		API.Request("user/change_name", dict, (request) => 
		            {
			RespondChecker.Validate<BaseJson>(request, (respondCode, json) => 
			                        {
				switch(respondCode)
				{
				case 1:
					runtimeData.user.name = json.user.name;
					UserInfoUpdated();
					RunAction(onSuccess);
					break;
				}
			});
		});
	}
	
	public static void SetHelperCard(Card helperCard, System.Action onSuccess)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// Only the card id is sent, and the local helperCardId is set from the reply.
		dict.Add("cardId", helperCard.cardId);
		API.Request("user/set_helper", dict, (request) => 
		            {
			RespondChecker.Validate<BaseJson>(request, (respondCode, json) => 
			                        {
				switch(respondCode)
				{
				case 1:
					runtimeData.user.helperCardId = json.user.helperCardId;
					UserInfoUpdated();
					RunAction(onSuccess);
					break;
				}
			});
		});
	}
	
	public static void SearchFriend(int uid, System.Action<Helper> onSuccess, System.Action<int> onFailed)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("targetUid", uid);
		API.Request("user/search", dict, (request) => 
		            {
			RespondChecker.Validate<UserSearch>(request, (respondCode, json) => 
			                                    {
				switch(respondCode)
				{
				case 1:
					// Even with code 1, a reply without a user goes to onFailed with 7, and the
					// return leaves the callback.
					if(json.data.user == null)
					{
						RunAction(onFailed, 7);
						return;
					}
					
					// The reply user is wrapped in a Helper before being handed to onSuccess.
					Helper friend = new Helper(json.data.user);
					RunAction(onSuccess, friend);
					
					break;
				default:
					// Any other code is passed through to onFailed unchanged.
					RunAction(onFailed, respondCode);
					break;
				}
			});
		});
	}
	
	public static void GetFriendRequests(System.Action onSuccess)
	{
		API.Request("user/request/list", (request) => 
		            {
			RespondChecker.Validate<UserFriendRequests>(request, (respondCode, json) => 
			                                            {
				switch(respondCode)
				{
				case 1:
					// The fetched list is handed to SetUserFriendRequest before onSuccess runs.
					SetUserFriendRequest(json.data.friendRequestList);
					RunAction(onSuccess);
					break;
				}
			});
		});
	}
	
	public static void AcceptFriendRequest(int targetUid, System.Action onSuccess, System.Action<int> onFailed, string tc_user_id = "")
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("targetUid", targetUid);
		// user_id is always sent, as an empty string when no Tencent id is given.
		dict.Add("user_id", tc_user_id);
		API.Request("user/request/accept", dict, (request) =>
		            {
			RespondChecker.Validate<UserAcceptFriendRequest>(request, (respondCode, json) => 
			                                           {
				switch(respondCode)
				{
				case 1:
					// RemoveAll drops every pending request with that uid, duplicates included,
					// while totalFriends rises by one. onSuccess runs before the friend-list
					// notification is posted.
					runtimeData.user.friendRequests.RemoveAll((user)=>{ return user.uid == targetUid; });
					runtimeData.user.totalFriends++;
					RunAction(onSuccess);
					OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_FriendList_Modified, null, null);
					break;
				default:
					RunAction(onFailed, respondCode);
					break;
				}
			});
		});
	}
	
	public static void RemoveFriendRequest(int targetUid, System.Action onSuccess, string tc_user_id = "")
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("targetUid", targetUid);
		dict.Add("user_id", tc_user_id);
		API.Request("user/request/remove", dict, (request) => 
		            {
			RespondChecker.Validate<UserRemoveFriendRequest>(request, (respondCode, json) => 
			                                           {
				switch(respondCode)
				{
				case 1:
					// Only the local pending list changes; the friend count is untouched.
					runtimeData.user.friendRequests.RemoveAll((user)=>{ return user.uid == targetUid; });
					RunAction(onSuccess);
					break;
				}
			});
		});
	}
	
	public static void SendFriendRequest(int targetUid, System.Action onSuccess, System.Action<int> onFailed)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("targetUid", targetUid);
		API.Request("user/request/send", dict, (request) => 
		            {
			RespondChecker.Validate<UserFriends>(request, (respondCode, json) => 
			                                     {
				switch(respondCode)
				{
				// Success changes no local state; it only signals the caller.
				case 1:
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFailed, respondCode);
					break;
				}
			});
		});
	}
	
	public static void SendFriendRequestInBackground(int targetUid)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("targetUid", targetUid);
		// The reply is not inspected and no callback is given, so the result of this silent send
		// is unknown to the caller.
		API.Request("user/request/send", dict, API.Mode.SLIENT);
	}
	
	
	public static void AcceptAllFriendRequest(System.Action onSuccess)
	{
		API.Request("user/request/accept_all", (request) => 
		            {
			RespondChecker.Validate<UserAcceptAllFriendRequest>(request, (respondCode, json) => 
			                                                    {
				switch(respondCode)
				{
				case 1:
					// NewSetUser is applied first, and then the pending list is replaced from the
					// same reply.
					NewSetUser(json, false);
					SetUserFriendRequest(json.data.friendRequestList);
					RunAction(onSuccess);
					break;
				}
			});
		});
	}

	
	public static void RemoveAllFriendRequest(System.Action onSuccess)
	{
		API.Request("user/request/delete_all", (request) => 
		            {
			RespondChecker.Validate<UserRemoveAllFriendRequest>(request, (respondCode, json) => 
			                                                    {
				switch(respondCode)
				{
				case 1:
					// The local list is cleared only on code 1, so a failed reply keeps the
					// requests on screen.
					runtimeData.user.friendRequests.Clear();
					RunAction(onSuccess);
					break;
				}
			});
		});
	}

	public static void GetFriends(System.Action onSuccess, TencentLoginData loginData, bool getPlatformFriend = false)
	{
		// Platform-friend fetches run silently, and the same flag is passed as the notification
		// payload so listeners can tell the two kinds of fetch apart.
		API.Mode mode = API.Mode.NORMAL;
		if (getPlatformFriend)
			mode = API.Mode.SLIENT;
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// Token fields are sent only with loginData, and type comes from
		// runtimeData.registrationType.
		if(loginData != null)
		{
			dict.Add("user_token", loginData.openKey);
			dict.Add("user_id", loginData.openId);
			dict.Add("type", runtimeData.registrationType);
		}
		if (getPlatformFriend)
			dict.Add("getPlatformFriend", 1);
		API.Request("user/friend/list", dict, (request) => 
		            {
			RespondChecker.Validate<UserFriends>(request, (respondCode, json) => 
			                                     {
				switch(respondCode)
				{
				case 1:
					SetFriendList(json.data.friendList);
					RunAction(onSuccess);
					OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_FriendList_Updated, null, getPlatformFriend);
					break;
				}
			});
		}, mode);
	}
	
	public static void RemoveFriend(int targetUid, System.Action onSuccess)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("targetUid", targetUid);
		API.Request("user/friend/remove", dict, (request) => 
		            {
			RespondChecker.Validate<BaseJson>(request, (respondCode, json) => 
			                        {
				switch(respondCode)
				{
				case 1:
					// totalFriends drops by one whether or not the uid was in the local friends
					// list.
					runtimeData.user.totalFriends--;
					runtimeData.user.friends.RemoveAll((user)=>{ return user.uid == targetUid; });
					RunAction(onSuccess);
					OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_FriendList_Modified, null, null);
					break;
				}
			});
		});
		
	}
	
	
	
}
