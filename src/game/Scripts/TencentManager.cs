// The game's wrapper of the Tencent MSDK (sign-in, payment, share). The MSDK part is a stand-in: a device account signs in as a guest, QQ/WeChat sign-in reports "not installed", payment answers unpaid, shares log a line.
using UnityEngine;
using System;
using System.Collections.Generic;
using GameJSON;

public class TencentManager : MonoBehaviour
{
	public enum TC_LoginType { NONE, QQ, WeChat, QQHALL }

	public enum ShareType { TC_NORMAL_SHARE, TC_FRIEND_SHARE, TC_FRIEND_ZONE_SHARE }

	public enum API_ShareType { TC_API_SHARE_SHARE, TC_API_SHARE_QZONE, TC_API_SHARE_INVITE, TC_API_SHARE_WXTIMELINE }

	// Codes of the Tencent open API that the server passes on
	public enum API_ReturnCode { QZoneBlockByUser = 1002 }

	// What a request to the SDK is made for
	public const string STATE_LOGIN = "login";
	public const string STATE_PURCHASE = "purchase";
	public const string STATE_CREATE_ORDER = "create_order";
	public const string STATE_CLAIM_REWARD = "claim_reward";
	public const string STATE_RECOVER_STAMINA = "recover_stamina";
	public const string STATE_EXTEND_BOX = "extend_box";
	public const string STATE_EXTEND_FRIEND = "extend_friend";
	public const string STATE_LUCKY_DRAW = "lucky_draw";
	public const string STATE_FRIEND_LUCKY_DRAW = "friend_lucky_draw";
	public const string STATE_ENTER_CURRENT_FLOOR = "enter_current_floor";
	public const string STATE_CLEAR_CURRENT_FLOOR = "clear_current_floor";
	public const string STATE_RETRY_CURRENT_FLOOR = "retry_current_floor";
	public const string STATE_INVITE_FD = "invite_friend";
	public const string STATE_SHARE = "share";
	public const string STATE_SHARE_IMAGE = "share_image";

	public static string TC_OpenID = string.Empty;
	public static string TC_AccessToken = string.Empty;
	public static string TC_PayToken = string.Empty;
	public static string TC_CurrentState = string.Empty;

	// Set by the callers before a token refresh or an order, for the step that follows it
	public static Action successAction;
	public static Action cancelAction;
	public static Action<int> failAction;
	public static Action<int, bool> calimRewardAction;
	public static int outsideNum;
	public static ViewIndex viewIdentifier;
	public static PurchaseOption option;
	public static bool blockButton = false;

	public static event Action<TC_LoginType, Dictionary<string, string>> TC_LoginSuccessEvent;
	public static event Action<string, int> TC_LoginFailEvent;
	public static event Action<TencentPurchase> TC_PurchaseSuccessEvent;
	public static event Action TC_PurchaseCancelEvent;
	public static event Action<int> TC_PurchaseFailEvent;

	// Set after each answer of the game server; the heartbeat only beats while it is set
	public bool StartHeartBeat = false;

	private static TencentManager _instance = null;
	private static int loginFailCount = 0;

	public static TencentManager GetInstance() {
		if (_instance == null) {
			GameObject go = new GameObject("TencentManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<TencentManager>();
		}
		return _instance;
	}

	public static TC_LoginType PlatformKeyToLoginType(string platformKey) {
		return TencentWrapper.PlatformKeyToLoginType(platformKey);
	}

	public static string TC_GetAppID() {
		return TencentWrapper.GetInstance().GetAppId();
	}

	public static string TC_GetAppKey() {
		return TencentWrapper.GetInstance().GetAppKey();
	}

	public string TC_GetChannelID() {
		return TencentWrapper.GetInstance().GetChannelId();
	}

	// 0: ready (a device account needs no app), 1: the QQ / WeChat app is not installed, 2: not signed in to it
	public static int isTCApplicationInstall(string registrationType) {
		return PlatformKeyToLoginType(registrationType) == TC_LoginType.NONE ? 0 : 1;
	}

	#region Sign-in

	// The sign-in of the account's platform: the device's guest for a device account, none for QQ / WeChat
	public TencentLoginData TC_GetLoginData() {
		if (PlatformKeyToLoginType(Game.runtimeData.registrationType) != TC_LoginType.NONE) {
			return null;
		}
		return _GuestLoginData();
	}

	public TencentLoginData TC_GetPayToken(string state) {
		TC_CurrentState = state;
		TencentLoginData data = TC_GetLoginData();
		if (data != null) {
			TC_PayToken = data.payToken;
		}
		return data;
	}

	// The sign-in to sync the diamond balance with; null when the tokens need a refresh first, which then carries on
	// with the given callbacks
	public TencentLoginData RequestSyncData(Action onSuccess, Action onCancel, string state) {
		TencentLoginData data = TC_GetPayToken(state);
		if (data == null) {
			successAction = onSuccess;
			cancelAction = onCancel;
		}
		return data;
	}

	public void TC_Login(TC_LoginType type, string state) {
		TC_CurrentState = state;
		Watchdog.Log("[TencentManager] TC_Login(" + type + ", " + state + ")");

		if (type != TC_LoginType.NONE) {
			// the MSDK's answer when the app is missing: 1004 for QQ, 2000 for WeChat
			loginFailCount++;
			if (TC_LoginFailEvent != null) {
				TC_LoginFailEvent(type == TC_LoginType.WeChat ? "2000" : "1004", loginFailCount);
			}
			return;
		}

		TencentLoginData data = _GuestLoginData();
		loginFailCount = 0;
		TC_OpenID = data.openId;
		TC_AccessToken = data.openKey;
		TC_PayToken = data.payToken;
		if (TC_LoginSuccessEvent != null) {
			TC_LoginSuccessEvent(type, new Dictionary<string, string>() { { "uid", data.openId }, { "token", data.openKey } });
		}
	}

	// A device account's tokens never lapse, so a refresh is only asked for a QQ / WeChat sign-in, which this machine
	// cannot make: the waiting step ends through its cancel callback
	public void TC_RefreshToken(string registrationType, string state) {
		TC_CurrentState = state;
		Watchdog.LogWarning("[TencentManager] no " + registrationType + " sign-in to refresh for " + state);
		Action cancel = cancelAction;
		_ClearPendingActions();
		if (cancel != null) {
			cancel();
		}
	}

	public static void TC_ResetLoginEvent() {
		TC_LoginSuccessEvent = null;
		TC_LoginFailEvent = null;
	}

	private TencentLoginData _GuestLoginData() {
		string deviceId = Native.SystemInformation.DeviceID;
		return new TencentLoginData() {
			openId = deviceId,
			openKey = Encryption.MD5("openKey" + deviceId),
			payToken = Encryption.MD5("payToken" + deviceId),
			pf = "guest",
			pfKey = string.Empty,
			sessionId = "hy_gameid",
			sessionType = "st_dummy",
			channelId = TC_GetChannelID()
		};
	}

	#endregion

	#region Pay

	public void TC_SetPaymentEnvironment(bool isTesting) {
		Watchdog.Log("[TencentManager] Midas environment: " + (isTesting ? "test" : "release"));
	}

	// There is no payment service here: every order answers unpaid
	public static void TC_Purchase(int diamonds, int level, string loginType, string state) {
		TC_CurrentState = state;
		Watchdog.LogWarning("[TencentManager] no payment service: order of " + diamonds + " diamonds (" + loginType + ", level " + level + ") unpaid");
		_ClearPendingActions();
		if (TC_PurchaseFailEvent != null) {
			TC_PurchaseFailEvent(-1);
		}
	}

	public static void TC_ResetIAPEvent() {
		TC_PurchaseSuccessEvent = null;
		TC_PurchaseCancelEvent = null;
		TC_PurchaseFailEvent = null;
	}

	private static void _ClearPendingActions() {
		successAction = null;
		cancelAction = null;
		failAction = null;
		calimRewardAction = null;
	}

	#endregion

	#region Share

	public void TC_ShareToTencent(string title, string desc, string url, string imgUrl, int imgUrlLength, string loginType, ShareType shareType, string state) {
		TC_CurrentState = state;
		Watchdog.Log("[TencentManager] no " + loginType + " app to share with (" + shareType + "): " + title + " " + url);
	}

	public void TC_ShareImageToTencent(string title, string desc, string url, int imgUrlLength, string loginType, ShareType shareType, string state, GameObject imageObject) {
		TC_CurrentState = state;
		Watchdog.Log("[TencentManager] no " + loginType + " app to share an image with (" + shareType + "): " + title + " " + url);
	}

	// The share dialog's buttons are free again
	public static void TC_ResetSocilaEvent() {
		blockButton = false;
	}

	#endregion

	#region Heartbeat

	public void CallStartHeartBeat() {
		CancelInvoke("_HeartBeat");
		InvokeRepeating("_HeartBeat", Core.Config.heartBeatInterval, Core.Config.heartBeatInterval);
	}

	// Tells the login type's heartbeat address, when the config gives one, that the signed-in player still plays
	private void _HeartBeat() {
		string type = Game.runtimeData.registrationType;
		string url = type == "qq" ? Core.Config.heartbeatQQUrl : type == "wechat" ? Core.Config.heartbeatWXUrl : Core.Config.heartbeatUrl;
		TencentLoginData data = TC_GetLoginData();
		if (!StartHeartBeat || string.IsNullOrEmpty(url) || data == null) {
			return;
		}
		Dictionary<string, object> param = new Dictionary<string, object>() { { "openid", data.openId }, { "openkey", data.openKey } };
		new URLRequest(URLRequest.getFullURL(url, param), (r) => { }, (r) => { }).Send((int)API.Mode.SLIENT, 15000);
	}

	#endregion
}
