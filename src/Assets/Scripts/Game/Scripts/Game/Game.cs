/*
 * Static game-state handling for the partial Game class. Setters put floor, team, wave, helper and
 * gameplay values into runtimeData and, unless restore is true, also write them to
 * GameStateManager under fixed keys, so the same setters can reapply saved values without writing
 * them again. Login, static and stage payloads from the server are merged into runtimeData,
 * database and Core.Config, with stage strings rebuilt from two lists. The remaining methods build
 * the ACS stats dictionary, clear local storage, track seal stages, and send server requests for
 * notification tokens, log reports, config and account binding, dispatching the responses to
 * callbacks by respond code.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ICSharpCode.SharpZipLib.Zip;
using JsonFx.Json;

using Native;
using P31RestKit;
using TOS;

public partial class Game
{
    public static void SetCurrentFloor(Floor floor, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetCurrentFloor() ***");
        // Only the floor id is written, not the Floor object, so a reload has to look the floor up
        // again.
        if (!restore) GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR", floor.floorId.ToString());
        runtimeData.currentFloor = floor;
    }
    public static Floor FindFloorById(int floorId)
    {
        Floor floor;
        // Returns null instead of throwing when the id is not in database.floors.
        return database.floors.TryGetValue(floorId, out floor) ? floor : null;
    }
    public static Stage FindStageById(int stageId)
    {
        Stage stage;
        return database.stages.TryGetValue(stageId, out stage) ? stage : null;
    }
    public static void SetCurrentSelectedHelper(Helper helper, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetCurrentSelectedHelper() ***");
        // A null helper is written as an empty string, while runtimeData still takes null.
        if (!restore) GameStateManager.Write("RUNTIME_DATA_CURRENT_SELECTED_HELPER", helper == null ? string.Empty : helper.ToString());
        runtimeData.currentSelectedHelper = helper;
    }
    public static void SetCurrentTeamIndex(int index, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetCurrentTeamRoom() ***");
        if (!restore) GameStateManager.Write("RUNTIME_DATA_CURRENT_TEAM_INDEX", index.ToString());
        runtimeData.currentTeamIndex = index;
    }
    public static void SetOverrideTeam(int[] teamCardIds, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetOverrideTeam(int[] teamCardIds) ***");
        // The ids are written comma-joined, so [3,7,9] becomes "3,7,9".
        if (!restore) GameStateManager.Write("RUNTIME_DATA_OVERRIDE_TEAM", string.Join(",", teamCardIds.Select(item => item.ToString()).ToArray()));
        var overrideTeamCards = runtimeData.user.inventory.GetCards(teamCardIds.ToList());
        runtimeData.overrideTeam.cards.Clear();
        foreach (Card card in overrideTeamCards) runtimeData.overrideTeam.cards.Add(card.cardId, card);
        // SetCurrentTeamIndex is called without the restore flag, so team index 5 is written to
        // the state even when this call is restoring.
        SetCurrentTeamIndex(5);
    }

    /// <summary>
    /// Takes Card objects directly and writes no override team entry; only the team index 5 is
    /// written, through SetCurrentTeamIndex.
    /// </summary>
    public static void SetOverrideTeam(Card[] overrideTeamCards)
    {
        runtimeData.overrideTeam.cards.Clear();
        foreach (Card card in overrideTeamCards) runtimeData.overrideTeam.cards.Add(card.cardId, card);
        SetCurrentTeamIndex(5);
    }

    public static void SetCurrentFloorScripts(GameJSON.FloorEnter.Data data, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetCurrentFloorScripts() ***");
        // The whole floor-enter data is written, but only its three script fields are applied
        // here.
        if (!restore) GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_SCRIPTS", JsonWriter.Serialize(data));
        runtimeData.overrideStartScript = data.startScript;
        runtimeData.overrideBossScript = data.bossScript;
        runtimeData.overrideEndScript = data.endScript;
    }
    public static void SetCurrentFloorWaves(GameJSON.Wave[] waves, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetCurrentFloorWaves() ***");
        if (!restore) GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_WAVES", JsonWriter.Serialize(waves));
        // Appends to the current floor's waves without clearing them first; ResetCurrentFloorWaves
        // is what empties the list.
        foreach (var wave in waves) runtimeData.currentFloor.waves.Add(new Wave(wave));
    }
    public static void SetFloorHash(string hash, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetFloorHash() ***");
        if (!restore) GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_HASH", hash);
        runtimeData.currentFloorHash = hash;
    }
    public static void SetCurrentWaveIndex(int index, bool restore = false)
    {
        if (_printWatchdog) Watchdog.Log("*** Game.SetCurrentWaveIndex(" + index + ") ***");
        if (!restore)
        {
            GameStateManager.Write("GAMEPLAY_DATA_CURRENT_WAVE", index.ToString());
            // Unlike the floor setters above, this setter calls Commit at GAMEPLAY level straight
            // after the write.
            GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY);
        }
        runtimeData.currentWaveIndex = index;
    }
    public static void SetGamePlayData(string data, bool restore = false)
    {
        if (!restore)
        {
            // A null is turned into an empty string only when not restoring; on restore, null is
            // kept in runtimeData as it is.
            if (data == null) data = string.Empty;
            GameStateManager.Write("GAMEPLAY_DATA_ALL", data);
            GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY);
        }
        runtimeData.gamePlayData = data;
    }
    public static void SetGamePlayDungeon(List<Int3> wayPointData, List<string> wayPointTagData)
    {
        // Flattens each Int3 into three ints in x, y, z order, so [(1,2,3),(4,5,6)] becomes
        // 1,2,3,4,5,6. SetGamePlayDungeonWayPointData then regroups them.
        var tmpWayPointData = new List<int>();
        wayPointData.ForEach(wayPoint =>
        {
            tmpWayPointData.Add(wayPoint.x);
            tmpWayPointData.Add(wayPoint.y);
            tmpWayPointData.Add(wayPoint.z);
        });
        SetGamePlayDungeonWayPointData(tmpWayPointData);
        SetGamePlayDungeonTagData(wayPointTagData);
        // The two writes above are committed together here at GAMEPLAY_INIT level, because neither
        // setter commits on its own.
        GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY_INIT);
    }
    public static void SetGamePlayDungeonWayPointData(List<int> data, bool restore = false)
    {
        // An empty list writes nothing, so any value already stored under
        // GAMEPLAY_DATA_DUNGEON_WAYPOINT stays.
        if (data.Count > 0 && !restore)
        {
            var tmpStrings = new List<string>();
            data.ForEach(i => tmpStrings.Add(i.ToString()));
            GameStateManager.Write("GAMEPLAY_DATA_DUNGEON_WAYPOINT", string.Join(",", tmpStrings.ToArray()));
        }
        runtimeData.gamePlayDungeonWaypointData.Clear();
        // Each pass reads three entries through the two inner i++ and the loop's ++i, so
        // 1,2,3,4,5,6 rebuilds to (1,2,3) and (4,5,6).
        for (int i = 0; i < data.Count; ++i) runtimeData.gamePlayDungeonWaypointData.Add(new Int3(data[i++], data[i++], data[i]));
    }
    public static void SetGamePlayDungeonTagData(List<string> data, bool restore = false)
    {
        // A null list skips the write but still sets the runtime tag data to null.
        if (data != null && !restore) GameStateManager.Write("GAMEPLAY_DATA_DUNGEON_TAG", string.Join(",", data.ToArray()));
        runtimeData.gamePlayDungeonTagData = data;
    }
    public static void SetGamePlayOverrideData(string overrideData, bool restore = false)
    {
        if (overrideData != null && !restore)
        {
            GameStateManager.Write("GAMEPLAY_DATA_OVERRIDE", overrideData);
            GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY);
        }
        runtimeData.gamePlayOverrideData = overrideData;
    }
    public bool MoveToNextWave()
    {
        // With 3 waves, index 2 passes because 3 <= 3 and moves to 3; index 3 fails because 4 > 3,
        // and nothing is written.
        if (runtimeData.currentWaveIndex + 1 <= runtimeData.currentFloor.waves.Count)
        {
            SetCurrentWaveIndex(runtimeData.currentWaveIndex + 1);
            return true;
        }
        else return false;
    }
    public static void ResetCurrentFloorWaves()
    {
        // The index is set to -1 before the list is cleared, and that -1 is written and committed
        // at GAMEPLAY level.
        SetCurrentWaveIndex(-1);
        runtimeData.currentFloor.waves.Clear();
    }
    public static void ResetOverrideTeam()
    {
        GameStateManager.Write("RUNTIME_DATA_OVERRIDE_TEAM", string.Empty);
        GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
        runtimeData.overrideTeam = new Team();
    }
    public static bool CheckUserOutOfDiamond(int requiredAmount)
    {
        // A strict comparison, so a balance equal to the required amount does not count as out.
        return runtimeData.user.diamond < requiredAmount;
    }
    public static bool CheckUserOutOfFriendPoint(int requiredAmount)
    {
        return runtimeData.user.friendPoint < requiredAmount;
    }

    public static void ReportStageClearedAchievementIfAvailable()
    {
        // Each of the six listed stage ids sets its own achievement; any other stage id sets none.
        if (runtimeData.currentStage.stageId == 8) GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_1);
        if (runtimeData.currentStage.stageId == 14) GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_2);
        if (runtimeData.currentStage.stageId == 20) GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_3);
        if (runtimeData.currentStage.stageId == 26) GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_4);
        if (runtimeData.currentStage.stageId == 32) GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_5);
        if (runtimeData.currentStage.stageId == 92) GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_6);
    }

    public static string GetACSJson()
    {
        var ret = string.Empty;
        try
        {
            // Any exception from building or serializing the dictionary is swallowed, and the
            // empty string is returned.
            ret = JsonWriter.Serialize(GetACSdata());
        }
        catch
        {
        }
        return ret;
    }

    public static Dictionary<string, object> GetACSdata()
    {
        // Builds the payload from runtimeData counters and per-wave lists under short letter keys;
        // the per-wave lists go through Lib.ToString first.
        var ret = new Dictionary<string, object>();
        ret.Add("a", runtimeData.eatGemRound);
        ret.Add("b", runtimeData.waveMovedTime);
        ret.Add("c", runtimeData.SkillUsedTime);
        ret.Add("d", runtimeData.retryTime);
        ret.Add("e", runtimeData.gameplayTime);
        ret.Add("f", runtimeData.numOfwave);
        ret.Add("g", runtimeData.monsterNum);
        ret.Add("h", runtimeData.dieTime);
        ret.Add("i", runtimeData.monsterAttackTime);
        // Yields "0" when genuineCheckAvailable is true. Otherwise it yields "1" if
        // Application.genuine is true, and else a random value from 2 to 8, since Unity's integer
        // Random.Range excludes its upper bound.
        ret.Add("j", Application.genuineCheckAvailable ? "0" : Application.genuine ? "1" : UnityEngine.Random.Range(2, 9).ToString());
        ret.Add("k", runtimeData.minHP);
        ret.Add("l", runtimeData.maxHP);
        // The names in RunningCheatProcess are sent as one comma-joined string.
        ret.Add("n", String.Join(",", Native.SystemInformation.RunningCheatProcess.ToArray()));
        ret.Add("o", runtimeData.minDamageTaken);
        ret.Add("p", runtimeData.maxDamageTaken);
        ret.Add("r", runtimeData.totalDamageTaken);
        ret.Add("s", runtimeData.gamePlayError);
        ret.Add("t", runtimeData.restoreCount);
        ret.Add("u", runtimeData.maxRecoverHP);
        ret.Add("v", runtimeData.minRecoverHP);
        ret.Add("w", runtimeData.totalRecoverHP);
        ret.Add("x", BootLoader.upTime);
        ret.Add("y", Lib.ToString(runtimeData.enemyAttackCountPerWave));
        ret.Add("z", Lib.ToString(runtimeData.enemyDamageTakenPerWave));
        ret.Add("aa", runtimeData.currentTeamData);
        ret.Add("ab", Lib.ToString(runtimeData.maxDamageTakenPerWave));
        ret.Add("ac", Lib.ToString(runtimeData.maxComboPerWave));
        ret.Add("ad", Lib.ToString(runtimeData.minPlayerHPPerWave));
        ret.Add("ae", Lib.ToString(runtimeData.maxPlayerAttackPerWave));
        ret.Add("af", runtimeData.currentGamePlayTeamData);
        ret.Add("ag", runtimeData.startMoveGemPosX);
        ret.Add("ah", runtimeData.startMoveGemPosY);
        ret.Add("ai", runtimeData.endMoveGemPosX);
        ret.Add("aj", runtimeData.endMoveGemPosY);
        ret.Add("ak", runtimeData.numOfStraightLineMoveGem);
        ret.Add("al", runtimeData.numOfEqualPointMoveGem);
        ret.Add("am", runtimeData.maxAttackPerRoundDuringBossWave);
        return ret;
    }
    public static void AddAppearedChallengeFloor(int floorId)
    {
        // An empty pref splits to one empty entry, so adding 12 stores ",12". There is no
        // duplicate check, so the same id can be added twice.
        var appearedChallengeFloors = PlayerPrefs.GetString("APPEARED_CHALLENGE_FLOORS", string.Empty).Split(',').ToList();
        appearedChallengeFloors.Add(floorId.ToString());
        PlayerPrefs.SetString("APPEARED_CHALLENGE_FLOORS", string.Join(",", appearedChallengeFloors.ToArray()));
    }
    public static void PreUnzipMonsterBundles(List<int> monsterIds)
    {
        ResourcesManager.TextureLoader.Preload(monsterIds);
    }
    public static void PreUnzipBgmBundles(List<BgmId> bgmIds)
    {
        ResourcesManager.AudioLoader.BGM.Preload(bgmIds);
    }

    public static void ChangeConnectServer(string changePath)
    {
        // Overwrites the global base URL in Core.Config with the given path.
        Core.Config.API_Base_URL = changePath;
    }

    public static void NewSetUser(GameJSON.BaseJson userInfo, bool restore = false)
    {
        Watchdog.Log("*** Game.SetUser() ***");
        if (userInfo.user != null)
        {
            if(userInfo.user.servertime > 0) SetServerTimeOffset(userInfo.user.servertime);
            runtimeData.userJson.user = userInfo.user;
            // The pref is written only when the stored uid differs.
            if (PlayerPrefs.GetInt("GAME_LOCAL_USER", 0) != userInfo.user.uid) PlayerPrefs.SetInt("GAME_LOCAL_USER", userInfo.user.uid);
            // Gives the time stamina becomes full. For example, lastStaminaRecharge 1000,
            // maxStamina 50, currentStamina 47 and a span of 480 give 1000 + 3 * 480 = 2440.
            var recoverTimestamp = userInfo.user.lastStaminaRecharge + (userInfo.user.maxStamina - userInfo.user.currentStamina) * runtimeData.staminaRechargeSpan;
            // If stamina is already full, or above its maximum, the pending stamina notification
            // is cancelled instead of scheduled.
            if ((userInfo.user.maxStamina - userInfo.user.currentStamina) > 0)
            {
                SetStaminaNotification(recoverTimestamp);
            }
            else
            {
                CancelStaminaNotification();
            }
            NotificationCenter.GetInstance().Commit();
        }
        // Cards and items are replaced only when the payload has them, so a partial response keeps
        // the previous lists before User is rebuilt from the merged json.
        if (userInfo.cards != null) runtimeData.userJson.cards = userInfo.cards;
        if (userInfo.items != null) runtimeData.userJson.items = userInfo.items;

        runtimeData.user = new User(runtimeData.userJson);

        if (userInfo.user != null) SetDailyUpdateTimer(userInfo.user.dailyUpdateExpire);

        if (!restore)
        {
            // The merged userJson is written, not the raw payload, so a restore sees all
            // previously received parts.
            GameStateManager.Write("RUNTIME_USER_JSON", JsonWriter.Serialize(runtimeData.userJson));
            GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
        }

        // Rebuilt on every call. The count for each monsterId covers cards in the listed series
        // that are neither in use nor bookmarked.
        runtimeData.materialMonstersCount.Clear();

        foreach (Card card in runtimeData.user.inventory.cards.Values)
        {
            var checkSeries = new List<int> { 20, 21, 22, 24, 32, 36, 37, 41, 42, 43 };
            if (checkSeries.Contains(card.seriesId))
            {
                if (card.inUse || card.bookmark) continue;
                if (runtimeData.materialMonstersCount.ContainsKey(card.monsterId)) runtimeData.materialMonstersCount[card.monsterId]++;
                else runtimeData.materialMonstersCount.Add(card.monsterId, 1);
            }
        }
        // These maxima are taken straight from the current payload and are skipped when it has no
        // user.
        if (userInfo.user != null) runtimeData.maxLevel = userInfo.user.level;
        if (userInfo.user != null) runtimeData.maxCoin = userInfo.user.coin;
        if(userInfo.user != null && userInfo.user.appearedMonsterIds != null) runtimeData.appearedMonsterCount = userInfo.user.appearedMonsterIds.Length;
        UserInfoUpdated();
    }

    public static void NewSetData(GameJSON.NewLogin.Data data, bool restore = false)
    {
        Watchdog.Log("*** Game.NewSetData() ***");

        if (!restore) GameStateManager.Write("API_DATA_JSON", JsonWriter.Serialize(data));

        // All scheduled notifications are removed and committed before the new ones are set, so
        // notifications from an earlier login do not remain.
        NotificationCenter.GetInstance().UnscheduleAllNotification();
        NotificationCenter.GetInstance().Commit();

        runtimeData.notificationOffset = data.notificationOffset;
        SetGeneralNotifications(data.notifications);
        NewSetLimitations(data.limitations);
        SetStoriesData(data.storyList);
        SetStageBonusData(data.stageBonus);
        SetCheatingBlacklist(data.asci);
        // The five messages are passed as an array in this fixed order.
        SetMessages(new string[]
        {
            data.stageMessage,
            data.luckyDrawMessage,
            data.dailyMessage,
            data.rewardMessage,
            data.stageMessageCustom
        });
        // The commit runs even on restore; in that case only what the setters above wrote is
        // committed.
        GameStateManager.Commit(GameStateManager.CommitLevel.API);
    }

    /// <summary>
    /// Applies only the normal skills, monsters and team skills from the static data; nothing is
    /// written here.
    /// </summary>
    public static void NewSetData(GameJSON.GameStaticData.Data data, bool restore = false)
    {
        SetNormalSkillsData(data.normalSkills);
        SetMonstersData(data.monsters);
		SetTeamSkillData(data.teamSkills);
    }

    public static void NewSetLimitations(GameJSON.NewLogin.Data.Limitations limitations)
    {
        Watchdog.Log("*** Game.NewSetLimitations(GameJSON.Login.Data.Limitations) ***");

		// Store these limitations
		if (limitations != null)
		{
			Core.Config.MAX_USER_LEVEL = limitations.level;
			Core.Config.MAX_FRIEND_CAPACITY = limitations.friendSlots;
			Core.Config.MAX_INVENTORY_CAPACITY = limitations.inventoryCapacity;
			Core.Config.MAX_CARD_BONUS = limitations.cardBonus;
		}
    }

    public static void SetGameStaticData(GameJSON.GameStaticData getData, bool restore = false)
    {
        Watchdog.Log("*** Game.SetGameStaticData() ***");

        // Written but not committed here, so it is saved with the next Commit call.
        if (!restore) GameStateManager.Write("RUNTIME_STATIC_JSON", JsonWriter.Serialize(getData));

        NewSetData(getData.data, restore);
    }

    public static void NewSetStageData(GameJSON.StageData.Data getData, GameJSON.NewLogin.Data getLogin = null, bool restore = false)
    {
        Watchdog.Log("*** Game.NewSetStageData() ***");

        if (!restore) GameStateManager.Write("RUNTIME_NEW_STAGE_JSON", JsonWriter.Serialize(getData));

        // Without login data only the stage JSON is written, and no stages or floors are set.
        if (getLogin != null)
        {
            var latestStages = getLogin.stageList;
            var allStages = getData.allStageList;
            var updatedStages = new List<string>();

            var latestFloors = getLogin.floorList;
            var allFloors = getData.allFloorList;
            var updatedFloors = new List<string>();

            var dicLatestStages = new Dictionary<string, string>();

            // Maps each stage id (the first '|' field) to its login entry; for a repeated id, the
            // first entry wins.
            foreach (var index in latestStages)
            {
                var indexs = index.Split('|');

                if (!dicLatestStages.ContainsKey(indexs[0]))
                {
                    dicLatestStages.Add(indexs[0], index);
                }
            }

            // Only stages that appear in the login list are kept. Fields 7 and 8 come from the
            // login entry's fields 1 and 2, and all other fields come from the full list. So
            // "5|a|b|c|d|e|f|g|h|i|j|k|l|m" with login "5|X|Y" becomes
            // "5|a|b|c|d|e|f|X|Y|i|j|k|l|m".
            foreach (var index in allStages)
            {
                var indexs = index.Split('|');

                if (dicLatestStages.ContainsKey(indexs[0]))
                {
                    string ss;
                    dicLatestStages.TryGetValue(indexs[0], out ss);
                    var ss1 = ss.Split('|');

                    var index0 = indexs[0];
                    var index1 = indexs[1];
                    var index2 = indexs[2];
                    var index3 = indexs[3];
                    var index4 = indexs[4];
                    var index5 = indexs[5];
                    var index6 = indexs[6];
                    var index7 = ss1[1];
                    var index8 = ss1[2];
                    var index9 = indexs[9];
                    var index10 = indexs[10];
                    var index11 = indexs[11];
                    var index12 = indexs[12];
                    var index13 = indexs[13];

                    var refreshStage = (index0 + "|" + index1 + "|" + index2 + "|" + index3 + "|" + index4 + "|" + index5 + "|" + index6 + "|" + index7 + "|" + index8 + "|" + index9 + "|" + index10 + "|" + index11 + "|" + index12 + "|" + index13);
                    updatedStages.Add(refreshStage);
                }
            }

            foreach (var index in allFloors)
            {
               var indexs = index.Split('|');
               // A floor string is kept unchanged when its id, the first '|' field, is in the
               // login's floor list.
               if (latestFloors.Contains(indexs[0]))
               {
                   updatedFloors.Add(index);
               }
            }

            SetStagesData(updatedStages.ToArray());
            SetFloorsData(updatedFloors.ToArray());

            // Remaining counts are set after SetFloorsData so that they land on the floors just
            // built, and only when the list is non-empty.
            if (getLogin.floorRemainList != null && getLogin.floorRemainList.Count() > 0)
            {
                SetRemainFloorCount(getLogin.floorRemainList);
            }
        }
    }

    // The stages and floors open now, as a floor clear lists them: the login's lists take them and the stage data is set
    // again from them as at login; the current stage and floor are then the new ones of the same ids.
    public static void NewSetOpenStages(string[] stageList, string[] floorList)
    {
        var login = JsonReader.Deserialize<GameJSON.NewLogin.Data>(GameStateManager.Read("API_DATA_JSON", true));
        login.stageList = stageList;
        login.floorList = floorList;
        GameStateManager.Write("API_DATA_JSON", JsonWriter.Serialize(login));
        // restore is true so the stage JSON that was just read is not written again.
        NewSetStageData(JsonReader.Deserialize<GameJSON.StageData.Data>(GameStateManager.Read("RUNTIME_NEW_STAGE_JSON", true)), login, true);
        SetCurrentStage(database.stages[runtimeData.currentStage.stageId]);
        // Both setters are called without restore, so the current floor id is written again before
        // the API-level commit.
        SetCurrentFloor(database.floors[runtimeData.currentFloor.floorId]);
        GameStateManager.Commit(GameStateManager.CommitLevel.API);
    }

    public static void SetRemainFloorCount(GameJSON.FloorRemainList[] getRemainList)
    {
        foreach (var item in getRemainList)
        {
            if (database.floors[item.id] != null)
            {
                // Overwrites remainCount on each listed floor found in database.floors.
                database.floors[item.id].remainCount = item.remain;
            }
        }
    }

    public static void UpdateFloorRemainCount(int floorId, int remainCount)
    {
        // Floor id 0 is skipped, and a count is stored only for floors whose maxPlayCount is above
        // 0.
        if (floorId != 0)
        {
            if (database.floors[floorId] != null)
            {
                if (database.floors[floorId].maxPlayCount > 0)
                {
                    database.floors[floorId].remainCount = remainCount;
                }
            }
        }
    }

    // for preload
    public static bool CheckPreloadAndCopyData(GameDataRequest getRequest, int loginVersion, int serverTimeStamp)
    {
        string from = getRequest.fileName;
        int indexTo = from.LastIndexOf("/");
        // Runs only when the target file is missing and the path contains a '/'; in every other
        // case it returns false.
        if (!File.Exists(from) && indexTo != -1)
        {
            string to = from.Remove(0, indexTo + 1);
            int indexComma = to.LastIndexOf(".");
            // Removes four characters from the last dot, so "data/floors.txt" becomes the resource
            // name "floors". A name with no dot throws here, and the catch below then returns
            // false.
            to = to.Remove(indexComma, 4);
            try
            {
                TextAsset txt = (TextAsset)Resources.Load(to, typeof(TextAsset));
                if (txt != null)
                {
                    string[] values = txt.text.Split('\n');

                    string tempVersion = values[0];
                    string tempSaveTime = values[1];

                    int gameAssetVersion;
                    int.TryParse(tempVersion, out gameAssetVersion);

                    int gameAssetTime;
                    int.TryParse(tempSaveTime, out gameAssetTime);

                    if (gameAssetVersion != loginVersion || serverTimeStamp < gameAssetTime)
                    {
                        StreamWriter sw = new StreamWriter(getRequest.fileName);
                        sw.WriteLine(values[0]);
                        sw.WriteLine(values[1]);
                        sw.WriteLine(values[2]);
                        sw.Close();
                    }
                }
                // Returns true after a successful load even when no resource was found or nothing
                // was written.
                return true;
            }
            catch (Exception e)
            {
                Watchdog.LogError("CheckPreloadAndCopyData error: " + e.ToString());
                return false;
            }
        }
        return false;
    }

    public static void RemoveAllLocalData()
    {
        // prefs
        PlayerPrefs.DeleteAll();

        // downloaded assets
        MainController.GetInstance().RemoveAll();

        // data save files
        string[] filePaths = Directory.GetFiles(Application.persistentDataPath + "/");
        // Deletes every file and, recursively, every subdirectory under persistentDataPath, after
        // the prefs and downloaded assets are gone.
        foreach (string filePath in filePaths) File.Delete(filePath);
        string[] directoryPaths = Directory.GetDirectories(Application.persistentDataPath + "/");
        foreach (string directoryPath in directoryPaths) Directory.Delete(directoryPath, true);
    }

    public static void SetSealStageID()
    {
        // Rebuilt from scratch with the stages whose zoneId is 6, in the dictionary's value order,
        // and then ends with ALL_SEAL_COMPLETED_STAR.
        SealStageID = new List<int>();
        foreach (var index in Game.database.stages.Values)
        {
            if (index.zoneId == 6)
            {
                SealStageID.Add(index.stageId);
            }
        }
        SealStageID.Add(ALL_SEAL_COMPLETED_STAR);
    }

    public static int NextSealStageID()
    {
        // Returns -1 while user data is not loaded. SealStageID must have been built by
        // SetSealStageID before this loop runs.
        if (runtimeData == null) return -1;
        if (runtimeData.user == null) return -1;
        if (runtimeData.user.completedStageIds == null) return -1;

        // Returns the first listed seal stage the user has not completed; because the list ends
        // with ALL_SEAL_COMPLETED_STAR, that value comes back once all seal stages are done.
        foreach (var item in Game.SealStageID)
        {
            if (!runtimeData.user.completedStageIds.Contains(item))
            {
                return item;
            }
        }
        return ALL_SEAL_COMPLETED_STAR;
    }

    public static void LocalNotificationOn()
    {
        NativePlugins.NotificationCommit();
    }
    public static void LocalNotificationOff()
    {
    }

    public static void RegisterForRemoteNotifcation()
    {
        Watchdog.Log("RegisterForRemoteNotifcation");
        StartWaitingForRemoteNotificationToken();
        Native.Notification.Register();
    }
    public static void StartWaitingForRemoteNotificationToken()
    {
        // Removing the handler first keeps it from being subscribed twice when registration is
        // repeated.
        StopWaitingForRemoteNotificationToken();
        // The handler is attached before Register is called, so a token that arrives right after
        // registering is not missed.
        Native.Notification.onReceivedRemoteNotificationToken += RemoteNotificationTokenReceived;
    }
    public static void StopWaitingForRemoteNotificationToken()
    {
        Native.Notification.onReceivedRemoteNotificationToken -= RemoteNotificationTokenReceived;
    }
    public static void RemoteNotificationTokenReceived(string token, bool badge, bool alert, bool sound)
    {
        // Unsubscribes at once, so each subscription handles a single token.
        StopWaitingForRemoteNotificationToken();
        string relativeURL = "notification";
        var body = new Dictionary<string, object> 
        { 
            { "token", token },
            { "deviceModel", Native.SystemInformation.DeviceModel },
            { "platformVersion", Native.SystemInformation.PlatformVersion },
            { "enabled", "1" }
        };

        API.Request(relativeURL, body, API.Mode.SLIENT);
    }
    public static void ReportLog(string message, string warning, string screenshot, string textureList)
    {
        // Null message, warning and screenshot become empty strings; textureList is sent as given.
        if (message == null) message = string.Empty;
        if (warning == null) warning = string.Empty;
        if (screenshot == null) screenshot = string.Empty;
        string relativeURL = "watchdog";
        var body = new Dictionary<string, object> 
        { 
            { "type", "report" },
            { "logmessage", message },
            { "logwarning", warning },
            { "textures", textureList },
            { "file", screenshot }
        };

        API.Request(relativeURL, body, (request) =>
        {
            Watchdog.Log(request.RespondText);
        },
        API.Mode.SLIENT);
    }

    public static void GetConfig(Action onSuccess)
    {
        // Builds the path from namespace, version and the lowercased platform, for example
        // "config/ns/1.0/ios.json".
        string relativeURL = "config/" + Native.SystemInformation.Namespace + "/" + Native.SystemInformation.Version + "/" + Native.SystemInformation.Platform.ToLower() + ".json";
        var body = new Dictionary<string, object> 
        { 
            { "timestamp", Watchdog.GetTimeStamp().ToString() }
        };
        API.Request(relativeURL, body, (request) =>
        {
            try
            {
                Debug.Log("request.RespondText " + request.RespondText);
                var json = JsonReader.Deserialize<GameJSON.Config>(request.RespondText);

                // A parse or SetConfig exception skips onSuccess and goes to NetworkFailed with
                // the request.
                SetConfig(json);
                RunAction(onSuccess);
            }
            catch (Exception e)
            {
                Watchdog.LogError("*** Get Config failed - Exception ***\n" + e.ToString() + "\n" + e.StackTrace);
                NetworkFailed(request);
            }
        },
        API.Mode.RETRYONLY);
    }

    public static void RequestBindingKey(string type, Action<string> onSuccess, Action onFailed, Action onRegistrationClosed, string social_uid = "", string social_token = "", string social_secret = "", string social_verifier = "")
    {
        Watchdog.Log("*** Requesting Binding Key ***");

        // A device binding uses the local key straight away and sends no request.
        if (type == "device")
        {
            UniqueKey = SystemInformation.LocalKey;
            RunAction(onSuccess, SystemInformation.LocalKey);
        }
        else
        {
            var body = new Dictionary<string, object>
            {
                { "type", type }
            };

            // Each social type adds its own credential fields; any type not listed sends only
            // "type".
            switch (type)
            {
                case "facebook":
                    body.Add("user_id", social_uid);
                    body.Add("user_token", social_token);
                    break;

                case "twitter":
                    body.Add("user_id", social_uid);
                    body.Add("user_token", social_token);
                    body.Add("user_secret", social_secret);
                    break;

                case "weibo":
                    body.Add("code", social_secret);
                    break;

                case "email":
                case "qq":
                case "qqhall":
                case "wechat":
                    body.Add("user_id", social_uid);
                    body.Add("user_token", social_token);
                    break;
            }

            API.Request("user/bind", body, request => RespondChecker.Validate<GameJSON.Binding>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case 1:
                        // A code-1 response with a null uniqueKey calls none of the callbacks.
                        if (json.data.uniqueKey != null)
                        {
                            UniqueKey = json.data.uniqueKey;
                            RunAction(onSuccess, json.data.uniqueKey);
                        }
                        break;
                    // Code 12 goes to onRegistrationClosed; any other code calls onFailed.
                    case 12:
                        RunAction(onRegistrationClosed);
                        break;
                    default:
                        RunAction(onFailed);
                        break;
                }
            }
            ), API.Mode.INSTANT);
        }
    }
    public static void BindLocalAccount(string type, Action onSuccess, Action onFailed, string social_uid = "", string social_token = "", string social_secret = "")
    {
        var body = new Dictionary<string, object>
        {
            { "type", type }
        };

        // This list is shorter than the one in RequestBindingKey, so qq, qqhall and wechat send
        // only "type" here.
        switch (type)
        {
            case "facebook":
                body.Add("user_id", social_uid);
                body.Add("user_token", social_token);
                break;

            case "twitter":
                body.Add("user_id", social_uid);
                body.Add("user_token", social_token);
                body.Add("user_secret", social_secret);
                break;

            case "weibo":
                body.Add("code", social_secret);
                break;

            case "email":
                body.Add("user_id", social_uid);
                body.Add("user_token", social_token);
                break;
        }

        API.Request("user/rebind", body, request => RespondChecker.Validate<GameJSON.BaseJson>(request, (respondCode, json) =>
        {
            switch (respondCode)
            {
                case 1:
                    // On success the returned user is applied without restore, so it is written
                    // and committed at RUNTIME level before onSuccess runs.
                    NewSetUser(json);
                    RunAction(onSuccess);
                    break;
                case 7:
                default:
                    RunAction(onFailed);
                    break;
            }
        }
         ), API.Mode.INSTANT);
    }
    public static void CheckExists(string uniqueKey, Action onExists, Action<GameJSON.Helper, string> onPreviousAccountAvailable, Action onNotExists, Action onFailed)
    {
        string relativeURL = "user/check_exist";
        var body = new Dictionary<string, object> 
        { 
            { "uniqueKey", uniqueKey }, 
            { "type", runtimeData.registrationType }, 
            { "deviceKey", SystemInformation.DeviceID } 
        };

        API.Request(relativeURL, body, request => RespondChecker.Validate<GameJSON.Verify>(request, (respondCode, json) =>
        {
            switch (respondCode)
            {
                case 1:
                    // An existing account goes to onPreviousAccountAvailable only when both
                    // userInfo and a non-empty uniqueKey are present; otherwise it goes to
                    // onExists.
                    if (json.data.exist)
                    {
                        if (json.data.userInfo != null && !string.IsNullOrEmpty(json.data.uniqueKey)) RunAction(onPreviousAccountAvailable, json.data.userInfo, json.data.uniqueKey);
                        else RunAction(onExists);
                    }
                    else
                    {
                        RunAction(onNotExists);
                    }
                    break;
                // Only code 7 reaches onFailed; any other code besides 1 calls none of the
                // callbacks.
                case 7:
                    Watchdog.LogError("Check Exists failed - Error 7");
                    RunAction(onFailed);
                    break;
            }
        }
        ), API.Mode.INSTANT);
	}
}
