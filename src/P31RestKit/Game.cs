/*
 * Static server operations for the game's account, sync, card and floor flows. Each method builds
 * a parameter dictionary and sends it to one endpoint through API.Request. The reply goes to
 * RespondChecker.Validate with a typed JSON class, and the handler switches on the integer respond
 * code. In every handler shown, code 1 takes the success path, and codes without a case do nothing
 * here. The methods share static state: runtimeData, UniqueKey, Session and floorDataReady.
 * EnterCurrentFloor records the request hash in runtimeData.lastFloorHash, and _Connect sends it
 * with a login and clears it once the login succeeds.
 */
using System;
using System.Collections.Generic;

using GameJSON;

public partial class Game {

    #region Common Method
    /// <summary>
    /// For any type other than "device", args joins uid and token with "|", so type "qq", uid "A"
    /// and token "B" send "A|B". For "device" args is empty. The local device key is sent in every
    /// case.
    /// </summary>
    public static void Verify(string type = "device", string social_uid = "", string social_token = "", Action onExists = null, Action onNotExists = null) {
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"type", type},
            {"device", Native.SystemInformation.LocalKey},
            {"args", (type != "device" ? social_uid + "|" + social_token : string.Empty)}
        };

        API.Request(
            "user/verify",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<GameJSON.Verify>(
                    request,
                    (int respondCode, GameJSON.Verify json) => {
                        // Only code 1 is handled, and json.data.exist picks which callback runs.
                        // For any other code neither onExists nor onNotExists is called.
                        switch (respondCode) {
                            case 1:
                                if (json.data.exist) {
                                    RunAction(onExists);
                                } else {
                                    RunAction(onNotExists);
                                }
                                break;
                        }
                    }
                );
            },
            API.Mode.INSTANT
        );
    }

    public static void Register(string username, Element.ID element, string type, string social_uid, string social_token, Action onSuccess, Action onFailed) {
        // The element enum goes out as its int value under "attribute". The request is then handed
        // to _TCConnect with this method's onSuccess and onFailed.
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"type", type},
            {"name", username},
            {"attribute", (int)element}
        };
        _TCConnect("register", param, onSuccess, onFailed, false, true);
    }

    public static void Login(Action onSuccess, bool syncBalance = false, TencentLoginData getTCData = null) {
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"type", runtimeData.registrationType}
        };
        // The registration type comes from runtimeData, so it must be set before Login is called.
        Watchdog.Log("ServerOperation::login type is " + runtimeData.registrationType);
        if (Core.Config.API_Base_URL == string.Empty) {
            Watchdog.Log("Current base url is  empty ");
        }
        Watchdog.Log("Current base url is " + Core.Config.API_Base_URL.ToString());

        // The flag is cleared before the dump is attached, so the saved game state goes out with
        // this one login and not with later ones.
        if (BootLoader.gaveUpRestore) {
            BootLoader.gaveUpRestore = false;
            param.Add("restoreDump", GameStateManager.Dump());
        }

        // Balance fields are added only when syncBalance is true and getTCData is non-null. With
        // syncBalance true but no data, nothing extra is sent.
        if (syncBalance && getTCData != null) {
            param.Add("syncBalance", "1");
            param.Add("openid", getTCData.openId);
            param.Add("openKey", getTCData.openKey);
            param.Add("payToken", getTCData.payToken);
            param.Add("pf", getTCData.pf);
            param.Add("pfKey", getTCData.pfKey);
            param.Add("sessionId", getTCData.sessionId);
            param.Add("sessionType", getTCData.sessionType);
            param.Add("channelId", getTCData.channelId);
        }
        // No failure callback is passed, so a failed login gets no handler from this method.
        _TCConnect("login", param, onSuccess, null, false, true);
    }

    public static void AccountMap(string type, Action<GameJSON.Verify> onSuccess, Action onFailed, Action onRegistrationClosed, string social_uid = "", string social_token = "", string social_secret = "", string social_verifier = "") {
        Watchdog.Log("*** AccountMap Start ***");
        // The "device" type needs no server call. It sets UniqueKey from the local device key and
        // returns without invoking any of the callbacks.
        if (type == "device") {
            UniqueKey = Native.SystemInformation.LocalKey;
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"type", type}
        };
        // Only "qq", "qqhall" and "wechat" add user_id and user_token. Any other type sends just
        // "type".
        switch (type) {
            case "qq":
            case "qqhall":
            case "wechat":
                param.Add("user_id", social_uid);
                param.Add("user_token", social_token);
                break;
        }

        API.Request(
            "user/account_map",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<GameJSON.Verify>(
                    request,
                    (int respondCode, GameJSON.Verify json) => {
                        // Code 1 calls onSuccess only when the reply carries a uniqueKey, and a
                        // null key leaves every callback uncalled. Code 12 goes to
                        // onRegistrationClosed. Every other code goes to onFailed.
                        switch (respondCode) {
                            case 1:
                                if (json.data.uniqueKey != null) {
                                    RunAction(onSuccess, json);
                                }
                                break;
                            case 12:
                                RunAction(onRegistrationClosed);
                                break;
                            default:
                                RunAction(onFailed);
                                break;
                        }
                    }
                );
            },
            API.Mode.INSTANT
        );
    }

    /// <summary>
    /// 每日例行任務
    /// </summary>
    public static void DailyUpdate(Action onSuccess) {
        // Fetches the config first, and only in its callback sends the daily login, so the login
        // always follows a completed GetConfig.
        GetConfig( () => {
            Dictionary<string, object> param = new Dictionary<string, object>() {
                {"type", runtimeData.registrationType},
                {"daily", "true"}
            };
            // patchTime is sent only when the patch manager recorded a positive time. Zero or
            // negative values are left out.
            if (ResourcesManager.PatchManager.timeUsed > 0) {
                param.Add("patchTime", ResourcesManager.PatchManager.timeUsed.ToString());
            }
            _TCConnect("login", param, onSuccess, null, false, true);
        } );
    }

    private static void _Connect(string type, Dictionary<string, object> param, Action onSuccess, Action onFailed = null, bool forceLogin = false) {
        // Only the "register" and "login" endpoints are served. Any other type returns at once and
        // no callback runs.
        if (type != "register" && type != "login") {
            return;
        }
        // Keys the caller already put in param are kept. These four are only filled in when they
        // are missing.
        if (!param.ContainsKey("uniqueKey")) {
            param.Add("uniqueKey", UniqueKey);
        }
        if (!param.ContainsKey("deviceKey")) {
            param.Add("deviceKey", Native.SystemInformation.DeviceID);
        }
        if (!param.ContainsKey("sysInfo")) {
            param.Add("sysInfo", Native.SystemInformation.Summary);
        }
        if (!param.ContainsKey("session")) {
            param.Add("session", Session);
        }
        // forceLogin is added only when requested. The code-13 retry below is the path that sets
        // it.
        if (forceLogin && !param.ContainsKey("forceLogin")) {
            param.Add("forceLogin", "1");
        }
        // Unlike the keys above, user_id, user_token and payToken are always overwritten with the
        // current TencentManager values, so caller-supplied values for them never reach the
        // server.
        if (!param.ContainsKey("user_id")) {
            param.Add("user_id", TencentManager.TC_OpenID);
        } else {
            param["user_id"] = TencentManager.TC_OpenID;
        }
        if (type == "login" || type == "register") {
            if (!param.ContainsKey("user_token")) {
                param.Add("user_token", TencentManager.TC_AccessToken);
            } else {
                param["user_token"] = TencentManager.TC_AccessToken;
            }
        }
        if (!param.ContainsKey("payToken")) {
            param.Add("payToken", TencentManager.TC_PayToken);
        } else {
            param["payToken"] = TencentManager.TC_PayToken;
        }
        // A non-empty lastFloorHash is the hash EnterCurrentFloor stored and nothing has cleared
        // yet. It is sent only with a login.
        if (type == "login" && runtimeData.lastFloorHash != string.Empty && !param.ContainsKey("lastFloorHash")) {
            param.Add("lastFloorHash", runtimeData.lastFloorHash);
        }

        // The endpoint is "user/" plus the type. Register uses INSTANT mode and login uses
        // RETRYWITHLOADING.
        API.Request(
            "user/" + type,
            param,
            (URLRequest request) => {
                RespondChecker.Validate<GameJSON.Login>(
                    request,
                    (int respondCode, GameJSON.Login json) => {
                        switch (respondCode) {
                            // On success the code applies the server time offset, then the data,
                            // then the user. After that it clears the pending floor hash and
                            // DailyUpdateAvailable, and calls onSuccess last.
                            case 1:
                                if (type == "register") {
                                    RegisterForRemoteNotifcation();
                                }
                                ResetOverrideTeam();
                                runtimeData.showMessage = json.data.showMessage;
                                if (json.data.ads != null) {
                                    runtimeData.fullScreenAdsUrl = json.data.ads.url;
                                    runtimeData.fullScreenAdsText = json.data.ads.text;
                                    runtimeData.showFullScreenAdsAgain = json.data.ads.showAgain;
                                }
                                SetServerTimeOffset(json.user.servertime);
                                SetData(json.data, false);
                                NewSetUser(json, false);
                                if (runtimeData.lastFloorHash != string.Empty) {
                                    runtimeData.lastFloorHash = string.Empty;
                                }
                                DailyUpdateAvailable = false;
                                RunAction(onSuccess);
                                break;
                            // Code 13 shows the existing-session dialog, and confirming it calls
                            // _Connect again with the same param and forceLogin true. Because
                            // param already holds the filled keys, this second pass only adds
                            // forceLogin and refreshes the three overwritten keys.
                            case 13:
                                PresetDialog.Create.Login_Current_Session_Exists(() => {
                                    _Connect(type, param, onSuccess, onFailed, true);
                                });
                                break;
                            default:
                                // When no onFailed was given, the captured variable is replaced
                                // with a call to NetworkFailed on this request, so every other
                                // code still gets a handler.
                                if (onFailed == null) {
                                    onFailed = () => {
                                        NetworkFailed(request);
                                    };
                                }
                                RunAction(onFailed);
                                break;
                        }
                    }
                );
            },
            (type == "register" ? API.Mode.INSTANT : API.Mode.RETRYWITHLOADING)
        );
    }

    /// <summary>
    /// Sends an empty body unless inventory sync is asked for. Note that syncInventory is sent as a
    /// boolean, not the string "1" used for syncBalance.
    /// </summary>
    public static void SyncUserInfoInBackground(Action onSuccess, bool syncInventory = false) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (syncInventory) {
            param.Add("syncInventory", true);
        }

        API.Request(
            "user/sync",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<BaseJson>(
                    request,
                    (int respondCode, BaseJson json) => {
                        // Only code 1 applies the user data and calls onSuccess. Other codes leave
                        // local state unchanged.
                        switch (respondCode) {
                            case 1:
                                NewSetUser(json, false);
                                RunAction(onSuccess);
                                break;
                        }
                    }
                );
            },
            API.Mode.RETRYWITHLOADING
        );
    }

    /// <summary>
    /// Uses NORMAL mode, while the background variant uses RETRYWITHLOADING and the onFailed
    /// overload uses INSTANT.
    /// </summary>
    public static void SyncUserInfo(Action onSuccess, bool syncInventory = false, bool syncTCBlanace = false, TencentLoginData getTCData = null, bool paymentSuccess = false) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (syncInventory) {
            param.Add("syncInventory", true);
        }
        if (syncTCBlanace) {
            param.Add("syncBalance", "1");
        }
        // The balance fields need getTCData, but paymentSuccess depends only on syncTCBlanace
        // being true. So a payment flag can go out without the balance fields.
        if (syncTCBlanace) {
            if (getTCData != null) {
                param.Add("openid", getTCData.openId);
                param.Add("openKey", getTCData.openKey);
                param.Add("payToken", getTCData.payToken);
                param.Add("pf", getTCData.pf);
                param.Add("pfKey", getTCData.pfKey);
                param.Add("sessionId", getTCData.sessionId);
                param.Add("sessionType", getTCData.sessionType);
                param.Add("channelId", getTCData.channelId);
            }
            if (paymentSuccess && !param.ContainsKey("paymentSuccess")) {
                param.Add("paymentSuccess", "1");
            }
        }

        API.Request(
            "user/sync",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<BaseJson>(
                    request,
                    (int respondCode, BaseJson json) => {
                        switch (respondCode) {
                            case 1:
                                NewSetUser(json, false);
                                RunAction(onSuccess);
                                break;
                        }
                    }
                );
            },
            API.Mode.NORMAL
        );
    }

    /// <summary>
    /// This overload is picked whenever a second Action is supplied.
    /// </summary>
    public static void SyncUserInfo(Action onSuccess, Action onFailed, bool syncInventory = false) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (syncInventory) {
            param.Add("syncInventory", true);
        }

        API.Request(
            "user/sync",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<BaseJson>(
                    request,
                    (int respondCode, BaseJson json) => {
                        switch (respondCode) {
                            case 1:
                                NewSetUser(json, false);
                                RunAction(onSuccess);
                                break;
                            // Unlike the other sync variants, every non-1 code still applies the
                            // reply to the user through NewSetUser before onFailed runs.
                            default:
                                NewSetUser(json, false);
                                RunAction(onFailed);
                                break;
                        }
                    }
                );
            },
            API.Mode.INSTANT
        );
    }

    /// <summary>
    /// Fire-and-forget report in SLIENT mode with no response handler. The channel is always the
    /// literal "facebook".
    /// </summary>
    public static void SocialFeedSuccess(int monsterId) {
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"monsterId", monsterId},
            {"channel", "facebook"}
        };
        API.Request("feed", param, API.Mode.SLIENT);
    }

    public static void Logout() {
        // Confirmation dialog. OK fades the overlay in and only then logs out, and Cancel has no
        // action.
        var d = new DialogBuilder();
        d.SetMessage(Locale.t("DIALOG_333"));
        d.AddButton(Locale.t("LABEL_OK"), () => {
            MenuLayer.OverlayFadeIn(() => {
                LogoutAndBackToLandingPage();
            });
        });
        d.AddButton(Locale.t("LABEL_CANCEL"), null);
        d.Show();
    }

    public static void LogoutAndBackToLandingPage() {
        Watchdog.Log("*** Game.LogoutAndBackToLandingPage() ***");
        // The wrapper logout runs first. Then every stored login key is deleted and saved, Session
        // is emptied, and Core restarts, so the next start has no saved account.
        TencentWrapper.GetInstance().Logout();
        foreach (string key in new[] { "GAME_LOCAL_USER", "GAME_UNIQUE_KEY", "SOCIAL_TYPE", "SOCIAL_UID", "SOCIAL_TOKEN", "SOCIAL_SECRET", "SOCIAL_NAME" }) {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }
        UnityEngine.PlayerPrefs.Save();
        Session = string.Empty;
        Core.Restart();
    }

    public static void UpgradeMonster(Action onSuccess,string tc_user_id="") {
        // Empty child slots are skipped. Children with card ids 5 and 9 become "5,9", and no
        // children gives an empty string.
        List<string> targetCardIds = new List<string>();
        foreach (Card c in runtimeData.monsterUpgradeChildrens) {
            if (c != null) {
                targetCardIds.Add(c.cardId.ToString());
            }
        }

        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"sourceCardId",  runtimeData.monsterUpgradeTarget.cardId},
            {"targetCardIds", string.Join(",", targetCardIds.ToArray())},
            {"user_id",tc_user_id}
        };

        // No mode argument is passed here, so the request uses API.Request's default mode.
        API.Request(
            "card/merge",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<CardMerge>(
                    request,
                    (int respondCode, CardMerge json) => {
                        switch (respondCode) {
                            case 1:
                                NewSetUser(json);
                                // The bonus is stored after NewSetUser, so onSuccess sees both the
                                // updated user and the merge bonus.
                                Game.runtimeData.monsterUpgradeBonus = json.data.bonus;
                                RunAction(onSuccess);
                                break;
                        }
                    }
                );
            }
        );
    }

    /// <summary>
    /// 神化魔物
    /// </summary>
    public static void EvolveMonster(List<string> targetCardIds, Action onSuccess, string tc_user_id = "") {

        // targetCardIds is joined with commas the same way as in UpgradeMonster. The source card
        // is read from runtimeData.monsterEvolveTarget.
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"sourceCardId",  runtimeData.monsterEvolveTarget.cardId},
            {"targetCardIds", string.Join(",", targetCardIds.ToArray())},
            {"user_id",tc_user_id}
        };

        API.Request(
            "card/evolve",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<CardEvolve>(
                    request,
                    (int respondCode, CardEvolve json) => {
                        switch (respondCode) {
                            case 1:
                                // An ultimate evolve does not update the user or call onSuccess
                                // here. It opens the floor named in the reply with the reply's
                                // team in its place.
                                if (json.data.ultimateEvolve) {
                                    var ued = json.data.ultimateEvolveData;
                                    EnterSpecificFloorWithOverrideTeam(ued.team.cardIds, ued.stageId, ued.floorId);
                                } else {
                                    NewSetUser(json);
                                    RunAction(onSuccess);
                                }
                                break;
                        }
                    }
                );
            },
            API.Mode.INSTANT
        );

        // This line sits outside the response handler, so the sacrifice list is cleared whatever
        // the server answers.
        runtimeData.monsterEvolveSacrificesList.Clear();
    }

    public static void EnterSpecificFloorWithOverrideTeam(int[] cardIds, int stageId, int floorId) {
        // Zone 0, stage and floor are set with false as the second argument. The floor menu item
        // built next reads runtimeData.currentFloor, so it must come after SetCurrentFloor.
        SetCurrentZone(0, false);
        SetCurrentStage(FindStageById(stageId), false);
        SetCurrentFloor(FindFloorById(floorId), false);

        var item = (UnityEngine.Object.Instantiate(Core.globalPrefab.ScrollMenuOptionFloor) as UnityEngine.GameObject).GetComponent<ScrollMenuOptionFloor>();
        item.transform.position = UnityEngine.Vector3.zero;
        item.Init(runtimeData.currentFloor);
        item.status = ScrollMenuOptionFloor.Status.NONE;

        PresetDialog.Create.Scroll_Menu_Item(item.gameObject, Locale.t("MENU_21"), Locale.t("DIALOG_40"), () => {

            // The max-stamina check comes before the current-stamina check. With max 30 and a
            // floor costing 40, only the dialog that returns to the evolve inventory is offered.
            if (Game.runtimeData.user.maxStamina < Game.runtimeData.currentFloor.stamina) {
                PresetDialog.Create.User_Not_Enough_Max_Stamina(() => {
                    NetworkCompleted();
                    ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
                });
                return;
            }

            // With max 50, current 10 and cost 15, the player may refill. That branch unblocks the
            // view, plays the stamina cutscene and then enters, while the other choice returns to
            // the evolve inventory.
            if (Game.runtimeData.user.currentStamina < Game.runtimeData.currentFloor.stamina) {
                PresetDialog.Create.User_Not_Enough_Stamina(ViewIndex.INVENTORY_EVOLVE, () => {
                    ViewController.block = false;
                    ViewController.waiting = false;
                    CutsceneAnimationController.CreateStamina(false, () => {
                        _EnterSpecificFloorWithOverrideTeam(cardIds);
                    });
                }, () => {
                    NetworkCompleted();
                    ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
                });
                return;
            }

            _EnterSpecificFloorWithOverrideTeam(cardIds);
        }, () => {
            NetworkCompleted();
            ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
        });
    }

    private static void _EnterSpecificFloorWithOverrideTeam(int[] teamCardIds, Helper helper = null) {
        // The helper defaults to null, so the override-team entry above runs with no helper
        // selected.
        SetCurrentSelectedHelper(helper, false);
        SetOverrideTeam(teamCardIds, false);

        // gamePlayDataReady is set to false before the floor request and back to true only in its
        // success callback. GamePlayEnter is called right away without waiting for that callback.
        ViewController.SwitchView( () => {
            Game.NetworkWaiting();
            Core.gamePlayDataReady = false;
            Game.runtimeData.enterGameplayLoadingFlag = true;
            Game.EnterCurrentFloor(() => {Core.gamePlayDataReady = true;});
            Core.GamePlayEnter();   
        } );
    }

    /// <summary>
    /// 執行賣卡
    /// </summary>
    public static void SellCards(Card[] cards, Action onSuccess, string tc_user_id ="") {
        // Every element is read without a null check, unlike UpgradeMonster, so the array must
        // hold no null cards.
        List<string> targetCardIds = new List<string>();
        foreach (Card c in cards) {
            targetCardIds.Add(c.cardId.ToString());
        }

        Dictionary<string, object> param = new Dictionary<string, object>() {
            { "targetCardIds", string.Join(",", targetCardIds.ToArray()) },
            {"user_id",tc_user_id}
        };

        API.Request(
            "card/sell",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<CardSell>(
                    request,
                    (int respondCode, CardSell json) => {
                        switch (respondCode) {
                            case 1:
                                NewSetUser(json);
                                RunAction(onSuccess);
                                break;
                        }
                    }
                );
            },
            API.Mode.INSTANT
        );
    }

    /// <summary>
    /// 保存くみ合わせの順番
    /// </summary>
    public static void SaveTeams(Action onSuccess) {
        Dictionary<string, object> param = new Dictionary<string,object>();
        // Each team up to teamRoom becomes a key "team0", "team1" and so on. Empty slots are sent
        // as "0", so cards 12, empty, 7 give "12,0,7". Slot order follows the enumeration order of
        // the cards dictionary.
        for (int teamId = 0; teamId < runtimeData.user.teamRoom; teamId++) {
            List<string> cardIds = new List<string>();
            foreach (Card card in runtimeData.user.teams[teamId].cards.Values) {
                cardIds.Add((card != null ? card.cardId.ToString() : "0"));
            }
            param.Add("team" + teamId, string.Join(",", cardIds.ToArray()));
        }

        API.Request(
            "user/team/save",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<UserTeam>(
                    request,
                    (int respondCode, UserTeam json) => {
                        switch (respondCode) {
                            case 1:
                                NewSetUser(json);
                                RunAction(onSuccess);
                                break;
                        }
                    }
                );
            }
        );
    }

    public static void EnterCurrentFloor(Action onSuccess, TencentLoginData getTCData = null) {
        // 清零統計資訊
        Game.floorDataReady = false;
        restoreOnResume = false;

        Game.runtimeData.ResetGamePlayStatistics();

        // The preload list starts with the team's own monster ids. The enemy ids from the reply
        // are appended later, so both sets get unpacked.
        List<int> cardIds = new List<int>(), preloadEnemyMonsterIds = new List<int>();
        foreach (Card card in runtimeData.currentTeam.cards.Values) {
            if (card != null) {
                cardIds.Add(card.cardId);
                preloadEnemyMonsterIds.Add(card.monsterId);
            }
        }
        Dictionary<string, object> sendData = new Dictionary<string, object>(){
            {"floorId", runtimeData.currentFloor.floorId},
            {"team", runtimeData.currentTeamIndex}
        };

        // With login data present, the openId is also sent as user_id.
        if (getTCData != null) {
            sendData.Add("openid", getTCData.openId);
            sendData.Add("openKey", getTCData.openKey);
            sendData.Add("payToken", getTCData.payToken);
            sendData.Add("pf", getTCData.pf);
            sendData.Add("pfKey", getTCData.pfKey);
            sendData.Add("sessionId", getTCData.sessionId);
            sendData.Add("sessionType", getTCData.sessionType);
            sendData.Add("channelId", getTCData.channelId);
            // 騰訊的登入用的uniquekey
            sendData.Add("user_id", getTCData.openId);
        }

        // helperUid and clientHelperCard are added only if missing. The card is seven "|"-joined
        // fields in a fixed order: cardId, monsterId, exp, level, skillLevel, created, bonus.
        if (Game.runtimeData.currentSelectedHelper != null) {
            if(!sendData.ContainsKey("helperUid"))
                sendData.Add("helperUid", Game.runtimeData.currentSelectedHelper.uid);

            if (!sendData.ContainsKey("clientHelperCard")) {
                sendData.Add("clientHelperCard", 
                    Game.runtimeData.currentSelectedHelper.helperCard.cardId + "|" + 
                    Game.runtimeData.currentSelectedHelper.helperCard.monsterId + "|" + 
                    Game.runtimeData.currentSelectedHelper.helperCard.exp + "|" + 
                    Game.runtimeData.currentSelectedHelper.helperCard.level + "|" + 
                    Game.runtimeData.currentSelectedHelper.helperCard.skillLevel + "|" + 
                    Game.runtimeData.currentSelectedHelper.helperCard.created + "|" + 
                    Game.runtimeData.currentSelectedHelper.helperCard.bonus
                );
            }
        }
        // Any floor with a nonzero diamond cost forces syncBalance to "1", overwriting a value
        // already present.
        if (runtimeData.currentFloor.diamondRequire != 0) {
            if (!sendData.ContainsKey("syncBalance")) {
                sendData.Add("syncBalance", "1");
            } else {
                sendData["syncBalance"] = "1";
            }
        }
        API.Result request = API.Request(
            "floor/enter",
            sendData,
            (URLRequest request2) => {
                RespondChecker.Validate<FloorEnter>(
                    request2,
                    (int respondCode, FloorEnter json) => {
                        switch (respondCode) {
                            // Code 18 only logs. Code 20 means no entries remain, and its OK
                            // button returns to the world map.
                            case 18:
                                UnityEngine.Debug.Log("floor enter error 18 return ");
                                break;
                            case 20:
                                var d = new DialogBuilder();
                                d.SetMessage(Locale.t("LABEL_TC_126"));
                                d.AddButton(Locale.t("LABEL_OK"), () => {
                                    ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                                });
                                d.Show();
                                UnityEngine.Debug.Log("remain count already 0 ");
                                break;
                            case 1:
                                // The order matters here. The old waves are reset before the new
                                // ones are set, and GameStateManager commits the runtime level
                                // only after scripts, waves, floor hash and cleared override data
                                // are all in place.
                                runtimeData.restoreCount = 0; // 清除成功重試次數
                                runtimeData.userDiamondConsume.nextRetryCost = json.data.nextRetryCost;
                                
                                NewSetUser(json);
                                
                                RestoreGameplay.SetRandomNum();
                                ResetCurrentFloorWaves();
                                SetCurrentFloorScripts(json.data, false);
                                SetCurrentFloorWaves(json.data.waves, false);
                                SetFloorHash(json.data.floorHash, false);
                                SetGamePlayOverrideData(string.Empty, false);
                                GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
                                
                                // floorDataReady turns true only after the commit. The pending
                                // hash is cleared so a later login does not report this floor as
                                // unfinished.
                                floorDataReady = true;
                                runtimeData.lastFloorHash = string.Empty;
                                // 預先解MONSTER Bundle
                                foreach (Wave wave in json.data.waves) {
                                    foreach (Enemy enemy in wave.enemies) {
                                        preloadEnemyMonsterIds.Add(enemy.monsterId);
                                    }
                                }
                                PreUnzipMonsterBundles(preloadEnemyMonsterIds);

                                // 預先解BGM Bundle
                                var preloadBGMBundleId = new List<TOS.BgmId>();
                                preloadBGMBundleId.Add(runtimeData.currentFloor.battleMusic);
                                preloadBGMBundleId.Add(runtimeData.currentFloor.bossMusic);
                                PreUnzipBgmBundles(preloadBGMBundleId);

                                RunAction(onSuccess);
                                break;
                        }
                    }
                );
            }
        );
        // The hash of the request just issued is stored as lastFloorHash. _Connect sends it with a
        // login until a floor-enter or login success clears it.
        runtimeData.lastFloorHash = request.hash;
        Google.Analytics.Commit(); // 手動送訊息
    }

    public static void RetryCurrentFloor(Action onSuccess, Action onInsufficentDiamond, bool syncTCBlanace = false, TencentLoginData getTCData = null) {
        // When CheckUserOutOfDiamond reports the retry cost can't be paid, onInsufficentDiamond
        // runs and no request is sent.
        if (CheckUserOutOfDiamond(runtimeData.userDiamondConsume.nextRetryCost)) {
            // 首先你確定你有足夠鑽石
            RunAction(onInsufficentDiamond);
            return;
        }
        // The floorHash stored by the last successful floor enter identifies the run being
        // retried.
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"floorId",  runtimeData.currentFloor.floorId},
            {"team", runtimeData.currentTeamIndex},
            {"floorHash", runtimeData.currentFloorHash},
        };

        if (syncTCBlanace && getTCData != null) {
            param.Add("syncBalance", "1");
            param.Add("openid", getTCData.openId);
            param.Add("openKey", getTCData.openKey);
            param.Add("payToken", getTCData.payToken);
            param.Add("pf", getTCData.pf);
            param.Add("pfKey", getTCData.pfKey);
            param.Add("sessionId", getTCData.sessionId);
            param.Add("sessionType", getTCData.sessionType);
            param.Add("channelId", getTCData.channelId);
            // 騰訊的登入用的uniquekey
            param.Add("user_id", getTCData.openId);
        }


        // The helper is sent under "helper_uid", a different key from the "helperUid" used by
        // floor/enter.
        if (Game.runtimeData.currentSelectedHelper != null)
            param.Add("helper_uid", Game.runtimeData.currentSelectedHelper.uid);

        // Anti-Cheat
        var acsJson = Game.GetACSJson();
        // The ACS JSON is sent together with a checksum of the same string, so both must come from
        // this one GetACSJson call.
        param.Add("acs", acsJson);
        param.Add("acsh", Checksum.GetHash(acsJson));

        var acsData = Game.GetACSdata();
        // Dictionary.Add throws on a duplicate key, so no key from GetACSdata may match a key
        // already in param.
        foreach (var kvp in acsData) {
            param.Add(kvp.Key, kvp.Value);
        }

        API.Request(
            "floor/retry",
            param,
            (URLRequest request) => {
                RespondChecker.Validate<FloorRetry>(
                    request,
                    (int respondCode, FloorRetry json) => {
                        // Code 1 stores the next retry cost before updating the user. Code 7 is
                        // the server's insufficient-diamond answer, and any other code runs
                        // neither callback.
                        switch (respondCode) {
                            case 1:
                                runtimeData.userDiamondConsume.nextRetryCost = json.data.nextRetryCost;
                                NewSetUser(json);
                                RunAction(onSuccess);
                                break;

                            case 7:
                                RunAction(onInsufficentDiamond);
                                break;
                        }
                    }
                );
            }
        );
    }
    #endregion Common Method
}
