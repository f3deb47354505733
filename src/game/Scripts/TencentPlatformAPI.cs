/*
 * Requests the signed-in QQ or WeChat account's profile and friend list, and reports scores. Each
 * public method reads login data from TencentManager and returns silently if there is none. It
 * then picks the endpoint and JSON body fields by Game.runtimeData.registrationType; any other
 * type ends the call. Signed query fields are appended to the URL, and TencentURLRequeset posts
 * the body on a coroutine run by the TencentManager instance. The callback gets the raw response
 * only when the request reports no error.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;

public class TencentPlatformAPI : MonoBehaviour
{
	static private readonly string QQ_PROFILE_URL = "http://msdk.qq.com/relation/qqprofile/";
	static private readonly string QQ_FRIENDS_URL = "http://msdk.qq.com/relation/qqfriends_detail/";
	static private readonly string QQ_GAME_CENTER_URL	= "http://gamecenter.qq.com/game/";
	
	static private readonly string WX_PROFILE_URL = "http://msdk.qq.com/relation/wxprofile/";
	static private readonly string WX_FRIENDS_URL = "http://msdk.qq.com/relation/wxfriends_profile";
	static private readonly string WX_GAME_CENTER_URL = "https://api.weixin.qq.com/game/";

	private static TencentPlatformAPI _instance;

	/// <summary>
	/// CallBackAction is never called when the login data is missing, the registration type is not
	/// qq or wechat, or the request fails. QQ sends openid and appid in the body, while WeChat
	/// sends a one-element openids array.
	/// </summary>
	public static void GetTencentProfile( Action<TencentProfile> CallBackAction) {
		TencentLoginData tencentLoginData = TencentManager.GetInstance().TC_GetLoginData();
		if (tencentLoginData == null) {
			Debug.LogWarning("Login Data expired during get profile.");
			return;
		}
		Hashtable bodyParam = new Hashtable();
		bodyParam.Add("accessToken", tencentLoginData.openKey);

		string url = string.Empty;
		if (Game.runtimeData.registrationType == "qq") {
			url = QQ_PROFILE_URL;
			bodyParam.Add ("openid", tencentLoginData.openId);
			bodyParam.Add ("appid", TencentManager.TC_GetAppID());
		} 
		else if (Game.runtimeData.registrationType == "wechat") {
			List<string> openidList = new List<string>();
			url = WX_PROFILE_URL;
			openidList.Add(tencentLoginData.openId);
			bodyParam.Add("openids", openidList.ToArray());
		} 
		else {
			return;
		}
		
		Dictionary<string, object> postParams = GetPostParam (tencentLoginData); 
		string fullUrl = URLRequest.getFullURL (url, postParams);
		// The login data is already known to be non-null here. The openId is captured so the
		// parsed profile, which ParseProfileJson leaves without one, carries the player's id.
		string openId = tencentLoginData != null ? tencentLoginData.openId : string.Empty;

		TencentManager.GetInstance().StartCoroutine( TencentURLRequeset(fullUrl, bodyParam, (string respondJson) => {
			TencentProfile profile = TencentPlatformJSON.ParseProfileJson (respondJson);
			profile.openId = openId;
			CallBackAction (profile);
		}));
	}
	
	/// <summary>
	/// Both platforms put openid in the body, and QQ also adds appid. The callback receives one
	/// TencentProfile per friend entry.
	/// </summary>
	public static void GetTencentFriendsProfile( Action<List<TencentProfile>> CallBackAction) {
		string url = string.Empty;
		
		TencentLoginData tencentLoginData = TencentManager.GetInstance().TC_GetLoginData();
		if (tencentLoginData == null) {
			Debug.LogWarning("Login Data expired during get friends profile.");
			return;
		}
		Hashtable bodyParam = new Hashtable();
		bodyParam.Add("accessToken", tencentLoginData.openKey);
		if (Game.runtimeData.registrationType == "qq") {
			url = QQ_FRIENDS_URL;
			bodyParam.Add ("openid", tencentLoginData.openId);
			bodyParam.Add ("appid", TencentManager.TC_GetAppID());
		} 
		else if (Game.runtimeData.registrationType == "wechat") {
			url = WX_FRIENDS_URL;
			bodyParam.Add ("openid", tencentLoginData.openId);
		} 
		else {
			return;
		}
		
		Dictionary<string, object> postParams = GetPostParam (tencentLoginData); 
		string fullUrl = URLRequest.getFullURL (url, postParams);
		
		TencentManager.GetInstance().StartCoroutine( TencentURLRequeset(fullUrl, bodyParam, (string respondJson) => {
			List<TencentProfile> profileList = TencentPlatformJSON.ParseFriendProfileJson(respondJson);
			CallBackAction(profileList);
		}));
	}

	/// <summary>
	/// Only MAX_SINGLE_ATK maps to a type, 3, and every other board sends -1. The days value stays
	/// 0 and is sent as expires. QQ carries all fields in the query with an empty body; WeChat puts
	/// openid, score and expires in the body with only access_token in the query. The response is
	/// only logged.
	/// </summary>
	public static void GameCenterReportScore(GameCenter.LeaderBoard leaderBoard, long score) {
		string url = string.Empty;
		Hashtable bodyParam = new Hashtable();
		
		TencentLoginData tencentLoginData = TencentManager.GetInstance().TC_GetLoginData();

		if (tencentLoginData == null) {
			Debug.LogWarning("Login Data expired during report score.");
			return;
		}

		int days = 0;
		int type = -1;
		switch (leaderBoard) {
		case GameCenter.LeaderBoard.MAX_SINGLE_ATK:
			type = 3;
			break;
		default:
			break;
		}
		
		// Score reporting builds its own query here rather than using GetPostParam.
		Dictionary<string, object> queryParams = new Dictionary<string, object>();
		queryParams.Add("access_token", tencentLoginData.openKey);
		if (Game.runtimeData.registrationType == "qq") {
			url = QQ_GAME_CENTER_URL + "rp_achieve";

			queryParams.Add("appid", TencentManager.TC_GetAppID());
			if (tencentLoginData != null)
				queryParams.Add("openid", tencentLoginData.openId);
			queryParams.Add("data", score);
			queryParams.Add("type", type);
			queryParams.Add("expires", days);
		} 
		else if (Game.runtimeData.registrationType == "wechat") {
			url = WX_GAME_CENTER_URL + "score";
			bodyParam.Add("openid", tencentLoginData.openId);
			bodyParam.Add("score", score);
			bodyParam.Add("expires", days);
		} 
		else {
			return;
		}
		string fullUrl = URLRequest.getFullURL (url, queryParams);
		
		TencentManager.GetInstance().StartCoroutine( TencentURLRequeset(fullUrl, bodyParam, (string respondJson) => {
			Debug.Log("Respond: " + respondJson);
		}));
	}

	/// <summary>
	/// The signature is the MD5 of the app key followed by the current timestamp string; for
	/// example, key K and timestamp 1000 hash "K1000". The same timestamp, appid and openid are
	/// sent with it.
	/// </summary>
	private static Dictionary<string, object> GetPostParam(TencentLoginData tencentLoginData) {
		Dictionary<string, object> postParams = new Dictionary<string, object>();
		string appId = TencentManager.TC_GetAppID();
		string timestamp = Watchdog.GetTimeStamp().ToString();
		string raw_sig = TencentManager.TC_GetAppKey() + timestamp;
		string md5Sig = Encryption.MD5(raw_sig);
		
		postParams.Add("timestamp", timestamp);
		postParams.Add("appid", appId);
		postParams.Add("sig", md5Sig);
		postParams.Add("openid", tencentLoginData.openId);
		postParams.Add("encode", "1");
		return postParams;
	}
	
	/// <summary>
	/// Encodes the hashtable as JSON and sends it as a UTF-8 body; supplying a body makes the WWW
	/// request a POST.
	/// </summary>
	private static IEnumerator TencentURLRequeset(string url, Hashtable bodyParam, Action<string> callbackAction) {
		string encodedBody = MiniJSON.jsonEncode (bodyParam);
		Hashtable postHeader = new Hashtable();
		postHeader.Add("Content-Type", "text/json");
		postHeader.Add("Content-Length", encodedBody.Length);
		byte[] body = System.Text.Encoding.UTF8.GetBytes (encodedBody);
		
		WWW www = new WWW(url, body, postHeader);
		yield return www;

		// On any error text, the warning is logged and the coroutine ends without invoking the
		// callback.
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogWarning("Tencent request failed: " + www.error);
			yield break;
		}

		if (callbackAction != null)
			callbackAction.Invoke (www.text);
	}
}
