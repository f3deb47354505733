/*
 * Holds one player's or friend's open id, nickname and avatar URL.
 */
using UnityEngine;

public class TencentProfile
{
	public string openId = null;
	public string nickName = string.Empty;
	public string profileUrl = null;

}
