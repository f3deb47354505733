/*
 * Copies server responses and saved state into the shared static stores: runtimeData for the
 * signed-in player, database for static game content, and Core.Config for server-driven settings.
 * Most list setters split pipe-delimited strings and pass the fields to model constructors such as
 * Helper, Monster, Stage and Floor. SetData fills the content tables in a set order, because
 * stages link into stories and floors attach to stages. Setters that take a restore flag write
 * their input through GameStateManager only when restore is false, so replaying saved state does
 * not write it again. The file ends with purchase helpers that build the store's option list and
 * turn payment failure codes into dialogs.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using static Core;

using ICSharpCode.SharpZipLib.Zip;

using P31RestKit;

public partial class Game {

	#region Initialize Methods
	/// <summary>
	/// Maps a fixed five-slot array by position: 0 stage, 1 lucky draw, 2 daily, 3 reward, 4 custom
	/// stage message. A null slot keeps the message already held, so a partial update does not
	/// blank the others. The array needs at least five elements.
	/// </summary>
	public static void SetMessages(String[] messages) {
		Watchdog.Log("*** Game.SetMessages() ***");
		
		if (messages[0] != null) {
			runtimeData.stageMessage = messages[0];
		}

		if (messages[1] != null) {
			runtimeData.luckyDrawMessage = messages[1];
		}

		if (messages[2] != null) {
			runtimeData.dailyMessage = messages[2];
		}

		if (messages[3] != null) {
			runtimeData.rewardMessage = messages[3];
		}

		if (messages[4] != null) {
			runtimeData.stageMessageCustom = messages[4];
		}
	}

	/// <summary>
	/// Rebuilds the friend list in two passes over the same entries. The first pass fills
	/// runtimeData.user.friends and skips the player's own uid. The second pass registers every
	/// entry with SocialPlatformManager, the player's own included, using fields 0 (uid), 1 (name),
	/// 17 and 18. The icon reload runs once after both passes.
	/// </summary>
	public static void SetFriendList(String[] friends) {
		Watchdog.Log("*** Game.SetHelperList() ***");
		// The list is cleared before the null check, so a null input leaves the player with no
		// friends, not the old list.
		runtimeData.user.friends.Clear();
		if (friends == null) {
			Watchdog.LogError("Friend list is null");
			return;
		}
		foreach (String friend in friends) {
			String[] friendData = friend.Split('|');
			
			// Field 0 is the uid, and 0 is passed as the default.
			Int32 friendUid = MParser.ArrayItemParseToInt(ref friendData, 0, 0);
			if (friendUid == runtimeData.user.uid) {
				// We don't need get our self as friend!
				continue;
			}
			
			// Add it as normal friend or mission helper, only if not empty or wrong format
			var tempHelper = new Helper(friendData);
			if (tempHelper == null || tempHelper.uid == runtimeData.user.uid) {
				continue;
			}
			
			runtimeData.user.friends.Add(tempHelper);
		}
		
		// Runs as a separate pass so that name and icon data are mapped for each entry, whether or
		// not the first pass kept it.
		foreach (String friend in friends) {
			// Set user name and icon if it exists
			String[] friendData = friend.Split('|');
			
			Int32 friendUid = MParser.ArrayItemParseToInt(ref friendData, 0, 0);
			String friendName = MParser.ArrayItemParseToString(ref friendData, 1, string.Empty);
			String fbid = MParser.ArrayItemParseToString(ref friendData, 17, string.Empty);
			String iconUrl = MParser.ArrayItemParseToString(ref friendData, 18, string.Empty);

			// AddUserMapping may return null, and the name and icon are set only on a returned
			// mapping.
			var userInfo = SocialPlatformManager.GetInstance().AddUserMapping(friendUid, fbid);
			
			if(userInfo != null) {
				userInfo.name = friendName;
				userInfo.iconUrlFromServer = iconUrl;
			}
		}
		
		// Called after the loop so that profiles and icons are reloaded once for the whole list.
		SocialPlatformManager.GetInstance().UpdateIMProfilesAndReloadUserIcons(0);
	}

	/// <summary>
	/// Keeps at least one helper in runtimeData.helpers. The default helper is added when the input
	/// is null or empty, or when every entry is filtered out. For example, if the only entry
	/// carries the player's own uid, the list ends holding just the default helper.
	/// </summary>
	public static void SetHelperList(String[] helpers) {
		Watchdog.Log("*** Game.SetHelperList() ***");
		runtimeData.helpers.Clear();

		if (helpers == null || helpers.Length == 0) {
			Debug.Log("SetHelperList, no helpers found, add default helper!");
			Helper defaultHelper = Helper.GetDefaultHelper();
			runtimeData.helpers.Add(defaultHelper);
			return;
		}
		
		foreach (String helper in helpers) {
			Helper tempGetHelper = new Helper(helper.Split('|'));
			if(tempGetHelper == null || tempGetHelper.uid == runtimeData.user.uid)
			{
				Debug.Log("getHelper = null! skipped");
			} else
			{
				runtimeData.helpers.Add(new Helper(helper.Split('|')));
			}			
		}
		
		// Covers input that was not empty but whose entries were all skipped above.
		if (runtimeData.helpers.Count == 0) {
			Debug.Log("SetHelperList, still no helpers found, add default helper!");
			Helper defaultHelper = Helper.GetDefaultHelper();
			runtimeData.helpers.Add(defaultHelper);			
		}		
	}

	public static void SetServerTimeOffset(Int32 serverTime) {
		// Stores the difference between server time and local time. For example, a server time of
		// 1000 and a local stamp of 990 give an offset of 10.
		runtimeData.serverTimeOffset = serverTime - Watchdog.GetTimeStamp();
	}

	/// <summary>
	/// Merges a possibly partial response into runtimeData.userJson. Only the user, cards and items
	/// sections that are present replace the stored ones. The User model is then rebuilt from the
	/// merged JSON, so cards loaded by an earlier call survive a response that carries only user
	/// fields. Derived counters are then recomputed, and UserInfoUpdated runs last.
	/// </summary>
	public static void SetUser(GameJSON.BaseJson userInfo, Boolean restore = false) {
		Watchdog.Log("*** Game.SetUser() ***");

		// Assemble user json
		if (userInfo.user != null) {
			// Set server time
			if (userInfo.user.servertime > 0) {
				SetServerTimeOffset(userInfo.user.servertime);
			}
			
			// Overwrite only user variable
			runtimeData.userJson.user = userInfo.user;

			// Remembers the uid of the last user on this device, writing only when it has changed.
			if (PlayerPrefs.GetInt("GAME_LOCAL_USER", 0) != userInfo.user.uid) {
                PlayerPrefs.SetInt("GAME_LOCAL_USER", userInfo.user.uid);
			}



            // Works out when stamina will be full. For example, lastStaminaRecharge 1000, max 50,
            // current 47 and a span of 300 give 1000 + 3 * 300 = 1900. A full bar cancels the
            // pending reminder instead of scheduling one.
            int nextCharge = userInfo.user.lastStaminaRecharge + (userInfo.user.maxStamina - userInfo.user.currentStamina) * runtimeData.staminaRechargeSpan;
            if (userInfo.user.maxStamina - userInfo.user.currentStamina > 0)
            {
                Game.SetStaminaNotification(nextCharge);
            }
            else
            {
                Game.CancelStaminaNotification();
            }


		}
		
		// Overwrite only card variable if it is in the returned json
		if (userInfo.cards != null) {
			// A missing cards or items section leaves the previously merged section in place.
			runtimeData.userJson.cards = userInfo.cards;	
		}
		
		// Overwrite only item variable if it is in the returned json
		if (userInfo.items != null) {			
			runtimeData.userJson.items = userInfo.items;
		}
		
		Watchdog.Log("Current User Jsonn is "+runtimeData.userJson.ToString());
		
		// Convert user json to whole user data structure
		runtimeData.user = new User(runtimeData.userJson);

		// update local rtd cache, don't do this if restoring from state manager
        if (!restore && userInfo.user != null && userInfo.user.dataArray != null && userInfo.user.dataArray.newFlag != null &&
		    userInfo.user.dataArray.newFlag.serverUpdated)
        {
            // New-content flags are applied only from a live, server-updated response. When
            // restoring, the flags already held in memory are kept.
            runtimeData.user.newMissionIcon = userInfo.user.dataArray.newFlag.mission == 1;
            runtimeData.user.newRewardIcon = userInfo.user.dataArray.newFlag.reward == 1;
            runtimeData.user.newShopIcon = userInfo.user.dataArray.newFlag.shop == 1;
        }

		// The value 1 means claimed, and any other value means not claimed.
		if (userInfo.user != null && userInfo.user.dataArray != null && userInfo.user.dataArray.reward != null) {
			runtimeData.user.firstRewardClaimed = userInfo.user.dataArray.reward.firstRewardClaimed == 1;
		}
		
		if (userInfo.user != null) {
			SetDailyUpdateTimer(userInfo.user.dailyUpdateExpire);
		}
		
		// Only live responses are written. Restored data came from this same entry, so writing it
		// again is skipped.
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_JSON", JsonFx.Json.JsonWriter.Serialize(runtimeData.userJson));
			GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
		}

		#region Generate monster to be shown on material bar
		// Recounts from scratch on every call, so stale counts do not build up.
		runtimeData.materialMonstersCount.Clear();
		
		//Get All material monster data
		List<int> materialMonsterRarities = new List<int> { 20, 21, 22, 24, 32, 36, 37, 41, 42, 43 };
		
		// Counts spare cards per monsterId among cards whose seriesId is in the list above. Cards
		// that are in use or bookmarked are left out. For example, three free cards of monster 5
		// give materialMonstersCount[5] = 3.
		foreach (var monster in runtimeData.user.inventory.cards.Values) {
			if(materialMonsterRarities.Contains(monster.seriesId)) {
				if (monster.inUse || monster.bookmark) {
					continue;	
				}

				if (runtimeData.materialMonstersCount.ContainsKey(monster.monsterId)) {
					runtimeData.materialMonstersCount[monster.monsterId]++;
				} else {
					runtimeData.materialMonstersCount.Add(monster.monsterId, 1);		
				}				
			}
		}
		#endregion
		
		// Store Max Level
		if (userInfo.user != null) {
			// The level and coin values from this response are stored as maxLevel and maxCoin.
			runtimeData.maxLevel = userInfo.user.level;
			runtimeData.maxCoin = userInfo.user.coin;
		}
		
		// Store AppearedMonsterCount
		if (userInfo.user != null && userInfo.user.appearedMonsterIds != null) {
			runtimeData.appearedMonsterCount = userInfo.user.appearedMonsterIds.Length;
		}

		UserInfoUpdated();
	}

	/// <summary>
	/// Stops any running daily timer before creating a new one, so only one timer can set
	/// DailyUpdateAvailable. The expiry value is multiplied by 1000 before it is passed to
	/// Timer.Create.
	/// </summary>
	public static void SetDailyUpdateTimer(Int32 dailyUpdateExpire) {
		if (runtimeData.dailyUpdateTimer != null) {
			runtimeData.dailyUpdateTimer.Stop();
		}
		
		runtimeData.dailyUpdateTimer = Timer.Create(dailyUpdateExpire * 1000f, delegate() {
			DailyUpdateAvailable = true;
		}, true);
		
		runtimeData.dailyUpdateTimer.Run(false);
	}

	public static void SetUserFriendRequest(String[] friendRequests) {
		Watchdog.Log("*** Game.SetUserFriendRequest() ***");
		// Clears the list first, so a null input leaves no pending requests.
		runtimeData.user.friendRequests.Clear();
		if (friendRequests == null) {
			Watchdog.LogError("Friend Request list is null");
			return;
		}
		foreach (String friend in friendRequests) {
			var helper = new Helper(friend.Split('|'));
			if (helper != null) {
				runtimeData.user.friendRequests.Add(helper);
			}			
		}

		UserInfoUpdated();
	}

	public static void SetUserFriends(String[] friends) {
		Watchdog.Log("*** Game.SetUserFriends() ***");
		// Unlike SetFriendList, this keeps every entry, the player's own uid included, and does
		// not touch the social mappings.
		runtimeData.user.friends.Clear();
		foreach (String friend in friends) {
			runtimeData.user.friends.Add(new Helper(friend.Split('|')));
		}

		UserInfoUpdated();
	}

	/// <summary>
	/// Applies server configuration to Core.Config, then persists it at the API commit level.
	/// Settings that are empty or missing in the config leave the current Core.Config values
	/// unchanged. The flags derived from showX fields and the disable values are always
	/// overwritten.
	/// </summary>
	public static void SetConfig(GameJSON.Config config, bool restore = false) {
		Watchdog.Log("*** Game.SetConfig() ***");
		
		if (!restore) {
			GameStateManager.Write("API_CONFIG_JSON", JsonFx.Json.JsonWriter.Serialize(config));	
		}
		
		// Stops loading outright, because the code below reads many config fields.
		if (config == null) {
			throw new System.Exception("*** Could not load config from server, please ensure the config file is not corrupted or miscofigured ***");
		}
		
		// Patch Server Address
		if (!string.IsNullOrEmpty(config.patch_url_android)) {
			Core.Config.Patch_Server_URL = config.patch_url_android;
		}

		// Flag for logout and purchase button disable
		if (string.IsNullOrEmpty(config.logoutBtnDisableVersion)) {
			if (!string.IsNullOrEmpty(config.logoutBtnVersion)) {
				config.logoutBtnDisableVersion = config.logoutBtnVersion;
			} else {
				config.logoutBtnDisableVersion = Core.Config.VERSION.ToString();
			}			
		}

		if(string.IsNullOrEmpty(config.purchaseBtnDisableVersion)) {
			if(!string.IsNullOrEmpty(config.purchaseBtnVersion)) {
				config.purchaseBtnDisableVersion = config.purchaseBtnVersion;
			} else {
				config.purchaseBtnDisableVersion = Core.Config.VERSION.ToString();
			}
		}

		// Enable the following social network
		Core.Config.enableFacebookConnect = (config.showFacebook == 1);
		Core.Config.enableTwitterConnect = (config.showTwitter == 1);
		Core.Config.enableWeiboConnect = (config.showWeibo == 1);
		Core.Config.enableEmailConnect = (config.showEmail == 1);
		Core.Config.enableFeedPublishing = (config.showFeedPublish == 1);

		// Google Analytics Code
		if(!string.IsNullOrEmpty(config.analytics_id)) {
			Core.Config.GA_trackingCode = config.analytics_id;
		}

		// Set Helpdesk Url
		if (!string.IsNullOrEmpty(config.support_url)) {
			if (config.support_url.StartsWith("http://") || config.support_url.StartsWith("mailto:")) {
				Core.Config.helpdeskUrl = config.support_url;
			} else {
				Core.Config.helpdeskMail = config.support_url;
			}
		}

		// Set Website Url
		if (!string.IsNullOrEmpty(config.website_url)) {
			Core.Config.websiteUrl = config.website_url;
		}

		// Set Community Url
		if (!string.IsNullOrEmpty(config.community_url)) {
			Core.Config.communityUrl = config.community_url;
		}

		// Set Heartbeat Url
		if (!string.IsNullOrEmpty(config.heartbeatUrl)) {
			Core.Config.heartbeatUrl = config.heartbeatUrl;
		}

		if (!string.IsNullOrEmpty(config.weChatServerUrl))
		{
			Core.Config.weChatServerUrl = config.weChatServerUrl;
		}
		if (!string.IsNullOrEmpty(config.qqServerUrl))
		{
			Core.Config.qqServerUrl = config.qqServerUrl;
		}

		if (!string.IsNullOrEmpty(config.qqServerUrl))
		{
			Core.Config.qqServerUrl = config.qqServerUrl;
		}

		if (!string.IsNullOrEmpty(config.heartbeatWXUrl)) {
			Core.Config.heartbeatWXUrl = config.heartbeatWXUrl;
		}	

		if (!string.IsNullOrEmpty(config.heartbeatQQUrl)) {
			Core.Config.heartbeatQQUrl = config.heartbeatQQUrl;
		}	

		// Disable logout button
		Core.Config.disableLogoutButton = (config.logoutBtnDisable == 1);

		// Disable purchase button
		Core.Config.disablePurchaseButton = (config.purchaseBtnDisable == 1);

		// Disable Logout Button Version
		Core.Config.disableLogoutButtonVersion = config.logoutBtnDisableVersion;

		// Disable Purchase Button Version
		Core.Config.disablePurchaseButtonVersion = config.purchaseBtnDisableVersion;

		// Change heartbeat interval
		Core.Config.heartBeatInterval = config.heartBeatInterval;

		// Flag whether payments run in test mode
		Core.Config.isTestingPayment = (config.isTestingPayment == 1);
		
		// Runs after the QQ and WeChat server URLs are assigned above, so the switch uses the URLs
		// from this config and not older ones.
		if(Game.runtimeData.registrationType == "qq")
		{
			Watchdog.Log("api will change to "+Core.Config.qqServerUrl);
			Game.ChangeConnectServer(Core.Config.qqServerUrl);
		}
		else if(Game.runtimeData.registrationType == "wechat")
		{
			Watchdog.Log("api will change to "+Core.Config.weChatServerUrl);
			Game.ChangeConnectServer(Core.Config.weChatServerUrl);
		}

		// Get DFP publisher id for android
		String currentDFPPublisherId = string.Empty;
		
		// Threshold = screen height - (screen height * (9/16 aspect ratio)) >= 50dp * 75% (why 75%?? because it does not represent the actual area but the rect)
		float aspectRatio = ((float)Screen.height/(float)Screen.width);
		// DPI / 160 is integer division, so 320 dpi gives 2 * 50 = 100 and 240 dpi gives 1 * 50 =
		// 50.
		int dpThreshold = (Native.SystemInformation.DPI / 160) * 50;
		// The left side is height * (1 - height / width). On a 1080-high, 1920-wide screen that is
		// 1080 - 607.5 = 472.5, which is checked against 75% of the dp threshold. The high id is
		// chosen only when this test passes and the id is present. Otherwise the low id is used,
		// then dfp_id.
		if ((Screen.height - (Screen.height * aspectRatio)) >= (dpThreshold * 0.75) && //is tablet
			!string.IsNullOrEmpty(config.dfp_android_high)) {
			currentDFPPublisherId = config.dfp_android_high;
		} else if (!string.IsNullOrEmpty(config.dfp_android_low)) {
			currentDFPPublisherId = config.dfp_android_low;
		} else if (!string.IsNullOrEmpty(config.dfp_id)) {
			currentDFPPublisherId = config.dfp_id;
		}

		// Set DFP Publisher Id so that it can be passed to bellow classes
		if (currentDFPPublisherId != string.Empty) {
			// AdMob_PublisherId is in iOS but it is also used for android (which used to load main control ad banners)
			Core.Config.AdMob_PublisherId = currentDFPPublisherId;
		}

		Watchdog.LogError("Current config path is "+Core.Config.API_Base_URL.ToString());
		
		// API-level commit, run after all Core.Config changes are in place.
		GameStateManager.Commit(GameStateManager.CommitLevel.API);
	}

	/// <summary>
	/// Reloads all static game content from the login payload. Pending notifications are cleared
	/// and committed first. The tables are then filled in order: stories before stages, because
	/// zone 8 stages attach to stories; stages before floors, because floors attach to stages.
	/// Messages are stored last, then the API commit runs. Local notifications are re-enabled only
	/// when the player's setting is on.
	/// </summary>
	public static void SetData(GameJSON.Login.Data data, Boolean restore = false) {
		Watchdog.Log("*** Game.SetData() ***");
				
		if (!restore) {
			GameStateManager.Write("API_DATA_JSON", JsonFx.Json.JsonWriter.Serialize(data));
		}

		// Reschedule notification
		NotificationCenter.GetInstance().UnscheduleAllNotification();
		NotificationCenter.GetInstance().Commit();
		runtimeData.notificationOffset = data.notificationOffset;

		SetGeneralNotifications(data.notifications);
		SetLimitations(data.limitations);
		SetNormalSkillsData(data.normalSkills);
		SetMonstersData(data.monsters);
		SetTeamSkillData(data.teamSkills);
		SetStoriesData(data.storyList);
		SetStagesData(data.stageList);
		SetFloorsData(data.floorList);
		SetStageBonusData(data.stageBonus);
        SetCheatingBlacklist(data.asci);

		// Store all messages
		SetMessages(new String[5] { data.stageMessage, data.luckyDrawMessage, data.dailyMessage, data.rewardMessage, data.stageMessageCustom });
		
		GameStateManager.Commit(GameStateManager.CommitLevel.API);

		if (Game.Config.notificationOn) {
			Game.LocalNotificationOn();
		}
	}
	
	/// <summary>
	/// Each server entry is scheduled as an InstantBattle notification at its own timestamp. A null
	/// array schedules nothing.
	/// </summary>
	public static void SetGeneralNotifications(GameJSON.Notification[] notifications) {
		Watchdog.Log("*** Game.SetGeneralNotifications(GameJSON.Notification[]) ***");
		if (notifications == null) {
			return;
		}

		foreach (var entry in notifications) {
			String local_message = entry.message.ToString();
			
			DateTime local_timestamp = Common.getDateTime(entry.timestamp);

            NotificationCenter.GetInstance().ScheduleNotification(local_message, local_timestamp, NotificationCenter.Type.InstantBattle);
		}
	}

    /// <summary>
    /// Cancels any pending FullStamina notification first, so there is at most one full-stamina
    /// reminder at a time.
    /// </summary>
    public static void SetStaminaNotification(int timestamp)
    {
        CancelStaminaNotification();

        String message = Locale.t("NOTI_3");

        DateTime date = Common.getDateTime(timestamp);

        NotificationCenter.GetInstance().ScheduleNotification(message, date, NotificationCenter.Type.FullStamina);
    }

    public static void CancelStaminaNotification()
    {
        Watchdog.Log("*** Game.CancelStaminaNotification() ***");

        NotificationCenter.GetInstance().UnscheduleNotificationsWithType(NotificationCenter.Type.FullStamina);
    }
    
    public static void SetCheatingBlacklist(string[] blacklist)
    {
        Watchdog.Log("*** Game.SetCheatingBlacklist(string[]) ***");

        // A null list keeps the previous blacklist. A non-null list is copied into a new List.
        if(blacklist != null)
        {
            runtimeData.cheatingBlackList = new List<string>(blacklist);
        }
    }

    public static void SetLimitations(GameJSON.Login.Data.Limitations limitations) {
        Watchdog.Log("*** Game.SetLimitations(GameJSON.Login.Data.Limitations) ***");
        
        // A null limitations object leaves all four caps unchanged.
        if (limitations != null) {
            Core.Config.MAX_USER_LEVEL = limitations.level;
            Core.Config.MAX_FRIEND_CAPACITY = limitations.friendSlots;
            Core.Config.MAX_INVENTORY_CAPACITY = limitations.inventoryCapacity;
            Core.Config.MAX_CARD_BONUS = limitations.cardBonus;
        }
    }

    /// <summary>
    /// Returns before clearing when the input is null, so the existing table survives. Otherwise
    /// the table is rebuilt, keyed by field 0 of each entry. Int32.Parse throws on a key that is
    /// not numeric.
    /// </summary>
    public static void SetNormalSkillsData(String[] skills = null) {
		Watchdog.Log("*** Game.SetNormalSkillsData(string[]) ***");
		
		if (skills == null) {
			return;
		}
		
		database.normalSkills.Clear();
		foreach (String skill in skills) {
			String[] skillInfo = skill.Split('|');
			
			database.normalSkills.Add(Int32.Parse(skillInfo[0]), new NormalSkill(skillInfo));
		}
	}
	
	public static void SetCombineNormalSkillsData(String[] skills = null) {
	}
	
	/// <summary>
	/// Same pattern as the skill table: null keeps the current monsters, and any other input
	/// replaces them, keyed by field 0.
	/// </summary>
	public static void SetMonstersData(String[] monsters = null) {
		Watchdog.Log("*** Game.SetMonstersData(string[])  ***");
		
        if (monsters == null) {
            return;
        }
        
		database.monsters.Clear();
		foreach (String monster in monsters) {
			String[] monsterInfo = monster.Split('|');
			
			database.monsters.Add(Int32.Parse(monsterInfo[0]), new Monster(monsterInfo));
		}


	}

	/// <summary>
	/// Null keeps the existing team skills. Any other input rebuilds the table, keyed by field 0.
	/// </summary>
	public static void SetTeamSkillData(String[] skills) {
		Watchdog.Log("*** Game.SetTeamSkillData(string[]) ***");
		
        if (skills == null) {
            return;
        }

		database.teamSkills.Clear();
		foreach (String skill in skills) {
			String[] skillInfo = skill.Split('|');
			
			database.teamSkills.Add(Int32.Parse(skillInfo[0]), new TeamSkill(skillInfo));
		}
	}

	/// <summary>
	/// Clears every zone's stage map and the global stage table before the null check, so a null
	/// list leaves no stages at all. Each entry uses field 0 as the stage id, field 3 as the zone
	/// index and field 11 as the story id. The same Stage object is shared between database.stages
	/// and its zone. SetStoriesData must run first for the story links.
	/// </summary>
	public static void SetStagesData(String[] stages) {
		Watchdog.Log("*** Game.SetStagesData() ***");

		// Drops pending InstantBattle notifications.
		NotificationCenter.GetInstance().UnscheduleNotificationsWithType(NotificationCenter.Type.InstantBattle);
		
		for (Int32 i = 0; i < database.zones.Count; i++) {
			database.zones[i].stages.Clear();
		}
		database.stages.Clear();

        if (stages == null) {
            Watchdog.LogError("Stage list empty");
            return;
        }

		foreach (String stage in stages) {
			String[] stageData = stage.Split('|');
			
			database.stages.Add(Int32.Parse(stageData[0]), new Stage(stageData));
			// Field 3 is used directly as an index into database.zones, so it must be a valid zone
			// index.
			database.zones[Int32.Parse(stageData[3])].stages.Add(Int32.Parse(stageData[0]), database.stages[Int32.Parse(stageData[0])]);

            //if normail zone is 8(normal), reset the up-link (storyId)
            if (Int32.Parse(stageData[3]) == 8)
            {
                // Links a zone 8 stage into its story only when the story id is set (not "0" or
                // empty), stories are loaded, and the link is not already there. The last check
                // stops a duplicate-key Add on reload.
                if (stageData[11] != "0" && stageData[11] != string.Empty && database.stories.Count != 0
                   && !database.stories[Int32.Parse(stageData[11])].stages.ContainsKey(Int32.Parse(stageData[0])))
                {
                    database.stories[Int32.Parse(stageData[11])].stages.Add(Int32.Parse(stageData[0]), database.stages[Int32.Parse(stageData[0])]);
                }
            }
		}

		// Find link of Stage <-> Seal
		SetSealStageID();
	}

	/// <summary>
	/// Clears every zone's story map and the global table before the null check. Each story is then
	/// keyed by field 0 and also filed under zone 8, whatever its content.
	/// </summary>
	public static void SetStoriesData(String[] stories) {
		Watchdog.Log("*** Game.SetStoriesData() ***");
		
		for (Int32 i = 0; i < database.zones.Count; i++) {
			database.zones[i].stories.Clear();
		}
		database.stories.Clear();
		
        if (stories == null) {
            Watchdog.LogError("Story list empty");
            return;
        }
        
		foreach (String story in stories) {
			String[] storyData = story.Split('|');
			
			database.stories.Add(Int32.Parse(storyData[0]), new Story(storyData));
            database.zones[8].stories.Add(Int32.Parse(storyData[0]), database.stories[Int32.Parse(storyData[0])]);
		}
	}

	/// <summary>
	/// Each entry uses field 0 as the floor id, field 1 as the owning stage id and field 2 as the
	/// key under that stage. For example, "40|7|3" stores floor 40 globally, removes key 40 from
	/// stage 7, then adds it as key 3 unless key 3 is taken. Floors whose stage is not loaded are
	/// kept only in database.floors.
	/// </summary>
	public static void SetFloorsData(String[] floors) {
		Watchdog.Log("*** Game.SetFloorsData() ***");
		database.floors.Clear();
		
        if (floors == null) {
            Watchdog.LogError("Floor list empty");
            return;
        }
        
		foreach (String floor in floors) {
			String[] floorData = floor.Split('|');
			
			database.floors.Add(Int32.Parse(floorData[0]), new Floor(floorData));
			
			// Fail safe mode if stage
			//  does not contain the floor
			if (database.stages.ContainsKey(Int32.Parse(floorData[1]))) {
				database.stages[Int32.Parse(floorData[1])].floors.Remove(Int32.Parse(floorData[0]));
				
				if (!database.stages[Int32.Parse(floorData[1])].floors.ContainsKey(Int32.Parse(floorData[2]))) {
					database.stages[Int32.Parse(floorData[1])].floors.Add(Int32.Parse(floorData[2]), database.floors[Int32.Parse(floorData[0])]);
				}
			}
		}
	}

	/// <summary>
    /// Game already read the stage details from disk. Thus 
    /// Need to call this after Game.SetStagesData()
    /// </summary>
    /// <param name="stageBonus">Stage bonus.</param>
	public static void SetStageBonusData(GameJSON.StageBonus stageBonus) {
		// Stored as given, including null.
		runtimeData.stageBonus = stageBonus;
		
	}

    public static void SetLuckyBonusData(GameJSON.BonusData luckyDrawBonus)
    {
        // A null payload keeps the previously built bonus.
        if (luckyDrawBonus != null)
        {
            runtimeData.luckyDrawBonus = new Game.Bonus(luckyDrawBonus);
        }
    }

    /// <summary>
    /// Sets the diamond store bonus data.
    /// </summary>
    /// <param name="diamondStoreBonus">Diamond store bonus.</param>
    public static void SetDiamondStoreBonusData(GameJSON.BonusData diamondStoreBonus)
    {
        // A null payload keeps the current store bonus. Otherwise it is rebuilt as a Game.Bonus.
        if (diamondStoreBonus != null)
        {
            runtimeData.diamondStoreBonus = new Game.Bonus(diamondStoreBonus);
        }
    }

	public static void SetMonsterUpgradeTarget(Card target){
		runtimeData.monsterUpgradeTarget = target;
	}

	public static void SetMonsterUpgradeChildren(Card[] childrens){
		runtimeData.monsterUpgradeChildrens = childrens;
	}

	public static void ResetMonsterUpgradeChildren(){
		// Resets to five empty slots, not null, so code that reads by slot still finds an array.
		SetMonsterUpgradeChildren(new Card[5]);
	}
	
	public static void SetMonsterEvolveTarget(Card target){
		runtimeData.monsterEvolveTarget = target;
	}

	/// <summary>
	/// Clears the evolve target held in runtimeData.
	/// </summary>
	public static void ResetMonsterEvolveTarget(){
		runtimeData.monsterEvolveTarget = null;
	}
	
	public static void SetStar() {
		//Saving is skipped, if bookmarks content did not changed
		Game.Config.isMyFavChanged = true;
		PlayerPrefs.SetString("USER_BOOKMARK", string.Join(",", runtimeData.userBookmarkCards.ToArray().Select(cardId => cardId.ToString()).ToArray()));
	}
	
	/// <summary>
	/// Merges the bookmarks stored on the device with the server's list through Union, which drops
	/// duplicates. For example, local "3,5" and server [5,9] are saved as "3,5,9". The in-memory
	/// list is then set to null.
	/// </summary>
	public static void SetStar(int[] bookmarks) {
		Watchdog.Log("Restoring user bookmarks from server");
		String[] userBookmark = new String[]{};
		String[] serverBookmark = new String[]{};
		userBookmark = PlayerPrefs.GetString("USER_BOOKMARK", string.Empty).Split(',');
		if (bookmarks != null) {
			// Merge both array to prevent data loss
			serverBookmark = bookmarks.Select(cardId => cardId.ToString()).ToArray();
		}
		PlayerPrefs.SetString("USER_BOOKMARK", string.Join(",", userBookmark.Union(serverBookmark).Select(cardId => cardId.ToString()).ToArray()));
		runtimeData.userBookmarkCards = null;
	}
	
	public static void SetViewed(){
		// Saves viewed card ids as a comma-separated string, in the same format as the bookmarks.
		PlayerPrefs.SetString("USER_VIEWED_CARD", string.Join(",", runtimeData.viewedCardId.ToArray().Select(cardId => cardId.ToString()).ToArray()));
	}
	
	/// <summary>
	/// Persists the completed stage ids unless restoring, replaces the list in runtimeData, and
	/// reports achievements for specific stage ids. Each listed id triggers its achievement on
	/// every call.
	/// </summary>
	public static void SetCompletedStage(Int32[] ids, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetCompletedStage() ***");
		}
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_COMPLETED_STAGES", GameStateManager.IntArrayToString(ids));
		}

		runtimeData.completedStageIds = ids.ToList();

		foreach (int id in ids) {
			if (id == 1) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.TUTORIAL_COMPLETE);
			}
			if (id == 8) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_1);
			}
			if (id == 14) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_2);
			}
			if (id == 20) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_3);
			}
			if (id == 26) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_4);
			}
			if (id == 32) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_5);
			}
			if (id == 92) {
				GameCenter.GameCenter_SetAchievement(GameCenter.Achievement.SEAL_PHASE_6);
			}
		}
	}
	
	/// <summary>
	/// Persists the ids unless restoring, then replaces the completed floor list with a copy of the
	/// array.
	/// </summary>
	public static void SetCompletedFloor(Int32[] ids, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetCompletedFloor() ***");
		}
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_COMPLETED_FLOORS", GameStateManager.IntArrayToString(ids));
		}

		runtimeData.completedFloorIds = ids.ToList();
	}

	/// <summary>
	/// Persists the ids unless restoring, then replaces the played floor list.
	/// </summary>
	public static void SetPlayedFloor(Int32[] ids, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetPlayedFloor() ***");
		}
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_PLAYED_FLOORS", GameStateManager.IntArrayToString(ids));
		}
		
		runtimeData.playedFloorIds = ids.ToList();	
	}
	

	/// <summary>
	/// Persists the ids unless restoring, then replaces the locked floor list.
	/// </summary>
	public static void SetLockedFloor(Int32[] ids, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetLockedFloor() ***");
		}
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_LOCKED_FLOORS", GameStateManager.IntArrayToString(ids));
		}
		
		runtimeData.lockedFloorIds = ids.ToList();
	}
	

	/// <summary>
	/// Persists the ids unless restoring, then replaces the collected monster list.
	/// </summary>
	public static void SetCollectedMonster(Int32[] ids, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetCollectedMonster() ***");
		}
		
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_COLLECTED_MONSTER_IDS", GameStateManager.IntArrayToString(ids));
		}

		runtimeData.collectedMonsterIds = ids.ToList();
	}
	
	/// <summary>
	/// Persists the ids unless restoring, then replaces the appeared monster list.
	/// </summary>
	public static void SetAppearedMonster(Int32[] ids, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetAppearedMonster() ***");
		}
		if (!restore) {
			GameStateManager.Write("RUNTIME_USER_APPEARED_MONSTER_IDS", GameStateManager.IntArrayToString(ids));
		}
		
		runtimeData.appearedMonsterIds = ids.ToList();
	}
	
	/// <summary>
	/// Flattens the five team strings into one id list. The strings are joined with commas, split
	/// again, and "0" slots are skipped. For example, "1,0,3" and "4" give [1, 3, 4]. An id used in
	/// several teams appears once per use.
	/// </summary>
	public static void SetTeamCardIds(GameJSON.User user) {
		runtimeData.teamCardIds.Clear();
		
		String[] teamArrays = new String[] {
			user.team0Array, user.team1Array, user.team2Array, user.team3Array, user.team4Array 
		};
		
		String[] cardIds = String.Join(",", teamArrays).Split(',');
		foreach (String id in cardIds) {
			if (id != "0") {
				runtimeData.teamCardIds.Add(int.Parse(id)); 
			}
		}
	}
	
	/// <summary>
	/// The zone id is used as an index into database.zones, and the id is persisted unless
	/// restoring.
	/// </summary>
	public static void SetCurrentZone(Int32 zoneId, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetCurrentZone(" + zoneId + ") ***");
		}
		if (!restore) {
			GameStateManager.Write("RUNTIME_DATA_CURRENT_ZONE", zoneId.ToString());
		}

		runtimeData.currentZone = database.zones[zoneId];
	}

	public static void SetCurrentStory(Int32 storyId, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetCurrentStory(" + storyId + ") ***");
		}
		
		if (!restore) {
			GameStateManager.Write("RUNTIME_DATA_CURRENT_STORY", storyId.ToString());
		}
		
		// Story id 0 means no current story and sets null. Any other id must exist in
		// database.stories.
		if (storyId == 0) {
			runtimeData.currentStory = null;
		} else {
			runtimeData.currentStory = database.stories[storyId];
		}
	}

	public static void SetCurrentStage(Stage stage, Boolean restore = false) {
		if (_printWatchdog) {
			Watchdog.Log("*** Game.SetCurrentStage(" + stage.stageId + ") ***");
		}
		// Only the stage id is persisted, not the Stage object.
		if (!restore) {
			GameStateManager.Write("RUNTIME_DATA_CURRENT_STAGE", stage.stageId.ToString());
		}

		runtimeData.currentStage = stage;
	}

	public static string LoadTextFromFile(string filename)
	{
		// Loads a text asset from the TutorialJson resources folder. The asset must exist, because
		// its text is read without a check.
		TextAsset file = Resources.Load("TutorialJson/" + filename) as TextAsset;
		
		return file.text;
	}

	/// <summary>
	/// Turns a payment response code into a failure dialog. Grouped codes share a dialog, and codes
	/// not listed fall through to the generic failure. Every branch passes onFail on, either to the
	/// preset dialog or through ViewController.SwitchView after OK is pressed.
	/// </summary>
	private static void _PurchaseFail(System.Action onFail, int respondCode) {
		Debug.Log("_PurchaseFail with respond code = "+ respondCode);
		DialogBuilder dialog = null;

		switch (respondCode) {
		case 14:	// Bad Receipt
			PresetDialog.Create.Payment_Failed_Receipt_Invalid(onFail);
			break;
		case 15:
			PresetDialog.Create.Payment_Failed_Receipt_Validation_Pending(onFail);
			break;
		case 1001:
		case 1003:
		case 2002:
		case 2003:
			PresetDialog.Create.Payment_Failed(onFail);
			break;
		case 1004:
		case 1005:
		case 2000:
		case 2001:
			dialog = new DialogBuilder();
			dialog.SetMessage(Locale.t("LABEL_TC_40"));
			dialog.AddButton(Locale.t("LABEL_OK"), delegate(){ViewController.SwitchView(onFail);});
			dialog.Show(false);
			break;
		case 1000:
		case 1002:
		case 2004:
			dialog = new DialogBuilder();
			dialog.SetMessage(Locale.t("LABEL_143"));
			// Starts a new Tencent login for the player's QQ or WeChat login type before switching
			// view. Other login types only switch view.
			dialog.AddButton(Locale.t("LABEL_OK"), delegate(){
				if(runtimeData.userJson.user.loginType == "qq") { // qq
					TencentManager.GetInstance().TC_Login(TencentManager.TC_LoginType.QQ, TencentManager.STATE_PURCHASE);
				} else if(runtimeData.userJson.user.loginType == "wechat") { //wechat
					TencentManager.GetInstance().TC_Login(TencentManager.TC_LoginType.WeChat, TencentManager.STATE_PURCHASE);
				}
				ViewController.SwitchView(onFail);
			});
			dialog.Show(false);
			break;
		case -2:
		default:
			PresetDialog.Create.Payment_Failed(onFail);
			break;
		}
	}	

	/// <summary>
	/// Builds the store's option map keyed by productIdentifier, then adds a placeholder entry. The
	/// map replaces runtimeData.purchaseOptions as a whole. The NetworkWaiting and NetworkCompleted
	/// calls wrap the build, and onSuccess runs after it.
	/// </summary>
	private static void _BuildPurchaseOptions(GameJSON.DiamondPurshaceOptions json, System.Action onSuccess, System.Action onFailed) {
		NetworkWaiting();

		var temList = new Dictionary<string, PurchaseOption>();

		if(runtimeData.purchaseOptions != null) {
			//just in case I missed some clear()
			runtimeData.purchaseOptions.Clear();
		}
		// For each option package in packages
		foreach (var option in json.data.diamonds) {
			// Dictionary.Add throws on a repeated productIdentifier.
			temList.Add(option.productIdentifier, new PurchaseOption(option));	// Append a new purchase option to current collection
		
			Watchdog.Log("Current diamond list: amount of diamond is " + option.diamonds);
		}

		// Only used for QQ to add one fake option to make others one row lay into grid
		GameJSON.PurchaseOption fake = new GameJSON.PurchaseOption();
		fake.title = Locale.t("LABEL_TC_58");
		// The placeholder carries -1 diamonds and a localized title, which marks it apart from
		// real packages.
		fake.diamonds = -1;
		
		Watchdog.Log ("InApppurchase_Tencent::BuildPurchaseOption Start!!!");
		temList.Add ("Tencent_Others", new PurchaseOption(fake));
		
		runtimeData.purchaseOptions = temList;
		NetworkCompleted(null);

		RunAction(onSuccess);
	}
	
	/// <summary>
	/// Builds a string of the form pf-appId*1*openId*level*channelId*1*0. For example, pf "a",
	/// appId "b", openId "c", level 12 and channel 3 give "a-b*1*c*12*3*1*0".
	/// </summary>
	private string createPurchaseCustomString(TencentLoginData loginData){
		string customData = string.Empty;
		string appId = TencentManager.TC_GetAppID ();
		// 1 = web source
		string paymentSourceId = "1";
		// 1 = tencent
		string paymentTypeId = "1";
		customData = loginData.pf + "-" + appId + "*" + paymentTypeId + "*" + loginData.openId + "*" + runtimeData.user.level.ToString() + "*"+ loginData.channelId.ToString()+ "*"+ paymentSourceId + "*0";
		
		return customData;
	}

	#endregion
}
