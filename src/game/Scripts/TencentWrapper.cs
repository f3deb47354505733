/*
 * Declares the Tencent login, share, payment, token and image calls as virtual methods; in this
 * class each does nothing or returns null or 0. GetInstance lazily creates one hidden GameObject
 * carrying a TencentWrapper component and calls Setup on it once. The Unity_ methods take
 * serialized string payloads and are empty here. Two non-virtual methods route share requests to
 * QQ, QZone, WeChat or WeChat Timeline by login type string and share type.
 */
using UnityEngine;
using System;

public class TencentWrapper : MonoBehaviour
{
	private static TencentWrapper _instance = null;

	/// <summary>
	/// The first call creates a hidden, non-editable GameObject named TencentWrapper; later calls
	/// return that same instance.
	/// </summary>
	public static TencentWrapper GetInstance() {
		if (_instance != null)
			return _instance;
	
		_instance = new GameObject("TencentWrapper") { hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable }.AddComponent<TencentWrapper>();
		_instance.Setup ();

		return _instance;
	}
	
	public virtual void Setup() {
	}

	/// <summary>
	/// Matching is exact and case-sensitive: "qq", "wechat" and "qqhall" map to their login types,
	/// and any other key gives NONE. A null key throws because Equals is called on it.
	/// </summary>
	public static TencentManager.TC_LoginType PlatformKeyToLoginType( string platformkey) {
		if (platformkey.Equals ("qq")) {
			return TencentManager.TC_LoginType.QQ;
		} else if (platformkey.Equals ("wechat")) {
			return TencentManager.TC_LoginType.WeChat;
		} else if (platformkey.Equals ("qqhall")) {
			return TencentManager.TC_LoginType.QQHALL;
		} else {
			return TencentManager.TC_LoginType.NONE;
		}
	}

	public virtual void Login(TencentManager.TC_LoginType type) {

	}

	public virtual void Logout() {
	}
	
	public virtual string GetChannelId() {
		return null;
	}

	public virtual string GetAppId() {
		return null;
	}
	
	public virtual string GetAppKey() {
		return null;
	}

	public virtual void ShareToQQ(string title, string description, string url, string iconUrl) {

	}
		
	public virtual void ShareToWeChat(string title, string description, string url, string iconUrl) {

	}
	
	public virtual void ShareToQZone(string title, string description, string url, string iconUrl) {
	
	}
	
	public virtual void ShareToWeChatTimeline(string title, string description, string url, string iconUrl) {
	}
	
	public virtual void ShareToWeChatTimelineWithPhoto(string title, string description, string url, byte[] imageData) {
	}
	
	/// <summary>
	/// TC_FRIEND_SHARE goes to the direct chat share, and TC_FRIEND_ZONE_SHARE goes to QZone or
	/// WeChat Timeline. Other login types, including "qqhall", and other share types do nothing.
	/// </summary>
	public void ShareToPlatform(string title, string description, string url, string iconUrl, string loginType, TencentManager.ShareType shareType) {
		if (loginType == "qq") {
			if (shareType == TencentManager.ShareType.TC_FRIEND_SHARE) {
				ShareToQQ(title, description, url, iconUrl);
			} else if (shareType == TencentManager.ShareType.TC_FRIEND_ZONE_SHARE) {
				ShareToQZone(title, description, url, iconUrl);
			}
		} else if (loginType == "wechat") {
			if (shareType == TencentManager.ShareType.TC_FRIEND_SHARE) {
				ShareToWeChat(title, description, url, iconUrl);
			} else if (shareType == TencentManager.ShareType.TC_FRIEND_ZONE_SHARE) {
				ShareToWeChatTimeline(title, description, url, iconUrl);
			}
		}
	}
	
	/// <summary>
	/// Only WeChat with TC_FRIEND_ZONE_SHARE passes the image on. A null loginType throws on
	/// Equals.
	/// </summary>
	public void ShareImageToPlatform(string title, string description, string url, byte[] imageData, string loginType, TencentManager.ShareType shareType) {
		if (loginType.Equals("qq")) {
			if (shareType == TencentManager.ShareType.TC_FRIEND_SHARE) {

			} else if (shareType == TencentManager.ShareType.TC_FRIEND_ZONE_SHARE) {

			}
		} else if (loginType.Equals("wechat")) {
			if (shareType == TencentManager.ShareType.TC_FRIEND_SHARE) {

			} else if (shareType == TencentManager.ShareType.TC_FRIEND_ZONE_SHARE) {
				ShareToWeChatTimelineWithPhoto(title, description, url, imageData);
			}
		}
	}

	public virtual int IsWeChatReady() {
		return 0;
	}

	public virtual int IsQQReady() {
		return 0;
	}

	public virtual void PurchaseProduct(string productId, int userLevel) {
	}

	public virtual TencentLoginData GetLoginDataWithoutCheckExpire() {
		return null;
	}

	public virtual TencentLoginData GetAccessToken() {
		return null;
	}

	public virtual TencentLoginData GetPayToken() {
		return null;
	}

	public virtual void RefreshToken(string key) {

	}
	
	public virtual void TersafeSetUserInfo(string platform) {
	}
	
	public virtual void SaveGifAsPngToFile(string filepath, byte[] imageData) {
	}
	
	public virtual void BatchDownloadImages(string[] urls, string[] filepaths) {
	}
	
	public virtual void Unity_GetLoginDataSuccess(string serializedData) {
	}
	
	public virtual void Unity_GetLoginDataFailWithError(string serializedData) {
	}
	
	public virtual void Unity_LoginSuccess(string serializedLoginData) {
	}
	
	public virtual void Unity_LoginFailWithError(string errorCode) {
	}
	
	public virtual void Unity_ShareSuccess(string key) {
	}
	
	public virtual void Unity_ShareFailWithError(string keyAndErrorCode) {
	}
	
	public virtual void Unity_SendTLogMessage(string message) {
	}
	
	public virtual void Unity_PurchaseSuccess() {
	}
	
	public virtual void Unity_PurchaseFailWithError(string errorCode) {
	}
	
	public virtual void Unity_DownloadImageCompleted(string filepath) {
	}
	
	public virtual void Unity_WakeupWithError(string errorCode) {
	}
	
}
