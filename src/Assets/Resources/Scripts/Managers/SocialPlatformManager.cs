// The game's wrapper of the social network (QQ / WeChat friends and icons). The network part is a stand-in that reports not signed in.
using System.Collections.Generic;
using System.Linq;
using OBDEZA;

public class SocialPlatformManager
{
	private static SocialPlatformManager _instance = null;

	private Dictionary<int, SN.UserInfo> _users = new Dictionary<int, SN.UserInfo>();

	public static SocialPlatformManager GetInstance()
	{
		if (_instance == null)
			_instance = new SocialPlatformManager();
		return _instance;
	}

	// Links a game uid to its social network id; a player with no network id has no mapping.
	public SN.UserInfo AddUserMapping(int uid, string snid)
	{
		if (string.IsNullOrEmpty(snid))
			return null;
		SN.UserInfo info;
		if (!_users.TryGetValue(uid, out info))
			_users[uid] = info = new SN.UserInfo { uid = uid };
		info.snid = snid;
		return info;
	}

	public SN.UserInfo GetUserInfoByUid(int uid)
	{
		SN.UserInfo info;
		return _users.TryGetValue(uid, out info) ? info : null;
	}

	public SN.UserInfo GetUserInfoByIconLocalCacheUrl(string url)
	{
		return _users.Values.FirstOrDefault(info => info.iconLocalCacheUrl == url);
	}

	// Would ask the network for the mapped players' profiles (nicknames, friendship, icons); then reloads the icons.
	public void UpdateIMProfilesAndReloadUserIcons(int retryCount)
	{
		Watchdog.Log("[SocialPlatformManager] not signed in to the social network: " + _users.Count + " profile(s) not updated");
		BatchReloadUserIcons();
	}

	// Reloads each icon found in the local cache and tells the views (SN_IconDownloadCompleted with its path).
	public void BatchReloadUserIcons()
	{
		foreach (SN.UserInfo info in _users.Values.Where(info => info.IsIconCacheExist()).ToList())
		{
			info.ReloadIcon();
			MNotificationController.Instance().PostNotification(MNotificationIndex.SN_IconDownloadCompleted, this, info.iconLocalCacheUrl);
		}
	}
}
