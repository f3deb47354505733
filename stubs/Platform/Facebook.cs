// Stand-in for Prime31's Facebook plugin (Facebook, FacebookAndroid, FacebookManager): there is no Facebook here, so no session ever opens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		/// <summary>
		/// Unlike the real plugin, which sends a Graph API request, this stub calls back at once
		/// with a not-signed-in error and a null result.
		/// </summary>
		public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			completionHandler(FacebookAndroid.NotSignedIn, null);
		}
	}

	public static class FacebookAndroid
	{
		internal const string NotSignedIn = "not signed in";

		public static void init(bool printDebug)
		{
			Debug.Log("FacebookAndroid: init (no Facebook on this machine)");
		}

		public static bool isSessionValid()
		{
			return false;
		}

		public static void login()
		{
			FacebookManager.RaiseLoginFailed(NotSignedIn);
		}

		public static void logout()
		{
		}

		public static string getAccessToken()
		{
			return string.Empty;
		}

		public static void showDialog(string method, Dictionary<string, string> parameters)
		{
			Debug.Log("FacebookAndroid: dialog '" + method + "' not shown: " + NotSignedIn);
		}
	}

	public static class FacebookManager
	{
		#pragma warning disable 414 // never raised: sign-in cannot succeed here
		public static event Action sessionOpenedEvent;
		public static event Action<string> loginFailedEvent;

		public static void ResetEvents()
		{
			sessionOpenedEvent = null;
			loginFailedEvent = null;
		}

		internal static void RaiseLoginFailed(string error)
		{
			if (loginFailedEvent != null)
				loginFailedEvent(error);
		}
	}
}
