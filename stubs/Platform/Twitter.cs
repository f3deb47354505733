// Stand-in for Prime31's Twitter plugin (TwitterAndroid, TwitterAndroidManager): there is no Twitter here, so sign-in always fails.
using System;
using UnityEngine;

namespace Prime31
{
	public static class TwitterAndroid
	{
		public static void init(string consumerKey, string consumerSecret)
		{
			Debug.Log("TwitterAndroid: init (no Twitter on this machine)");
		}

		/// <summary>
		/// Unlike the real plugin, this stub shows no dialog and raises the login-failed event at
		/// once.
		/// </summary>
		public static void showLoginDialog()
		{
			TwitterAndroidManager.RaiseLoginFailed("not signed in");
		}

		public static void logout()
		{
		}
	}

	public static class TwitterAndroidManager
	{
		#pragma warning disable 414 // never raised: sign-in cannot succeed here
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;

		public static void ResetEvents()
		{
			loginSucceededEvent = null;
			loginFailedEvent = null;
		}

		internal static void RaiseLoginFailed(string error)
		{
			if (loginFailedEvent != null)
				loginFailedEvent(error);
		}
	}
}
