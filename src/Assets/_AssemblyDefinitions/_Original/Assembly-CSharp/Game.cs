/*
 * Static members of the partial Game class that link the game to social logins, Tencent ranking
 * and sharing, login-calendar rewards, server notices and reward sorting. Connect picks a provider
 * by LoginType, and each provider's SDK callbacks end in SocialAuthSuccess or SocialAuthFailed,
 * which call the delegates stored on the shared Game instance. Server calls go through
 * API.Request, and the calls checked by RespondChecker.Validate treat response code 1 as success
 * and send other codes down a fallback path. The login calendar runs in two steps:
 * GetSevenDayReward fetches and stores the raw response, and SetSevenDaysRewardMessage later
 * parses it, shows the dialog and reschedules alarms. Share dialogs pass state through
 * TencentManager's static callbacks and its blockButton flag.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;

using Prime31;
using System.Linq;

using IndexSkillDatabase = System.Collections.Generic.IDictionary<int, int>;
using CardCustomInfo = System.Collections.Generic.IDictionary<string, string>;

using IntArray = System.Collections.Generic.List<int>;


// ------------------Tencent Relative------------------

public partial class Game
{
    /// <summary>
    /// Fetches the ranking list into the RankingManager singleton. The login token and id are sent
    /// only when getLoginData is non-null, and both callbacks are optional. Code 1 copies the send
    /// balance and maximum and rebuilds the list from recordList. Any other code clears the list by
    /// passing null and posts the failure notification, so listeners learn of either outcome.
    /// </summary>
    public static void TencentGetRankingList(
        TencentLoginData getLoginData,
        System.Action onSuccess,
        System.Action onFail)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (getLoginData != null)
        {
            param.Add("user_token", getLoginData.openKey);
            param.Add("user_id", getLoginData.openId);
        }

        RankingManager manager = RankingManager.GetInstance();

        API.Request("rankingtc_list", param, (request) =>
        {
            RespondChecker.Validate<GameJSON.TencentRankingListData>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case 1:

                        manager.sendBalance = json.data.sendBalance;
                        manager.sendMaximum = json.data.sendMaximum;
                        manager.UpdateRankingListByStrings(json.data.recordList);
                        OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_RankingList_Updated);

                        if (onSuccess != null)
                            onSuccess();
                        break;

                    default:

                        manager.UpdateRankingListByStrings(null);
                        OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.TOS_RankingList_UpdateFailed);

                        if (onFail != null)
                            onFail();
                        break;
                }
            });

        }, API.Mode.SLIENT);
    }

    /// <summary>
    /// Asks the server to send stamina from playerUid to targetUid. Besides both ids and the
    /// optional login token, the request carries the unique key, device id, system summary, session
    /// and lower-case platform name. Reading the outcome and calling onSuccess or onFail is left
    /// entirely to RankingManager.ReceiveSendStaminaToPlayerRespond.
    /// </summary>
    public static void TencentSendStaminaToPlayerWithUID(
        TencentLoginData getLoginData,
        int playerUid,
        int targetUid,
        System.Action onSuccess,
        System.Action onFail
        )
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        param.Add("uid", playerUid.ToString());
        param.Add("toUid", targetUid.ToString());

        if (getLoginData != null)
        {
            param.Add("user_token", getLoginData.openKey);
            param.Add("user_id", getLoginData.openId);
        }

        if (!param.ContainsKey("uniqueKey"))
        {
            param.Add("uniqueKey", UniqueKey);
        }

        if (!param.ContainsKey("deviceKey"))
        {
            param.Add("deviceKey", Native.SystemInformation.DeviceID);
        }

        if (!param.ContainsKey("sysInfo"))
        {
            param.Add("sysInfo", Native.SystemInformation.Summary);
        }

        if (!param.ContainsKey("session"))
        {
            param.Add("session", Session);
        }

        if (!param.ContainsKey("platform"))
        {
            param.Add("platform", Native.SystemInformation.Platform.ToLower());
        }

        RankingManager manager = RankingManager.GetInstance();

        API.Request("rankingtc_send", param, (request) =>
        {
            RespondChecker.Validate<GameJSON.TencentSendStaminaData>(request, (respondCode, json) =>
            {
                manager.ReceiveSendStaminaToPlayerRespond(respondCode, json, onSuccess, onFail);
            });
        }, API.Mode.SLIENT);
    }

    public static void GetFixedTimeRewardTimeRangeList(
        System.Action onSuccess,
        System.Action onFail)
    {
    }

    /// <summary>
    /// Loads the continuous-login reward list only when runtimeData.isCLoginRewardDialog is 1;
    /// otherwise it calls onSuccess at once. The response is not parsed here. The raw URLRequest is
    /// kept in getSevenDaysMessage, and SetSevenDaysRewardMessage takes such a request to build the
    /// dialog. onSuccess is called without a null check on both branches, so it must be non-null.
    /// </summary>
    public static void GetSevenDayReward(
        System.Action onSuccess,
        Dictionary<string, object> param = null)
    {
        if (param == null)
        {
            param = new Dictionary<string, object>();
        }

        if (runtimeData.isCLoginRewardDialog == 1)
        {
            // NetworkWaiting here is paired with NetworkCompleted inside the response callback.
            NetworkWaiting();
            API.Request("user/reward/continuouslogin_list", param, (request) =>
            {
                getSevenDaysMessage = request;

                NetworkCompleted();
                onSuccess();
            }, API.Mode.SLIENT);
        }
        else
        {
            onSuccess();
        }
    }
    /// <summary>
    /// Parses a continuous-login reward response, shows the calendar dialog when today's reward is
    /// unclaimed, and reschedules the reminder alarms. A null request, a code other than 1, or a
    /// response with no heading or no rewards skips the dialog; the last case also resets
    /// CalendarRewardLogic. onSuccess runs at once, except when the dialog is shown: there it waits
    /// until the claim button runs ClaimReward.
    /// </summary>
    public static void SetSevenDaysRewardMessage(URLRequest request, System.Action onSuccess)
    {
        if (request != null)
        {
            RespondChecker.Validate<GameJSON.SevenDaysListData>(request, (respondCode, json) =>
            {
                NetworkCompleted();

                // Rewards are sorted with SevenDayRewardSortByDay before any indexing. Both
                // today's lookup and the rescheduling loop index the array by currentDay and
                // depend on this order.
                if (json.data.rewards != null)
                    Array.Sort(json.data.rewards, new SevenDayRewardSortByDay());

                switch (respondCode)
                {
                    case 1:
                        {
                            // All pending login-reward alarms are removed first, and Commit is
                            // called on both exits of this case. Each response therefore replaces
                            // the whole schedule instead of adding to it.
                            NotificationCenter.GetInstance().UnscheduleNotificationsWithType(NotificationCenter.Type.ContinuousLoginRewardAlarm);

							if (string.IsNullOrEmpty(json.data.heading) ||
								(json.data.rewards == null) ||
								(json.data.rewards.Length == 0))
							{
								CalendarRewardLogic.GetInstance().Reset();
								onSuccess();
								NotificationCenter.GetInstance().Commit();
								break;
							}

                            // currentDay is one-based, so day 3 reads rewards[2]. The server must
                            // send a value between 1 and rewards.Length.
                            GameJSON.SevenDaysRewards rewardInfo = json.data.rewards[json.data.currentDay - 1];
                            // The reward counts as claimed unless claimed is "false" or "null",
                            // ignoring case. A missing or empty value counts as claimed, so no
                            // dialog appears. Example: "False" gives unclaimed, while "" or "true"
                            // gives claimed.
                            bool bRewardClaimedFlag = true;
                            if (!string.IsNullOrEmpty( rewardInfo.claimed))
                            {
                                if (rewardInfo.claimed.ToLower().Equals("false") ||
                                    rewardInfo.claimed.ToLower().Equals("null"))
                                {
                                    bRewardClaimedFlag = false;
                                }
                            }

                            CalendarRewardLogic.GetInstance().Setup( bRewardClaimedFlag, rewardInfo.rewardId, (Reward.Type) (rewardInfo.rewardType), rewardInfo.rewardValue);

							// A claimed reward continues at once. An unclaimed one builds the
							// dialog but shows it only after the calendar reports its banner
							// ready, and then hands the shown dialog's transform back to the
							// calendar.
							if (CalendarRewardLogic.GetInstance().IsRewardClaimed() == true)
							{
								onSuccess();
							}
							else
							{									
								DialogBuilder db = new DialogBuilder();
								Calendar_Prefab calendar = ResourcesManager.PrefabLoader.Load<Calendar_Prefab>(ResourcesManager.PrefabLoader.ID.Calendar_Prefab);
								calendar.SetupCalendar(json);
								db.AddSubView(calendar.gameObject);
								
								db.AddButton(Locale.t("LABEL_TC_32"), () =>
								{
									CalendarRewardLogic.GetInstance().ClaimReward(onSuccess);
								});

								calendar.OnBannerReady(() =>
								{
									Transform transform = db.ShowWithOffset();
									calendar.SetDialogBuilder(transform);
								});
							}
							
                            // Reschedule !
                            if (  !string.IsNullOrEmpty(json.data.banner)
                                  && json.data.rewards != null
                                  && json.data.rewards.Length>0
                               )
                            {
                                // currentDay here is a zero-based index. Example with 7 rewards
                                // and currentDay 3: the index is 2, days 1 to 4 visit rewards[3]
                                // to rewards[6], and day 5 reaches index 7 and ends the loop. Only
                                // entries not yet checked that have notification text get an
                                // alarm.
                                int currentDay = json.data.currentDay - 1;
                                int rewardNum = json.data.rewards.Length;
                                for (int day = 1; day < rewardNum; day++)
                                {
                                    int i = day + currentDay;
                                    if (i >= rewardNum) break;

                                    GameJSON.SevenDaysRewards reward = json.data.rewards[i];
                                    if (!reward.isChecked)
                                    {
                                        String notification = reward.rewardNotification == null ? String.Empty : reward.rewardNotification; 
                                        if (String.IsNullOrEmpty(notification)) continue;

                                        // The alarm is moved `day` days ahead, converted to local
                                        // time, set to 12:00 local on that date, then converted
                                        // back to UTC for scheduling. For day 1 this gives
                                        // tomorrow at local noon, whatever the current hour.
                                        DateTime date = Common.UtcNow.AddSeconds(86400 * day);
                                        date = date.ToLocalTime();
                                        date = new DateTime(date.Year, date.Month, date.Day, 12, 0, 0, DateTimeKind.Local).ToUniversalTime();
                                        NotificationCenter.GetInstance().ScheduleNotification(notification, date, NotificationCenter.Type.ContinuousLoginRewardAlarm);
                                    }
                                }
                            }

                            NotificationCenter.GetInstance().Commit();
                            break;
                        }

                    // Any other response code skips the dialog and the alarms but still continues
                    // with onSuccess. In this case the alarms are neither cleared nor committed.
                    default:
                        onSuccess();
                        break;
                }
            });
        }
        else
        {
            onSuccess();
        }


    }

    /// <summary>
    /// Sends the notification preference as "1" when disabled and "0" when enabled. The response is
    /// only logged, with no success or failure handling.
    /// </summary>
    public static void SendUserPreference(bool notifyDisabled = true)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        if (notifyDisabled)
        {
            param.Add("notifyDisabled", "1");
        }
        else
        {
            param.Add("notifyDisabled", "0");
        }

        API.Request("user/preference", param, (request) =>
        {
            Debug.Log("Current user preference return request text is ");
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Fetches the server message, using getServerApi as the query string, and shows an emergency
    /// dialog, rolling messages or both. Each path either calls clickOkToContinue itself or hands
    /// it to the emergency dialog, so the caller's flow is continued once. An empty getServerApi, a
    /// failed response code or an expired emergency message continue at once.
    /// </summary>
    public static void ReceiveServerMessage(string getServerApi, System.Action clickOkToContinue = null)
    {

        if (!string.IsNullOrEmpty(getServerApi))
        {
            API.Request("server_message?" + getServerApi, (request) =>
            {
                RespondChecker.Validate<GameJSON.newEmergency>(request, (respondCode, json) =>
                {
                    switch (respondCode)
                    {
                        case 1:
                            if (json.data.emergency != null && !string.IsNullOrEmpty(json.data.emergency.message))
                            {
                                // endTime is compared with Watchdog.GetTimeStamp, so both must be
                                // in the same timestamp unit. A message whose end time has passed
                                // is not shown, and the flow continues directly.
                                if (json.data.emergency.endTime > Watchdog.GetTimeStamp())
                                {
                                    Debug.Log(" Current end time is " + json.data.emergency.endTime);
                                    Debug.Log(" Current end time is " + (json.data.emergency.endTime > Watchdog.GetTimeStamp()));

                                    PresetDialog.Create.ShowEmergencyDialog(json.data.emergency.message, json.data.emergency.lastUpdated, clickOkToContinue);
                                }
                                else
                                {
                                    if (clickOkToContinue != null)
                                        clickOkToContinue();
                                }
                            }

                            // Each rolling entry is copied into a TimeRangeMessage with its start
                            // and end times, and the whole list is passed to MessageManager in a
                            // single call.
                            if (json.data.rolling != null && json.data.rolling.Count() > 0)
                            {
                                List<MessageManager.TimeRangeMessage> currentRollingMessage = new List<MessageManager.TimeRangeMessage>();
                                foreach (GameJSON.RollingMsg thisString in json.data.rolling)
                                {
                                    MessageManager.TimeRangeMessage tempMsg = new MessageManager.TimeRangeMessage();
                                    tempMsg.message = thisString.message;
                                    tempMsg.startTime = thisString.startTime;
                                    tempMsg.endTime = thisString.endTime;

                                    currentRollingMessage.Add(tempMsg);
                                }
                                MessageManager.GetInstance().SetUpRollingMessage(currentRollingMessage);

                                // The continuation is called here only when there is no emergency
                                // message. When one exists, the branch above has already called it
                                // or passed it to the dialog.
                                if (clickOkToContinue != null && (json.data.emergency == null || string.IsNullOrEmpty(json.data.emergency.message)))
                                    clickOkToContinue();
                            }
                            else if (json.data.emergency == null || string.IsNullOrEmpty(json.data.emergency.message))
                            {
                                if (clickOkToContinue != null)
                                    clickOkToContinue();
                            }

                            break;

                        default:

                            if (clickOkToContinue != null)
                                clickOkToContinue();
                            break;
                    }

                });
            }, API.Mode.SLIENT);
        }
        else
        {
            if (clickOkToContinue != null)
                clickOkToContinue();
        }
    }
}
// ------------------Social SDK Relative------------------
public partial class Game
{
    /// <summary>
    /// Login sources accepted by Connect. Device is the only one handled without an SDK call.
    /// </summary>
    public enum LoginType
    {
        Device,
        Facebook,
        Twitter,
        Weibo,
        Tencent_QQ,
        Tencent_WeChat
    }

    public static void InitSocial()
    {
        InitSocialEvents();

        InitTencent();
    }

    public static void InitSocialEvents()
    {
    }

    /// <summary>
    /// Sets both auth delegates on the shared instance to null. This drops every subscriber,
    /// including handlers added outside the publish flow.
    /// </summary>
    public static void ResetSocialEvents()
    {
        instance.onSocialAuthSuccess = null;
        instance.onSocialAuthFailed = null;
    }

    /// <summary>
    /// Device login succeeds at once with an empty parameter dictionary, even in the editor. Every
    /// other type fails immediately in the Windows or macOS editor, before any SDK is touched. On
    /// devices the type is sent to its provider, whose callbacks end in SocialAuthSuccess or
    /// SocialAuthFailed.
    /// </summary>
    public static void Connect(Game.LoginType type)
    {
        Watchdog.Log("Game.SocialLogin(" + type + ")");

        switch (type)
        {
            case LoginType.Device:
                SocialAuthSuccess("device", new Dictionary<string, string>());
                return;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            SocialAuthFailed();
            return;
        }

        switch (type)
        {
            case LoginType.Facebook:
                FacebookLogin();
                break;
            case LoginType.Twitter:
                TwitterLogin();
                break;
            case LoginType.Weibo:
                WeiboLogin();
                break;
            case LoginType.Tencent_QQ:
                TencentLogin(TencentManager.TC_LoginType.QQ);
                break;
            case LoginType.Tencent_WeChat:
                TencentLogin(TencentManager.TC_LoginType.WeChat);
                break;
        }
    }


    /// <summary>
    /// Facebook, Twitter and Weibo pass a dictionary with uid, token, secret and name; Tencent
    /// passes the SDK's dictionary as it is, and Device passes an empty one. Nothing happens if no
    /// handler is registered.
    /// </summary>
    public static void SocialAuthSuccess(string loginMethod, Dictionary<string, string> param)
    {
        if (instance.onSocialAuthSuccess != null)
        {
            instance.onSocialAuthSuccess(loginMethod, param);
        }
    }

    public static void SocialAuthFailed()
    {
        if (instance.onSocialAuthFailed != null)
        {
            instance.onSocialAuthFailed();
        }
    }

    // ------------------Facebook------------------
    private static void InitFacebook()
    {
        FacebookAndroid.init(true);
    }

    /// <summary>
    /// The Facebook manager's events are cleared before subscribing, so repeated logins do not
    /// stack duplicate handlers.
    /// </summary>
    private static void InitFacebookEvents()
    {
        FacebookManager.ResetEvents();
        FacebookManager.sessionOpenedEvent +=
            new System.Action(FacebookLoginSucceed);
        FacebookManager.loginFailedEvent +=
            new System.Action<string>(FacebookLoginFailed);
    }

    /// <summary>
    /// Any still-valid session is logged out first, so every call goes through a fresh login.
    /// </summary>
    public static void FacebookLogin()
    {
        InitFacebookEvents();

        if (FacebookAndroid.isSessionValid())
        {
            FacebookAndroid.logout();
        }

        FacebookAndroid.login();
    }

    /// <summary>
    /// Does nothing when Facebook connect is disabled in Core.Config. Without a valid session, it
    /// subscribes a handler that calls FacebookPublish again with the same arguments once auth
    /// succeeds, then starts login. With a session, it goes straight to the feed dialog. The
    /// handlers are added with +=, and ResetSocialEvents on the success or failure path removes
    /// them.
    /// </summary>
    public static void FacebookPublish(string message, string imagePath = "", string url = "")
    {
        Watchdog.LogWarning("FacebookPublish() - " + message);

        if (!Core.Config.enableFacebookConnect)
        {
            return;
        }

        if (!FacebookAndroid.isSessionValid())
        {
            Watchdog.LogWarning("Facebook not logged in, asking for permission");
            InitFacebook();
            InitFacebookEvents();
            instance.onSocialAuthSuccess += (a, b) => FacebookPublish(message, imagePath, url);
            instance.onSocialAuthFailed += FacebookAuthForFeedFailed;
            FacebookLogin();
            return;
        }

        FacebookCheckPermissionForFeed(() =>
        {
            FacebookAuthForFeedSuccess(message, imagePath, url);
        });
    }

    /// <summary>
    /// The grant callback is passed straight to RunAction, with no check in between.
    /// </summary>
    private static void FacebookCheckPermissionForFeed(System.Action onPermissionGrant)
    {

        RunAction(onPermissionGrant);
    }

    /// <summary>
    /// Builds the feed dialog parameters. It uses url as both the redirect and the link, and embeds
    /// a small JSON properties object built by string concatenation from localized text. After the
    /// dialog is shown, it clears the social and Facebook events, ending the publish flow without
    /// waiting for the dialog's result.
    /// </summary>
    private static void FacebookAuthForFeedSuccess(string  message, string imagePath = "", string  url = "")
    {
        Watchdog.LogWarning("showing publish dialog");

        string method = "feed";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("redirect_uri", url);
        param.Add("link", url);
        param.Add("picture", imagePath);
        param.Add("name", message);
        param.Add("caption", Locale.t("FEED_2"));
        param.Add("description", Locale.t("FEED_3"));
        param.Add("properties", "{\""+Locale.t("FEED_4")+"\":{\"text\":\""+Locale.t("FEED_5")+"\", \"href\":\""+url+"\"},}");

		FacebookAndroid.showDialog(method, param);

        Watchdog.LogWarning("dialog shown, publish flow complete");

        ResetSocialEvents();
        FacebookManager.ResetEvents();
    }

    /// <summary>
    /// Failure path of the publish flow. It clears the same handlers as the success path, so a
    /// later login does not trigger a publish.
    /// </summary>
    private static void FacebookAuthForFeedFailed()
    {
        Watchdog.LogWarning("user not allow publish_action, disengage publish flow");

        ResetSocialEvents();
        FacebookManager.ResetEvents();
    }

    /// <summary>
    /// After the session opens, requests the user's id and name from the graph API. The Facebook
    /// events are reset right after the request is issued, before its callback runs. After a Timer
    /// of 1000, the id and access token are checked; if both are non-empty, they are sent as uid
    /// and token, with the name and an empty secret.
    /// </summary>
    private static void FacebookLoginSucceed()
    {
        Facebook.instance.graphRequest("me", HTTPVerb.GET, new Dictionary<string, object>() { { "fields", "id,name" } }, (error, obj) =>
        {
            if (error != null || obj == null)
            {
                SocialAuthFailed();
                return;
            }

            Hashtable data = obj as Hashtable;
            string fbuid = data["id"].ToString();
            string fbname = data["name"].ToString();
            string fbtoken = FacebookAndroid.getAccessToken();

            Timer.Create(1000, (timeout) =>
            {
                if (!string.IsNullOrEmpty(fbtoken) && !string.IsNullOrEmpty(fbuid))
                {
                    Dictionary<string, string> param = new Dictionary<string, string>()
                    {
                        { "uid", fbuid },
                        { "token", fbtoken },
                        { "secret", string.Empty },
                        { "name", fbname }
                    };
                    SocialAuthSuccess("facebook", param);
                }
                else
                {
                    SocialAuthFailed();
                }
            }, false).Run(false);

        });

        FacebookManager.ResetEvents();
    }

    private static void FacebookLoginFailed(string error)
    {
        SocialAuthFailed();
    }

    /// ------------------Tapjoy------------------
    public static void InitTapjoy()
    {
        // Setup is skipped while the Tapjoy app id or secret is empty; TapjoyConnect uses the same
        // check.
        if ((Core.Config.Tapjoy_AppId == string.Empty) || (Core.Config.Tapjoy_Secret == string.Empty))
        {
            return;
        }

        // On Android the current thread is attached to the JVM before the plugin makes JNI calls.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJNI.AttachCurrentThread();
        }

        TapjoyPlugin.EnableLogging(true);

        InitTapjoyEvents();
    }

    public static void InitTapjoyEvents()
    {
    }

    public static void TapjoyConnect()
    {
        if ((Core.Config.Tapjoy_AppId == string.Empty) || (Core.Config.Tapjoy_Secret == string.Empty))
        {
            return;
        }

        TapjoyPlugin.RequestTapjoyConnect(Core.Config.Tapjoy_AppId, Core.Config.Tapjoy_Secret);
    }
    // ------------------Tencent------------------

    private static void InitTencent()
    {
        TencentManager.GetInstance();
    }

    /// <summary>
    /// The IAP, login and social event lists are reset before the login handlers are subscribed, so
    /// handlers from earlier attempts do not stack.
    /// </summary>
    private static void InitTencentEvents()
    {
        TencentManager.TC_ResetIAPEvent();
        TencentManager.TC_ResetLoginEvent();
        TencentManager.TC_ResetSocilaEvent();

        TencentManager.TC_LoginSuccessEvent += TencentLoginSucceed;
        TencentManager.TC_LoginFailEvent += TencentLoginFailed;
    }

    public static void TencentLogin(TencentManager.TC_LoginType type)
    {
        InitTencentEvents();
        TencentManager.GetInstance().TC_Login(type, TencentManager.STATE_LOGIN);
    }

    /// <summary>
    /// The login method name is the lower-case enum name: QQ gives "qq" and WeChat gives "wechat",
    /// the same strings compared with runtimeData.registrationType elsewhere in this class. Login
    /// events are reset after dispatch.
    /// </summary>
    public static void TencentLoginSucceed(TencentManager.TC_LoginType type, Dictionary<string, string> param)
    {
        Watchdog.Log("SocialNetwork_Tencent::TencentLoginSucceed called!!!");

        SocialAuthSuccess(type.ToString().ToLower(), param);
        TencentManager.TC_ResetLoginEvent();
    }

    /// <summary>
    /// Shows a localized error dialog for a failed Tencent login. When retryCount is 5 or more, a
    /// fixed message replaces the code lookup. Otherwise error is parsed as an int and mapped to a
    /// message key. A non-numeric error parses to 0, falls to the default and is shown as raw text:
    /// "1002" shows LABEL_TC_47, while "timeout" shows "timeout".
    /// </summary>
    public static void TencentLoginFailed(string error, int retryCount)
    {
        Watchdog.Log("SocialNetwork_Tencent :: Login Fail Return Message = " + error);

        DialogBuilder db = new DialogBuilder();
        int errorCode = 0;
        int errorMaximumCount = 5;
        string messageText = string.Empty;

        if (retryCount >= errorMaximumCount)
        {
            db.SetMessage(Locale.t("LABEL_TC_62"));
			db.AddButton( Locale.t("LABEL_OK"), () =>
            {
				return;
            }, false, true, 500f, true, errorMaximumCount);
			
            db.Show(false);
            return;
        }

        int.TryParse(error, out errorCode);

        switch (errorCode)
        {
            case 100:
            case 1000:
                messageText = Locale.t("LABEL_TC_45");
                break;
            case 1001:
            case 2002:
            case 2003:
                messageText = Locale.t("LABEL_TC_46");
                break;
            case 1002:
            case 2004:
                messageText = Locale.t("LABEL_TC_47");
                break;
            case 1003:
                messageText = Locale.t("LABEL_TC_48");
                break;
            case 1004:
                messageText = Locale.t("LABEL_TC_49");
                break;
            case 1005:
                messageText = Locale.t("LABEL_TC_50");
                break;
            case 2000:
            case 2001:
                messageText = Locale.t("LABEL_TC_52");
                break;
            default:
                messageText = error;
                break;

        }

        db.SetMessage(messageText);
        db.AddButton(Locale.t("LABEL_OK"), () =>
        {
            return;
        }, false, true, 500f);
        db.Show(false);
    }

    /// <summary>
    /// Returns early when the selected app is not usable; isTCAppInstalled has already shown the
    /// dialog. The share URL depends on registrationType, and any value other than "wechat" uses
    /// the QQ link. After the share call, it also calls TencentShareFeed with the invite type and
    /// empty arguments.
    /// </summary>
    public static void TencentInviteFriends()
    {
        if (!isTCAppInstalled())
        {
            return;
        }

        string imageUrl = "http://pic.game-cdn.example/pic/tmgp.png";
        string strFeedTitle = Locale.t("FEED_5");
        string strFeedDesc = Locale.t("FEED_10");
        string shareUrl;

        switch (runtimeData.registrationType)
        {
            case "wechat":
                shareUrl = "http://www.game-portal.example/";
                break;
            default:
            case "qq":
                shareUrl = "http://gamecenter.qq.com/gcjump?plat=qq&pf=invite&appid=YOUR_QQ_APP_ID";
                break;
        }

        TencentManager.GetInstance().TC_ShareToTencent(
            strFeedTitle,
            strFeedDesc,
            shareUrl,
            imageUrl,
            imageUrl.Length,
            runtimeData.registrationType,
            TencentManager.ShareType.TC_NORMAL_SHARE,
            TencentManager.STATE_INVITE_FD);

        TencentShareFeed(
            TencentManager.API_ShareType.TC_API_SHARE_INVITE,
            null,
            null,
            string.Empty,
            string.Empty,
            string.Empty,
            0);
    }

    /// <summary>
    /// Calls onLeave at once when social feeds are off or the app is unusable, so onLeave must be
    /// non-null. Otherwise it builds a platform-specific message naming the card and its monster
    /// id, a per-monster image URL and a share URL, then shows the share dialog.
    /// TencentManager.successAction is set to call this method again with the same arguments;
    /// cancelling the dialog clears it.
    /// </summary>
    public static void TencentShareCard(System.Action onLeave, Card card, GameObject QZoneObject = null)
    {
        if (!Game.Config.socialFeedOn || !isTCAppInstalled())
        {
            onLeave();
            return;
        }

        string initMessage = string.Empty;
        string shareUrl;

        switch (runtimeData.registrationType)
        {
            case "wechat":
                initMessage += Locale.t("LABEL_TC_30", new object[] {
                    "@name", card.name,
                    "@num", card.monsterId.ToString()
                });
                shareUrl = "http://www.game-portal.example/";
                break;
            default:
            case "qq":
                initMessage += Locale.t("DIALOG_275", new object[] {
                    "@name", card.name,
                    "@num", card.monsterId.ToString()
                });
                shareUrl = "http://gamecenter.qq.com/gcjump?plat=qq&pf=invite&appid=YOUR_QQ_APP_ID";
                break;
        }

        string imageUrl = "http://pic.game-cdn.example/pic/" + card.monsterId + ".png";

        string strFeedDesc = Locale.t("FEED_3", new object[] {
            "@name", card.name,
            "@num", card.monsterId.ToString()});

        System.Action successAction = () =>
        {
            TencentShareCard(onLeave, card, QZoneObject);
        };

        TencentManager.successAction = successAction;

        _ShowSocialFeedDialog(onLeave, initMessage, strFeedDesc, imageUrl, shareUrl, card.monsterId, QZoneObject);

    }

    /// <summary>
    /// Builds the share dialog for the current registrationType. "qq" and "wechat" each get a
    /// title, a normal share button and an image share button with their own labels. Any other
    /// value gets only the cancel button and no title. The image button's blocked state is read
    /// from TencentManager.blockButton when the dialog is built, and pressing the button sets that
    /// flag. Dialogs built later therefore start with the button blocked until cancel clears the
    /// flag.
    /// </summary>
    private static void _ShowSocialFeedDialog(
        System.Action onCancel,
        string message,
        string desc = "",
        string imgUrl = "",
        string shareUrl = "",
        int    monsterId = 0,
        GameObject QZoneObject = null)
    {
        string strFeedTitle = Locale.t("FEED_5");

        DialogBuilder dialog = new DialogBuilder();
        dialog.SetMessage(message);

        bool blockShareButton = TencentManager.blockButton;

        var loginType = runtimeData.registrationType;
        switch (loginType)
        {
            case "qq":

                dialog.SetTitle(Locale.t("DIALOG_274"));

                dialog.AddButton(Locale.t("LABEL_TC_101"), () =>
                {
                    TencentManager.GetInstance().TC_ShareToTencent(
                        strFeedTitle,
                        desc,
                        shareUrl,
                        imgUrl,
                        imgUrl.Length,
                        loginType,
                        TencentManager.ShareType.TC_NORMAL_SHARE,
                        TencentManager.STATE_SHARE
                     );
                });
                dialog.AddButton(Locale.t("LABEL_TC_68"), () =>
                {
                    TencentManager.GetInstance().TC_ShareImageToTencent(strFeedTitle, desc, shareUrl, imgUrl.Length, loginType,
                                                                        TencentManager.ShareType.TC_FRIEND_ZONE_SHARE, TencentManager.STATE_SHARE_IMAGE, QZoneObject);
                	TencentManager.blockButton = true;
                },false, true, 500f, false, 0, blockShareButton, true);

                break;

            case "wechat":

                dialog.SetTitle(Locale.t("LABEL_TC_31"));

                dialog.AddButton(Locale.t("LABEL_TC_69"), () =>
                {
                    TencentManager.GetInstance().TC_ShareToTencent(
                        strFeedTitle,
                        desc,
                        shareUrl,
                        imgUrl,
                        imgUrl.Length,
                        loginType,
                        TencentManager.ShareType.TC_NORMAL_SHARE,
                        TencentManager.STATE_SHARE
                     );
                });

                dialog.AddButton(Locale.t("LABEL_TC_67"), () =>
                {
                    TencentManager.GetInstance().TC_ShareImageToTencent(strFeedTitle, desc, shareUrl, imgUrl.Length, loginType,
                                                                        TencentManager.ShareType.TC_FRIEND_ZONE_SHARE, TencentManager.STATE_SHARE_IMAGE, QZoneObject);
					TencentManager.blockButton = true;
                }, false, true, 500f, false, 0, blockShareButton, true);

                break;
        }
        // Cancel resets the block flag and clears all three static TencentManager callbacks,
        // including the reopen action set by TencentShareCard, before calling onCancel.
        dialog.AddButton(Locale.t("LABEL_CANCEL"), () => { TencentManager.blockButton = false;TencentManager.successAction = null;TencentManager.failAction = null;TencentManager.cancelAction = null; onCancel(); });

        dialog.Show(false);
    }

    /// <summary>
    /// Returns true only when isTCApplicationInstall reports 0 for the registration type. Codes 1
    /// and 2 show a dialog titled LABEL_TC_51 or LABEL_TC_52 and return false. Any other nonzero
    /// code returns false with no dialog. The OK buttons replace
    /// Landing_TouchScreenToStartView.onStandBy with an empty action.
    /// </summary>
    private static bool isTCAppInstalled()
    {
        int appInstalledBit = 0;

        appInstalledBit = TencentManager.isTCApplicationInstall(runtimeData.registrationType);

        switch (appInstalledBit)
        {
            case 1:
                DialogBuilder db = new DialogBuilder();
                db.SetTitle(Locale.t("LABEL_TC_51"));
                db.AddButton(Locale.t("LABEL_OK"), () => { Landing_TouchScreenToStartView.onStandBy = () => { }; }, false, true, 500f);
                db.Show(false);
                break;
            case 2:
                db = new DialogBuilder();
                db.SetTitle(Locale.t("LABEL_TC_52"));
                db.AddButton(Locale.t("LABEL_OK"), () => { Landing_TouchScreenToStartView.onStandBy = () => { }; }, false, true, 500f);
                db.Show(false);
                break;
            default:
                break;
        }

        return (appInstalledBit == 0);
    }

    // ------------------Twitter------------------
    private static void InitTwitter()
    {
        TwitterAndroid.init(Core.Config.TW_ConsumerKey, Core.Config.TW_ConsumerSecret);
    }

    private static void InitTwitterEvents()
    {
        TwitterAndroidManager.ResetEvents();
        TwitterAndroidManager.loginSucceededEvent +=
            new System.Action<string>(TwitterLoginSucceed);
        TwitterAndroidManager.loginFailedEvent +=
            new System.Action<string>(TwitterLoginFailed);
    }

    /// <summary>
    /// The Twitter events are rewired before the login dialog is shown, so handlers from earlier
    /// attempts are dropped.
    /// </summary>
    private static void TwitterLogin()
    {
        InitTwitterEvents();

        TwitterAndroid.showLoginDialog();
    }

    private static void TwitterPublish(string message, string imagePath = "", string url = "")
    {

    }

    #region TwitterInterface
    /// <summary>
    /// Splits the body into key=value pairs joined by '&amp;' and takes each value as it is,
    /// without decoding. Example:
    /// "oauth_token=a&amp;oauth_token_secret=b&amp;user_id=7&amp;screen_name=x" gives uid 7, token
    /// a, secret b and name x. Token, secret and user id must all be non-empty for success. The
    /// screen name may be empty, and unknown keys are ignored.
    /// </summary>
    private static void TwitterLoginSucceed(string httpBody)
    {
        string oauthToken = string.Empty;
        string oauthTokenSecret = string.Empty;
        string userId = string.Empty;
        string screenName = string.Empty;

        string[] data = httpBody.Split('&');
        for (int i = 0; i < data.Length; i++)
        {
            string[] kv = data[i].Split('=');
            switch (kv[0])
            {
                case "oauth_token":
                    oauthToken = kv[1];
                    break;
                case "oauth_token_secret":
                    oauthTokenSecret = kv[1];
                    break;
                case "user_id":
                    userId = kv[1];
                    break;
                case "screen_name":
                    screenName = kv[1];
                    break;
                default:
                    break;
            }
        }

        if (oauthToken != string.Empty
            && oauthTokenSecret != string.Empty
            && userId != string.Empty)
        {
            Dictionary<string, string> param = new Dictionary<string, string>()
                {
                    { "uid", userId },
                    { "token", oauthToken },
                    { "secret", oauthTokenSecret },
                    { "name", screenName }
                };
            SocialAuthSuccess("twitter", param);
        }
        else
        {
            SocialAuthFailed();
        }

        // The Twitter session is logged out after either outcome, and any exception from logout is
        // swallowed so it does not reach the caller.
        try
        {
            TwitterAndroid.logout();
        }
        catch { }
    }

    private static void TwitterLoginFailed(string error)
    {
        SocialAuthFailed();
    }
    #endregion

    // ------------------Weibo------------------
    private static void InitWeibo()
    {
        WeiboConnect.Init(Core.Config.WB_AppId, Core.Config.WB_AppSecret);
    }

    private static void InitWeiboEvents()
    {
        WeiboManager.ResetEvents();
        WeiboManager.onLoginSuccess += new Action<string>(WeiboLoginSucceed);
        WeiboManager.onLoginFail += new Action(WeiboLoginFailed);
    }

    private static void WeiboLogin()
    {
        InitWeiboEvents();

        WeiboConnect.Login(Core.Config.WB_Redirect_Uri);
    }

    private static void WeiboPublish(string message, string imagePath = "", string url = "")
    {

    }

    /// <summary>
    /// The received code is the only value sent, placed in the secret slot; uid, token and name are
    /// empty strings.
    /// </summary>
    private static void WeiboLoginSucceed(string code)
    {
        Dictionary<string, string> param = new Dictionary<string, string>()
        {
            { "uid", string.Empty },
            { "token", string.Empty },
            { "secret", code },
            { "name", string.Empty }
        };
        SocialAuthSuccess("weibo", param);
    }

    private static void WeiboLoginFailed()
    {
        SocialAuthFailed();
    }
    #region Sorting

    /// <summary>
    /// Sets the inventory, friends and helpers sort types, and the inventory sort purpose, back to
    /// NONE.
    /// </summary>
    public static void ResetSorting()
    {
        _sortInventoryType = SortType.NONE;
        _sortFriendsType = SortType.NONE;
        _sortHelpersType = SortType.NONE;
        _sortInventoryPurpose = SortCardsFor.NONE;
    }

    /// <summary>
    /// Sorts rewards in place and returns the same list. The table ranks categories, with lower
    /// numbers sorting first. BASIC sorts by lock state, then category rank, then rewardId;
    /// DIAMOND_REWARD skips the category. SetTimer and ReadTimer share one label to time the sort.
    /// </summary>
    public static List<Reward> GetSortedReward(List<Reward> rewards, RewardDisplayType rewardDisplayType = RewardDisplayType.BASIC)
    {
        Watchdog.SetTimer("SortRewardTencent Start");

        Dictionary<string, int> _sortingOrder = new Dictionary<string, int>()
            {
                {"login", 1},
                {"betareturn", 2},
                {"tencent-vip-repeat", 3},
                {"tencent-vip-login", 4},
                {"wechat-login", 5},
                {"wechat-level", 6},
                {"date", 7},
                {"login-fix", 8},
                {"login-daterange", 9},
                {"usergroup-openid", 10},
                {"platformfriends", 11},
                {"login-continuous" , 12},
                {"luckydraw-ten" , 13},
                {"combo", 14},
                {"tencent-luckydraw-count" , 15},
                {"tencent-cardupgrade-count" , 16},
                {"totalfloorplayed", 17},
                {"level", 18},
                {"stagecomplete", 19},
                {"paymentfirst", 20},
                {"payment", 21},
                {"paymentaccu-reward", 22},
                {"paymentaccumulated", 23},
                {"tencent-cardupgrade", 24},
                {"stagecompleteall", 25},
                {"floorcompleteall", 26},
                {"floorcomplete", 27},
                {"floorreplay", 28},
                {"campaign", 29},
                {"logintype", 30},
                {"cardupgrade", 31},
                {"tencent-luckydraw", 32},
                {"testing", 33}
            };

        switch (rewardDisplayType)
        {
            case RewardDisplayType.BASIC:
                try
                {
                    // Weights of 4, 2 and 1 make earlier keys dominate as long as each comparison
                    // gives -1, 0 or 1, because the two lower terms add up to at most 3. Example:
                    // x unlocked and y locked gives -4; even with a higher category (+2) and a
                    // higher id (+1), the total is -1, so x still comes first. Unlocked rewards
                    // sort first because false compares below true.
                    rewards.Sort(delegate(Reward x, Reward y) { return (4 * x.isLocked.CompareTo(y.isLocked) + 2 * _sortingOrder[x.category].CompareTo(_sortingOrder[y.category]) + x.rewardId.CompareTo(y.rewardId)); });
                }
                catch
                {
                    // If any category is missing from the table, the lookup throws, and the list
                    // is re-sorted by lock state and rewardId alone, with weights 2 and 1.
                    rewards.Sort(delegate(Reward x, Reward y) { return (2 * x.isLocked.CompareTo(y.isLocked) + x.rewardId.CompareTo(y.rewardId)); });
                }

                break;
            case RewardDisplayType.DIAMOND_REWARD:
                // Uses the same lock-then-id order without looking up categories, so an unknown
                // category cannot make it throw. Display types other than these two leave the list
                // unsorted.
                rewards.Sort(delegate(Reward x, Reward y) { return (2 * x.isLocked.CompareTo(y.isLocked) + x.rewardId.CompareTo(y.rewardId)); });
                break;
        }

        Watchdog.ReadTimer("SortRewardTencent Start");

        return rewards;

    }
    #endregion
}
