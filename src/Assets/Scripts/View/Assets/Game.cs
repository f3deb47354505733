/*
 * Static methods of the partial Game class that wrap server API calls for helpers, rewards,
 * achievements, chat and ranking URLs, share feeds, inbox claims and the login flow. Most follow
 * one pattern: build a parameter dictionary, call API.Request, pass the response through
 * RespondChecker.Validate, switch on the response code, then update the shared runtimeData and
 * fire the caller's callback through RunAction. Login is a chain: _TCConnect stores the login
 * response in newLoginData, StartPrepareGameData fills gameDataList and fetches each entry in turn
 * through newDownloadAndCacheData, and newStartLoginProcess then reads both statics, applies them
 * and clears them. Because of this, the statics must be set before the chain finishes and are only
 * valid until newStartLoginProcess nulls them.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public partial class Game
{
    public static void GetHelperList(int floorId, Action onSuccess)
    {
        // Helpers are reused only outside tutorial mode and only when the list is non-empty. In
        // tutorial mode, or after ClaimReward has cleared runtimeData.helpers, the list is fetched
        // again from the server.
        if (!tutorialMode && runtimeData.helpers.Count > 0)
        {
            RunAction(onSuccess);
        }
        else
        {
            API.Request("floor/helpers", new Dictionary<string, object>() { { "floorId", floorId } }, (request) =>
            {
                RespondChecker.Validate<GameJSON.FloorHelpers>(request, (respondCode, json) =>
                {
                    switch (respondCode)
                    {
                        case (int)ResponseType.SUCCESS:
                            // SetHelperList fills the helper cache before the callback runs, so
                            // callers can read helpers inside onSuccess. Any code other than
                            // SUCCESS falls to default, and onSuccess is not called.
                            SetHelperList(json.data.helperList);
                            RunAction(onSuccess);
                            break;
                       
                        default:
                            break;
                    }
                });
            }, API.Mode.NORMAL);
        }
    }

    public static void GetRewardList(Action onSuccess, Dictionary<string, object> param = null, QuestType questType = QuestType.NONE)
    {
        if (param == null)
        {
            param = new Dictionary<string, object>();
        }

        // An explicit questType wins; NONE falls back to the type stored in runtimeData. For
        // example, GetRewardList(cb) while runtimeData.questType is MISSION calls
        // "user/reward/mission_list".
        if (questType == QuestType.NONE)
        {
            questType = runtimeData.questType;
        }

        string api = "user/reward/list";

        switch (questType)
        {
            case QuestType.MISSION:
                api = "user/reward/mission_list";
                break;
            case QuestType.PROMOTION:
                api = "user/reward/shop_list";
                break;
            case QuestType.REWARD:
                api = "user/reward/reward_list";
                break;
            // If the type is still NONE after the fallback, or it is not one of the three listed,
            // only a warning is logged and the request goes to the generic "user/reward/list"
            // endpoint set above.
            case QuestType.NONE:
            default:
                Debug.LogWarning("Quest Type not set!");
                break;
        }
        API.Request(api, param, (request) =>
        {
            RespondChecker.Validate<GameJSON.UserRewardList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:
                        Watchdog.Log("GetRewardList Success");
                        // The list is built in full and then assigned in one step, replacing
                        // runtimeData.rewards rather than merging into it. Rewards missing from
                        // the response are dropped.
                        List<Reward> rewards = new List<Reward>();
                        foreach (GameJSON.Reward r in json.data.rewards)
                        {
                            rewards.Add(new Reward(r));
                        }
                        runtimeData.rewards = rewards;

                        RunAction(onSuccess);
                        break;

                    default:
                        break;

                }
            });
        }, API.Mode.NORMAL);
    }

    public static void ClaimReward(int rewardId, Action<int, bool> onSuccess, bool syncTCBlanace = false, TencentLoginData getTCData = null)
    {
        Dictionary<string, object> param = new Dictionary<string, object>() { { "rewardId", rewardId } };

        // The extra balance-sync fields are sent only when the flag is set and login data is
        // supplied. A true flag with null data sends just rewardId.
        if (syncTCBlanace && getTCData != null)
        {
            param.Add("syncBalance", "1");
            param.Add("openid", getTCData.openId);
            param.Add("openKey", getTCData.openKey);
            param.Add("payToken", getTCData.payToken);
            param.Add("pf", getTCData.pf);
            param.Add("pfKey", getTCData.pfKey);
            param.Add("sessionId", getTCData.sessionId);
            param.Add("sessionType", getTCData.sessionType);
            param.Add("channelId", getTCData.channelId);
            // "user_id" carries the same openId value as "openid" above.
            param.Add("user_id", getTCData.openId);
        }

        API.Request("user/reward/claim", param, (request) =>
        {
            RespondChecker.Validate<GameJSON.UserRewardList>(request, (respondCode, json) =>
            {
                Watchdog.Log("Current Response Code of claim reward is " + respondCode.ToString());
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:
                        // The claimed reward is removed locally by id, so the cached list stays
                        // correct without another GetRewardList call. A null list is skipped.
                        if (runtimeData.rewards != null)
                        {
                            runtimeData.rewards.RemoveAll(reward =>
                            {
                                return reward.rewardId == rewardId;
                            });
                        }

                        NewSetUser(json, false);
                        // Clearing helpers makes the next GetHelperList go back to the server
                        // instead of returning from the cache.
                        runtimeData.helpers.Clear();

                        if (json.data != null)
                        {
                            // A cardIds array replaces lastLuckyDrawCards with the matching
                            // inventory cards. Only when that array is absent is a single returned
                            // card appended to the existing list.
                            if (json.data.cardIds != null)
                            {
                                runtimeData.lastLuckyDrawCards = runtimeData.user.inventory.GetCards(json.data.cardIds.ToList());
                            }
                            else if (json.data.card != null)
                            {
                                runtimeData.lastLuckyDrawCards.Add(new Card(json.data.card));
                            }
                        }

                        if (json.data != null)
                        {
                            Watchdog.Log("Current Json Data is not null!!!");
                            // When the server reports pendingDiamond, onSuccess waits until the
                            // player dismisses the dialog and then receives true as its second
                            // argument. Otherwise it fires at once with false.
                            if (json.data.pendingDiamond)
                            {
                                Watchdog.Log("pendingDiamond is true!!!");
                                PresetDialog.Create.TencentPaymentNotSync(json.data.pendingDiamondAmt, () =>
                                {
                                    // diamondCompensated falls back to 0 whenever json.data is
                                    // null.
                                    int diamondCompensated = json.data == null ? 0 : json.data.diamondCompensated;
                                    RunAction(onSuccess, diamondCompensated, true);
                                });
                            }
                            else
                            {
                                Watchdog.Log("pendingDiamond is false!!!");
                                int diamondCompensated = json.data == null ? 0 : json.data.diamondCompensated;
                                RunAction(onSuccess, diamondCompensated, false);
                            }
                        }
                        else
                        {
                            Watchdog.Log("Current Json Data is null!!!");
                            int diamondCompensated = json.data == null ? 0 : json.data.diamondCompensated;
                            RunAction(onSuccess, diamondCompensated, false);
                        }
                        break;
                    default:
                        break;

                }
            });
        }, API.Mode.NORMAL);
    }

    public static void RemoveReward(int rewardId, Action<List<Reward>> onSuccess)
    {
        API.Request("user/reward/remove", new Dictionary<string, object>() { { "rewardId", rewardId } }, (request) =>
        {
            RespondChecker.Validate<GameJSON.UserRewardList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:

                        // The rebuilt list goes only to the callback and is not stored in
                        // runtimeData.rewards, unlike in GetRewardList.
                        List<Reward> rewards = new List<Reward>();
                        foreach (GameJSON.Reward r in json.data.rewards)
                        {
                            rewards.Add(new Reward(r));
                        }

                        RunAction(onSuccess, rewards);
                        break;
                    default:
                        break;
                }
            });
        }, API.Mode.NORMAL);
    }

    public static void ReportAchievements()
    {
        Watchdog.Log("runtimeData.reportSuccessAchievements.Count = " + runtimeData.reportSuccessAchievements.Count);
        if (runtimeData.reportSuccessAchievements.Count > 0)
        {
            // Ids are joined with commas, so the pending ids 3, 7 and 12 are sent as "3,7,12". The
            // request has no response handler.
            API.Request("user/achievement", new Dictionary<string, object>() { { "achievementIds", string.Join(",", runtimeData.reportSuccessAchievements.ToArray()) } }, API.Mode.SLIENT);
            // The list is cleared right after the request is issued, without waiting for a reply,
            // so the same ids are not sent twice. With an empty list nothing is sent and nothing
            // is cleared.
            runtimeData.reportSuccessAchievements.Clear();
        }
    }

    public static void StartConversation(int targetUid, Action<string> onSuccess, Action onFailed)
    {
        // deviceType is "low" or "high", depending on Native.SystemInformation.IsLowEndDevice.
        API.Request("chat", new Dictionary<string, object>() { { "targetUid", targetUid }, { "deviceType", Native.SystemInformation.IsLowEndDevice ? "low" : "high" } }, (request) =>
        {
            RespondChecker.Validate<GameJSON.Chat>(request, (respondCode, json) =>
            {
                // Only SUCCESS and INVALID_PARAMETER are handled. For any other code, neither
                // onSuccess nor onFailed is called.
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:
                        RunAction(onSuccess, json.data.url);
                        break;
                    case (int)ResponseType.INVALID_PARAMETER:
                        RunAction(onFailed);
                        break;
                }
            });
        }, API.Mode.INSTANT);
    }

    public static void GetRankingURL(Action<string> onSuccess, Action onFailed, TencentLoginData getLoginData = null)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();

        // Credentials are optional. With null login data the request is sent with an empty
        // parameter set.
        if (getLoginData != null)
        {
            parameter.Add("user_token", getLoginData.openKey);
            parameter.Add("user_id", getLoginData.openId);
        }
        API.Request("rankingtc", parameter, (request) =>
        {
            RespondChecker.Validate<GameJSON.Ranking>(request, (respondCode, json) =>
            {
                // As in StartConversation, only SUCCESS and INVALID_PARAMETER reach a callback.
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:
                        RunAction(onSuccess, json.data.url);
                        break;
                    case (int)ResponseType.INVALID_PARAMETER:
                        RunAction(onFailed);
                        break;
                }
            });
        }, API.Mode.SLIENT);

    }

    public static void TencentTellTA(int targetUid, string token)
    {
        API.Request("user/publish_ta_tc", new Dictionary<string, object>() { { "targetUid", targetUid }, { "user_token", token } }, API.Mode.SLIENT);
    }

    public static void TencentTLog(string log, string openId)
    {
        // The request is sent in ISSENDONLY mode with no response handler.
        API.Request("user/tlog_tc", new Dictionary<string, object>() { { "tlog_value", log }, { "user_id", openId } }, API.Mode.ISSENDONLY);
    }

    /// <summary>
    /// Sends the register or login request with device, session and login tokens, then runs the
    /// game-data download chain on success. Any other type returns without a request or callback.
    /// The param dictionary is mutated in place, and on MULTIPLE_LOGIN the same dictionary is
    /// passed back into this method.
    /// </summary>
    public static void _TCConnect(string type, Dictionary<string, object> param, Action onSuccess, Action onFailed = null, bool forceLogin = false, bool minimize = false)
    {
        if (type != "register" && type != "login") return;

        // Dictionary.Add throws on a duplicate key, so each field is added only if absent. A retry
        // with the same dictionary therefore keeps the values already present for these four keys.
        if (!param.ContainsKey("uniqueKey")) { param.Add("uniqueKey", UniqueKey); }
        if (!param.ContainsKey("deviceKey")) { param.Add("deviceKey", Native.SystemInformation.DeviceID); }
        if (!param.ContainsKey("sysInfo")) { param.Add("sysInfo", Native.SystemInformation.Summary); }
        if (!param.ContainsKey("session")) { param.Add("session", Session); }
        {
            // forceLogin and minimize are only set on the MULTIPLE_LOGIN retry, which passes true
            // for both.
            if (forceLogin && !param.ContainsKey("forceLogin")) { param.Add("forceLogin", "1"); }
            if (minimize && !param.ContainsKey("minimize")) { param.Add("minimize", "1"); }
            // user_id, user_token and payToken are always overwritten with the current
            // TencentManager values, even when the caller supplied them. A retry therefore sends
            // fresh tokens rather than the ones from the first attempt.
            if (!param.ContainsKey("user_id")) { param.Add("user_id", TencentManager.TC_OpenID); }
            else
            {
                param["user_id"] = TencentManager.TC_OpenID;
            }
            if (type == "login")
            {
                if (!param.ContainsKey("user_token")) { param.Add("user_token", TencentManager.TC_AccessToken); }
                else
                {
                    param["user_token"] = TencentManager.TC_AccessToken;
                }
            }
            else if (type == "register")
            {
                if (!param.ContainsKey("user_token")) { param.Add("user_token", TencentManager.TC_AccessToken); }
                else
                {
                    param["user_token"] = TencentManager.TC_AccessToken;
                }
            }
            if (!param.ContainsKey("payToken")) { param.Add("payToken", TencentManager.TC_PayToken); }
            else
            {
                param["payToken"] = TencentManager.TC_PayToken;
            }
            if (!param.ContainsKey("platform")) { param.Add("platform", Native.SystemInformation.Platform.ToLower()); }
        }
        // lastFloorHash goes only with login, only when non-empty and only if the caller did not
        // set it. newStartLoginProcess clears it after a successful login, so it is sent once.
        if (type == "login" && runtimeData.lastFloorHash != string.Empty && !param.ContainsKey("lastFloorHash")) { param.Add("lastFloorHash", runtimeData.lastFloorHash); }
        API.Request("user/" + type, param, (request) =>
        {
            RespondChecker.Validate<GameJSON.NewLogin>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:
                        {
                            // newLoginData must be stored before StartPrepareGameData runs,
                            // because newStartLoginProcess reads it at the end of the download
                            // chain.
                            TencentManager.GetInstance().StartHeartBeat = true;
                            newLoginData = json;
                            if (type == "register") RegisterForRemoteNotifcation();

                            ResetOverrideTeam();

                            runtimeData.showMessage = json.data.showMessage;

                            runtimeData.isCLoginRewardDialog = json.data.isCLoginRewardDialog;

                            if (json.data.ads != null)
                            {
                                runtimeData.fullScreenAdsUrl = json.data.ads.url;
                                runtimeData.fullScreenAdsText = json.data.ads.text;
                                runtimeData.showFullScreenAdsAgain = json.data.ads.showAgain;
                            }

                            // The server clock offset is set before the data chain starts, using
                            // the servertime from this response.
                            SetServerTimeOffset(json.user.servertime);

                            //PrepareLoginData
                            StartPrepareGameData(
                            () =>
                            {
                                newStartLoginProcess(() =>
                                {
                                });
                                // GetSevenDayReward is called right after newStartLoginProcess
                                // returns and receives the caller's onSuccess.
                                GetSevenDayReward(onSuccess);
                            }, param, type, json.data.loginVersion, json.data.currentTimestamp
                            );
                            break;
                        }
                    case (int)ResponseType.MULTIPLE_LOGIN:
                        PresetDialog.Create.Login_Current_Session_Exists(() =>
                        {
                            // The retry reuses the same type, param and callbacks, and sets
                            // forceLogin and minimize to true.
                            _TCConnect(type, param, onSuccess, onFailed, true, true);
                        });
                        break;
                    case (int)ResponseType.Tencent_Error:
                        PresetDialog.Create.TencentLoginError(() =>
                        {
                            // After the error dialog, all PlayerPrefs are deleted and the
                            // controller is emptied before logging out to the landing page.
                            PlayerPrefs.DeleteAll();
                            MainController.GetInstance().RemoveAll();
                            LogoutAndBackToLandingPage();
                        });
                        break;
                    default:
                        // Without a caller-supplied onFailed, the default is NetworkFailed with
                        // this request.
                        onFailed = onFailed ?? (() =>
                        {
                            NetworkFailed(request);
                        });
                        RunAction(onFailed);
                        break;
                }
            });
        }, type == "register" ? API.Mode.NORMAL : API.Mode.OFFLINE_AVAILABLE);
    }
    public static void TestDataSize(string size)
    {
        // Writes the raw response text to the log without validating it.
        API.Request("user/data_size_test", new Dictionary<string, object>() { { "dataSize", size } }, (request) =>
        {
            Watchdog.Log(request.RespondText);
        }, API.Mode.INSTANT);
    }

    /// <summary>
    /// The cache file holds three lines: the login version, the expiry timestamp, then the
    /// encrypted response body, in the order newDownloadAndEncrypt writes them. On a successful
    /// read the decrypted text goes into requestResult, and onSuccess then hands control to the
    /// next call in the chain.
    /// </summary>
    public static void newDownloadAndCacheData(GameDataRequest dataRequest, int loginVersion, int serverTimeStamp, Action onSuccess, GameJSON.NewLogin getLogin = null)
    {
        // CheckPreloadAndCopyData runs before the existence check, so the file test below sees
        // whatever state that call leaves.
        CheckPreloadAndCopyData(dataRequest, loginVersion, serverTimeStamp);

        if (!System.IO.File.Exists(dataRequest.fileName))
        {
            newDownloadAndEncrypt(dataRequest, dataRequest.param, loginVersion, serverTimeStamp, onSuccess, getLogin, dataRequest.type);
        }
        else
        {
            StreamReader SR = new StreamReader(dataRequest.fileName);
            string tempVersion = SR.ReadLine();
            string tempTimeStamp = SR.ReadLine();
            int tempVersion1 = 0;
            int tempVersion2 = 0;
            // Unparsable lines leave 0, so a damaged header matches only when loginVersion is
            // itself 0.
            int.TryParse(tempVersion, out tempVersion1);
            int.TryParse(tempTimeStamp, out tempVersion2);
            // The file is reused only when its version equals loginVersion and serverTimeStamp is
            // not past the stored expiry. With a stored version of 5 and expiry of 1000: login
            // version 5 at time 900 reuses it, time 1001 downloads again, and version 6 downloads
            // again.
            if (tempVersion1 != loginVersion || serverTimeStamp > tempVersion2)
            {
                // The reader is closed before File.Delete, because the stream still has the file
                // open.
                SR.Close();
                File.Delete(dataRequest.fileName);
                newDownloadAndEncrypt(dataRequest, dataRequest.param, loginVersion, serverTimeStamp, onSuccess, getLogin, dataRequest.type);
            }
            else
            {
                Watchdog.Log("newDownloadAndCacheData = setresult");
                string temp3 = SR.ReadLine();
                bool decrypted = false;
                try
                {
                    string temp4 = Encryption.DecryptString(temp3);
                    dataRequest.requestResult = temp4;
                    decrypted = true;
                }
                catch (Exception e)
                {
                    // A body that cannot be decrypted triggers a fresh download with the same
                    // onSuccess, so the chain continues once that request completes. The decrypted
                    // flag stops onSuccess from also firing here.
                    newDownloadAndEncrypt(dataRequest, dataRequest.param, loginVersion, serverTimeStamp, onSuccess, getLogin, dataRequest.type);
                    Debug.Log("local data decrypt error: " + e.ToString());
                }

                if (decrypted && onSuccess != null)
                    onSuccess();

            }
            SR.Close();
            SR = null;
        }

    }

    /// <summary>
    /// Stores the raw response in requestResult, then writes the cache file in the three-line
    /// format read back by newDownloadAndCacheData. The expiry line comes from the response's
    /// data.expiryTimestamp, and the version line from serverMonsterVersion.
    /// </summary>
    public static void newDownloadAndEncrypt(GameDataRequest dataRequest, Dictionary<string, object> param, int serverMonsterVersion, int serverCurrentTime, Action onSuccess, GameJSON.NewLogin getLogin, string type = "")
    {
        API.Request(dataRequest.api, param, (request) =>
        {
            try
            {
                int servertimestamp = 0;
                // requestResult is assigned before parsing, so newStartLoginProcess reads the same
                // unencrypted text that is encrypted into the file.
                dataRequest.requestResult = request.RespondText;
                GameJSON.CacheData getCacheData = JsonFx.Json.JsonReader.Deserialize<GameJSON.CacheData>(request.RespondText);
                servertimestamp = getCacheData.data.expiryTimestamp;

                string temp2 = Encryption.EncryptString(request.RespondText);
                StreamWriter SW = new StreamWriter(dataRequest.fileName);
                SW.WriteLine(serverMonsterVersion);
                SW.WriteLine(servertimestamp.ToString());
                SW.WriteLine(temp2);
                SW.Close();

                // onSuccess runs only after the file has been written and closed. The next
                // download in the chain therefore starts after this file is complete.
                if (onSuccess != null)
                    onSuccess();
            }
            catch (Exception e)
            {
                // Any exception in parsing, encrypting or writing ends here. NetworkFailed is
                // called and onSuccess is not, so the chain stops at this entry.
                Watchdog.LogError("Download and Encrypt error, exception: " + e.ToString());
                NetworkFailed(request);
            }

        }, (type == "register" ? API.Mode.NORMAL : API.Mode.OFFLINE_AVAILABLE));
    }

    //New API For Start login
    public static void StartPrepareGameData(Action onSuccess, Dictionary<string, object> getParam, string type, int serverVersion = 0, int serverTimeStamp = 0)
    {
        //set up files
        string temp = Application.persistentDataPath + "/";
        // gameDataList is shared static state. newStartLoginProcess reads it after the chain
        // completes and sets it back to null.
        gameDataList = new List<GameDataRequest>();

        gameDataList.Add(new GameDataRequest(temp + "Game.dat", "user/game_data", getParam, type));
        gameDataList.Add(new GameDataRequest(temp + "Stage.dat", "user/stage_data", getParam, type));

        //Chaining call
        List<Action> calls = new List<Action>();
        // Builds the chain from the last entry to the first, so each call can capture the one
        // after it. With the two entries here: i = 1 builds c1, which fetches Stage.dat and then
        // runs onSuccess, and calls becomes [c1]. i = 0 takes calls[0] (c1) as its continuation,
        // builds c0 to fetch Game.dat and then run c1, and inserts it at the front, giving [c0,
        // c1].
        for (int i = gameDataList.Count - 1; i >= 0; i--)
        {
            Action call = null;
            if (i == (gameDataList.Count - 1))
            {
                // Each entry is copied to a local so that every lambda captures its own request
                // rather than the shared loop variable.
                GameDataRequest tempList = gameDataList[i];

                call = () =>
                {
                    newDownloadAndCacheData(tempList, serverVersion, serverTimeStamp, onSuccess);
                };
            }
            else
            {
                GameDataRequest tempList = gameDataList[i];
                Action tempAction = calls[i];
                call = () =>
                {
                    newDownloadAndCacheData(tempList, serverVersion, serverTimeStamp, tempAction);
                };
            }

            if (calls.Count > 0)
            {
                calls.Insert(0, call);
            }
            else
            {
                calls.Add(call);
            }
        }
        // Starts the chain. Game.dat is handled first, then Stage.dat, then onSuccess.
        calls[0]();
    }

    public static void StartPrepareGameData_ForTutorial(Action onSuccess)
    {
        // Reads a bundled text asset in the same three-line format as the cache files. Only the
        // third, encrypted line is used for the game data.
        TextAsset txt = Resources.Load("ANDROIDGame") as TextAsset;
        MemoryStream MS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(txt.text));
        StreamReader SR = new StreamReader(MS);
        string tempVersion = SR.ReadLine();
        string tempTimeStamp = SR.ReadLine();
        int tempVersion1 = 0;
        int tempVersion2 = 0;
        int.TryParse(tempVersion, out tempVersion1);
        int.TryParse(tempTimeStamp, out tempVersion2);
        Watchdog.Log("newDownloadAndCacheData = setresult");
        string temp3 = SR.ReadLine();
        GameJSON.GameStaticData gameStaticData = null;
        try
        {
            string temp4 = Encryption.DecryptString(temp3);
            // The decrypted text is deserialized and applied directly through SetGameStaticData.
            // Stage data and newLoginData are not involved here.
            gameStaticData = JsonFx.Json.JsonReader.Deserialize<GameJSON.GameStaticData>(temp4);
            SetGameStaticData(gameStaticData);
            if (onSuccess != null)
                onSuccess();
        }
        catch (Exception e)
        {
            // On a decrypt or parse failure, only a log line is written and onSuccess is not
            // called.
            Debug.Log("local data decrypt error: " + e.ToString());
        }
        SR.Close();
        SR = null;
    }

    public static void newStartLoginProcess(Action onSuccess)
    {

        //link all response
        GameJSON.GameStaticData gameStaticData = null;
        GameJSON.NewStagesData stagesData = null;

        // Each result is matched by its api string, so the order of entries in gameDataList does
        // not affect which parser is used.
        foreach (GameDataRequest data in gameDataList)
        {
            if (data.api == "user/game_data")
            {
                gameStaticData = JsonFx.Json.JsonReader.Deserialize<GameJSON.GameStaticData>(data.requestResult);
            }
            else if (data.api == "user/stage_data")
            {
                stagesData = JsonFx.Json.JsonReader.Deserialize<GameJSON.NewStagesData>(data.requestResult);
            }
        }

        // Every check returns before anything is applied, so a failed check leaves runtime data
        // untouched. Each check passes its own code string to TencentSystemErrorDialog, and game
        // data is checked before stage data.
        if (gameStaticData == null)
        {
            TencentSystemErrorDialog("2000");
            return;
        }
        else
        {
            // A null or zero-length array fails the check, so a response with an empty monster
            // list is rejected the same way as a missing one.
            if (gameStaticData.data.monsters == null || gameStaticData.data.monsters.Length <= 0)
            {
                TencentSystemErrorDialog("2001");
                return;
            }
            if (gameStaticData.data.normalSkills == null || gameStaticData.data.normalSkills.Length <= 0)
            {
                TencentSystemErrorDialog("2002");
                return;
            }
            if (gameStaticData.data.teamSkills == null || gameStaticData.data.teamSkills.Length <= 0)
            {
                TencentSystemErrorDialog("2003");
                return;
            }
        }
        if (stagesData == null)
        {
            TencentSystemErrorDialog("1000");
            return;
        }
        else
        {
            if (stagesData.data.allStageList == null || stagesData.data.allStageList.Length <= 0)
            {
                TencentSystemErrorDialog("1001");
                return;
            }
            if (stagesData.data.allFloorList == null || stagesData.data.allFloorList.Length <= 0)
            {
                TencentSystemErrorDialog("1002");
                return;
            }
        }

        //try to set static data
        SetGameStaticData(gameStaticData);
        // The setters run in this order: static data, login data, stage data, then user.
        // NewSetStageData receives both the stage data and the login data.
        NewSetData(newLoginData.data);
        NewSetStageData(stagesData.data, newLoginData.data);
        NewSetUser(newLoginData);
        var temp = newLoginData.data.timeRangeReward;
        runtimeData.userDiamondConsume.boxExtend = newLoginData.data.diamondConsume.boxExtend;
        runtimeData.userDiamondConsume.friendExtend = newLoginData.data.diamondConsume.friendExtend;
        runtimeData.userDiamondConsume.luckydraw = newLoginData.data.diamondConsume.luckydraw;
        runtimeData.userDiamondConsume.staminaRestore = newLoginData.data.diamondConsume.staminaRestore;
        runtimeData.userDiamondConsume.nextRetryCost = newLoginData.data.diamondConsume.nextRetryCost;
        // The time-range reward is set up only when a non-empty rewardId is present. int.Parse
        // throws on non-numeric text in any of the three fields.
        if (temp != null && !string.IsNullOrEmpty(temp.rewardId))
        {
            int rewardId = int.Parse(temp.rewardId);
            int rewardType = int.Parse(temp.rewardType);
            int rewardValue = int.Parse(temp.rewardValue);
            FixedTimeRewardManager.GetInstance().SetupWithTime(temp.startTime, temp.endTime, rewardId, rewardType, rewardValue);
        }
        //Clear Preload
        if (Game.runtimeData.lastFloorHash != string.Empty) { Game.runtimeData.lastFloorHash = string.Empty; }

        Game.DailyUpdateAvailable = false;

        // Both shared statics are released here. A second call without a new download chain would
        // throw on the null gameDataList.
        gameDataList = null;
        newLoginData = null;

        // The login-completed notification is posted only after all runtime data has been set, so
        // listeners see the new state.
        OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.GameFlow_API_UserLoginCompleted);
        

        RunAction(onSuccess);
    }

    /// <summary>
    /// After the error dialog, any view other than LANDING_START switches to the landing view.
    /// Before switching, onStandBy is set so that view starts the register flow. When the landing
    /// view is already showing, Core.Restart is called instead.
    /// </summary>
    public static void TencentSystemErrorDialog(string errorDesc)
    {
        PresetDialog.Create.TencentSystemError(() =>
        {
            if (ViewController.currentViewIndex != ViewIndex.LANDING_START)
            {
                ViewController.SwitchView(() =>
                {
                    // onStandBy is assigned inside the switch callback and before SwitchView to
                    // LANDING_START, so it is in place before that view uses it.
                    Landing_TouchScreenToStartView.onStandBy = () =>
                    {
                        Landing_TouchScreenToStartView.StartWithRegister(() =>
                        {
                        });
                    };
                    ViewController.SwitchView(ViewIndex.LANDING_START, null);
                });
            }
            else
            {
                Core.Restart();
            }
        }, errorDesc);
    }

    public static void TencentShareFeed(TencentManager.API_ShareType getType, Action onSuccess = null, TencentLoginData tcLoginData = null, string feedMessage = "", string imgUrl = "", string url = "", int monsterId = 0)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();
        if (getType == TencentManager.API_ShareType.TC_API_SHARE_SHARE)
        {
            parameter.Add("tcShareType", "share");
        }
        else if (getType == TencentManager.API_ShareType.TC_API_SHARE_QZONE)
        {
            // For QZONE the share fields are added only when login data is supplied. Otherwise the
            // request goes out with no parameters, not even tcShareType.
            if (tcLoginData != null)
            {
                parameter.Add("tcShareType", "qzone");
                parameter.Add("user_id", tcLoginData.openId);
                parameter.Add("user_token", tcLoginData.openKey);
                parameter.Add("platform", Native.SystemInformation.Platform.ToLower());
                parameter.Add("shareTitle", Locale.t("FEED_5"));
                parameter.Add("shareLink", url);
                parameter.Add("shareIcon", imgUrl);
                parameter.Add("shareDescription", feedMessage);
                parameter.Add("shareSummary", feedMessage);
            }
        }
        else if (getType == TencentManager.API_ShareType.TC_API_SHARE_INVITE)
        {
            parameter.Add("tcShareType", "invite");
        }
        else if (getType == TencentManager.API_ShareType.TC_API_SHARE_WXTIMELINE)
        {
            parameter.Add("tcShareType", "wxtimeline");
        }

        API.Request("user/share_tc", parameter, (request) =>
        {
            RespondChecker.Validate<GameJSON.APIResultData>(request, (code, json) =>
            {
                switch (code)
                {
                    case (int)ResponseType.SUCCESS:
                        // Only QZONE shows a result dialog, and onSuccess runs from its OK button.
                        // The other share types call onSuccess directly.
                        if (getType == TencentManager.API_ShareType.TC_API_SHARE_QZONE)
                        {
                            DialogBuilder dialog2 = new DialogBuilder();
                            string message = Locale.t("LABEL_TC_71");
                            // The message is built from a base text plus an extra part chosen by
                            // runtimeData.registrationType. Any other registration type gets only
                            // the base text.
                            if (runtimeData.registrationType == "qq")
                            {
                                message += Locale.t("LABEL_TC_68");
                            }
                            else if (runtimeData.registrationType == "wechat")
                            {
                                message += Locale.t("LABEL_TC_67");
                            }
                            dialog2.SetMessage(message);
                            dialog2.AddButton(Locale.t("LABEL_OK"), onSuccess);
                            dialog2.Show();
                        }
                        else
                        {
                            if (onSuccess != null)
                            {
                                onSuccess();
                            }
                        }
                        break;

                    case (int)ResponseType.INVALID_PARAMETER:
                    // INVALID_PARAMETER and every other non-success code share this branch.
                    default:
                        if (getType == TencentManager.API_ShareType.TC_API_SHARE_QZONE)
                        {
                            DialogBuilder dialog2 = new DialogBuilder();

                            // For QZONE, the QZoneBlockByUser return code gets its own message.
                            // All other failures reuse the success layout with a different base
                            // text.
                            if (json.data.code == (int)TencentManager.API_ReturnCode.QZoneBlockByUser)
                            {
                                dialog2.SetMessage(Locale.t("LABEL_TC_73"));
                            }
                            else
                            {
                                string message = Locale.t("LABEL_TC_72");
                                if (runtimeData.registrationType == "qq")
                                {
                                    message += Locale.t("LABEL_TC_68");
                                }
                                else if (runtimeData.registrationType == "wechat")
                                {
                                    message += Locale.t("LABEL_TC_67");
                                }
                                dialog2.SetMessage(message);
                            }
                            // onSuccess is also attached to the OK button on this failure path,
                            // and the non-QZONE branch below calls it directly.
                            dialog2.AddButton(Locale.t("LABEL_OK"), onSuccess);
                            dialog2.Show();
                        }
                        else
                        {
                            if (onSuccess != null)
                            {
                                onSuccess();
                            }
                        }
                        break;
                }
            });
        }, API.Mode.SLIENT);
    }

    public static void TencentSendItem(string toUid, Action onSuccess, Action onFail)
    {
    }
    public static void TencentStartClaimItem(int uid, int itemUid, bool claimAll, Action<List<Int32>> onSuccess, Action onFail)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();
        parameter.Add("uid", uid);

        // Claim-all sends isClaimAll "1" with no item id. A single claim sends "0" plus
        // inboxItemId set to itemUid.
        if (claimAll)
        {
            parameter.Add("isClaimAll", "1");
        }
        else
        {
            parameter.Add("isClaimAll", "0");
            parameter.Add("inboxItemId", itemUid);
        }

        // The dictionary here holds only uid, isClaimAll and sometimes inboxItemId, so these
        // device and session fields are always added.
        if (!parameter.ContainsKey("uniqueKey")) { parameter.Add("uniqueKey", UniqueKey); }
        if (!parameter.ContainsKey("deviceKey")) { parameter.Add("deviceKey", Native.SystemInformation.DeviceID); }
        if (!parameter.ContainsKey("sysInfo")) { parameter.Add("sysInfo", Native.SystemInformation.Summary); }
        if (!parameter.ContainsKey("session")) { parameter.Add("session", Session); }
        if (!parameter.ContainsKey("platform")) { parameter.Add("platform", Native.SystemInformation.Platform.ToLower()); }

        // The manager is fetched before the request and captured by the lambda. The response code
        // and both callbacks are handed to ReceiveClaimStaminaToPlayerRespond, which decides which
        // callback to run.
        InboxManager manager = InboxManager.GetInstance();
        API.Request("rankingtc_claim", parameter, (request) =>
        {
            RespondChecker.Validate<GameJSON.TencentClaimStaminaData>(request, (respondCode, json) =>
            {
                manager.ReceiveClaimStaminaToPlayerRespond(respondCode, json, onSuccess, onFail);
            });
        }, API.Mode.SLIENT);
    }

    public static void TencentFinishClaimItem(Action<List<Int32>> onSuccess, Action onFail)
    {

    }

    public static void TencentGetInboxList(TencentLoginData getLoginData, Action onSuccess, Action onFail)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();

        if (getLoginData != null)
        {
            parameter.Add("user_token", getLoginData.openKey);
            parameter.Add("user_id", getLoginData.openId);
        }

        InboxManager manager = InboxManager.GetInstance();

        API.Request("rankingtc_inbox", parameter, (request) =>
        {
            RespondChecker.Validate<GameJSON.TencentInboxListData>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case (int)ResponseType.SUCCESS:
                        // The claim limits are stored before the list is updated and the
                        // notification is posted, so listeners read the new values.
                        manager.claimMaximum = json.data.claimMaximum;
                        manager.claimBalance = json.data.claimBalance;
                        manager.claimExpiry = json.data.claimExpiry;
                        manager.UpdateInboxListByStrings(json.data.inboxList);
                        OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_InboxList_Updated);
                        if (onSuccess != null)
                        {
                            onSuccess();
                        }
                        break;
                    default:
                        // On any non-success code, the list is updated with null before the
                        // failure notification is posted and onFail runs.
                        manager.UpdateInboxListByStrings(null);
                        OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_InboxList_UpdateFailed);
                        if (onFail != null)
                        {
                            onFail();
                        }
                        break;
                }
            });
        }, API.Mode.SLIENT);
    }

    public static void TencentRankingRequest(TencentLoginData getLoginData, int toUid, Action onSuccess, Action onFail)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();

        if (getLoginData != null)
        {
            parameter.Add("user_token", getLoginData.openKey);
            parameter.Add("user_id", getLoginData.openId);
        }
        // toUid is always sent. The user_token and user_id credentials are added only when login
        // data is given.
        parameter.Add("toUid", toUid);

        API.Request("rankingtc_request", parameter, (request) =>
        {
        }, API.Mode.SLIENT);
    }
}
