using System.IO;
using UnityEngine;

namespace SN
{
	// What the game knows of a player on the social network: the mapping of a game uid to a network id,
	// the names, and the icon kept in the local icon cache.
	public class UserInfo
	{
		public int uid;
		public string snid;
		public string name;
		public string nickname = string.Empty;
		public string iconUrlFromServer;
		public bool isPlatformFriend;

		private Texture2D _iconTexture;

		public string iconLocalCacheUrl
		{
			get { return Path.Combine(Application.persistentDataPath, "SNIcons", uid + ".png"); }
		}

		public bool IsIconCacheExist()
		{
			return File.Exists(iconLocalCacheUrl);
		}

		public Texture2D IconTexture
		{
			get
			{
				if (_iconTexture == null && IsIconCacheExist())
				{
					_iconTexture = new Texture2D(1, 1);
					_iconTexture.LoadImage(File.ReadAllBytes(iconLocalCacheUrl));
				}
				return _iconTexture;
			}
		}

		public void ReloadIcon()
		{
			_iconTexture = null;
		}
	}
}
