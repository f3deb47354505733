/*
 * A plain holder of session, token and channel strings from a login.
 */
using UnityEngine;

public class TencentLoginData
{
	public string openId;
	public string openKey;
	public string payToken;
	public string pf;
	public string pfKey;
	public string sessionType;
	public string sessionId;
	public string channelId;

}
