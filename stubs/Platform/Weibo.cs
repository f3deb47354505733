// Stand-in for the Weibo sign-in plugin (WeiboConnect, WeiboManager): there is no Weibo here, so sign-in always fails.
using System;
using UnityEngine;

public static class WeiboConnect
{
	public static void Init(string appId, string appSecret)
	{
		Debug.Log("WeiboConnect: init (no Weibo on this machine)");
	}

	public static void Login(string redirectUri)
	{
		// Fails inside this call; the real plugin reports later.
		WeiboManager.RaiseLoginFail();
	}
}

public static class WeiboManager
{
	#pragma warning disable 414 // never raised: sign-in cannot succeed here
	public static event Action<string> onLoginSuccess;
	public static event Action onLoginFail;

	public static void ResetEvents()
	{
		onLoginSuccess = null;
		onLoginFail = null;
	}

	internal static void RaiseLoginFail()
	{
		if (onLoginFail != null)
			onLoginFail();
	}
}
