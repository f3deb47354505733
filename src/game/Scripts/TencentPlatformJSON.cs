/*
 * Turns QQ or WeChat relation responses into TencentProfile objects, choosing the response shape
 * by Game.runtimeData.registrationType; anything other than "qq" is read as WeChat. The nested
 * classes mirror the JSON fields that JsonFx fills by name. Avatar URLs are built from the
 * returned picture base plus a size suffix: 100 for QQ friends and 96 for WeChat.
 */
using UnityEngine;
using System.Collections.Generic;

public class TencentPlatformJSON {

	/// <summary>
	/// QQ takes picture100 as is. WeChat reads only the first entry of lists, and an empty list
	/// leaves an empty nickname and a null profileUrl. The openId is not set here.
	/// </summary>
	public static TencentProfile ParseProfileJson(string wwwText) {
		TencentProfile profile = new TencentProfile();

		if (Game.runtimeData.registrationType == "qq") {
			TencentQQProfileInfo profileInfo = JsonFx.Json.JsonReader.Deserialize<TencentQQProfileInfo>(wwwText);
			profile.nickName = profileInfo.nickName;
			profile.profileUrl = profileInfo.picture100;
		} else {
			TencentWXProfileInfo profileList = JsonFx.Json.JsonReader.Deserialize<TencentWXProfileInfo>(wwwText);
			if (profileList.lists.Length > 0) {
				// A slash is added only when the base does not already end in one, so "img/abc"
				// and "img/abc/" both become "img/abc/96".
				string resolution = "96";
				if (!string.IsNullOrEmpty(profileList.lists[0].picture) && !profileList.lists[0].picture.EndsWith("/"))
					resolution = "/" + resolution;

				profile.nickName = profileList.lists[0].nickName;
				profile.profileUrl = profileList.lists[0].picture + resolution;
			} else {
				profile.nickName = string.Empty;
			}
		}

		return profile;
	}
	
	/// <summary>
	/// Returns one profile per element of lists, in response order, so an empty list gives an empty
	/// result. QQ entries build the URL from figureurl_qq with the 100 suffix, and WeChat entries
	/// from picture with 96.
	/// </summary>
	public static List<TencentProfile> ParseFriendProfileJson(string wwwText) {
		List<TencentProfile> profileList = new List<TencentProfile>();

		if (Game.runtimeData.registrationType == "qq") {
			TencentQQFriendProfileInfo profileInfo = JsonFx.Json.JsonReader.Deserialize<TencentQQFriendProfileInfo>(wwwText);
			foreach (var profile in profileInfo.lists) {
				string resolution = "100";
				if (!string.IsNullOrEmpty(profile.figureurl_qq) && !profile.figureurl_qq.EndsWith("/"))
					resolution = "/" + resolution;

				TencentProfile data = new TencentProfile();
				data.openId = profile.openid;
				data.nickName = profile.nickName;
				data.profileUrl = profile.figureurl_qq + resolution;

				profileList.Add(data);
			}
		} else {
			TencentWXFriendProfileInfo profileInfo = JsonFx.Json.JsonReader.Deserialize<TencentWXFriendProfileInfo>(wwwText);
			foreach (var profile in profileInfo.lists) {
				string resolution = "96";
				if (!string.IsNullOrEmpty(profile.picture) && !profile.picture.EndsWith("/"))
					resolution = "/" + resolution;

				TencentProfile data = new TencentProfile();
				data.openId = profile.openid;
				data.nickName = profile.nickName;
				data.profileUrl = profile.picture + resolution;

				profileList.Add(data);
			}
		}

		return profileList;
	}
	
	/// <summary>
	/// ParseProfileJson reads only nickName and picture100 from this shape.
	/// </summary>
	public class TencentQQProfileInfo {
		public int ret;
		public string msg = string.Empty;
		public int yellow_vip;
		public int yellow_vip_level;
		public int yellow_year_vip;
		public string nickName = string.Empty;
		public string gender = string.Empty;
		public string picture40 = string.Empty;
		public string picture100 = string.Empty;
	}
	
	/// <summary>
	/// The player's own WeChat profile arrives as an array; only lists[0] is used.
	/// </summary>
	public class TencentWXProfileInfo {
		public int ret;
		public string msg = string.Empty;
		public getLists[] lists;
		public string[] privilege;
		
		public class getLists {
			public int sex;
			public string nickName = string.Empty;
			public string picture = string.Empty;
			public string provice = string.Empty;
			public string city = string.Empty;
			public string openid = string.Empty;
		}
	}
	
	/// <summary>
	/// Each entry supplies openid, nickName and the figureurl_qq base used for the avatar URL.
	/// </summary>
	public class TencentQQFriendProfileInfo {
		public int ret;
		public string msg = string.Empty;
		public getLists[] lists;
		
		public class getLists {
			public string openid = string.Empty;
			public string nickName = string.Empty;
			public string gender = string.Empty;
			public string figureurl_qq = string.Empty;
		}	
	}
	
	/// <summary>
	/// Same shape as TencentWXProfileInfo, but for the friend list every entry is kept.
	/// </summary>
	public class TencentWXFriendProfileInfo {
		public int ret;
		public string msg = string.Empty;
		public getLists[] lists;
		public string[] privilege;
		
		public class getLists {
			public int sex;
			public string nickName = string.Empty;
			public string picture = string.Empty;
			public string provice = string.Empty;
			public string city = string.Empty;
			public string openid = string.Empty;
		}	
	}	
}
