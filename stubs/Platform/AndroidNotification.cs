// Stand-in for Prime31's Android push-notification plugin: there is no push service here, so registering yields an empty id.
using UnityEngine;

namespace Prime31
{
	public static class AndroidNotification
	{
		public static void Register()
		{
			AndroidNotificationManager.registerationId = string.Empty;
			Debug.Log("AndroidNotification: registered for push with an empty id (no push service)");
		}
	}

	public static class AndroidNotificationManager
	{
		public static string registerationId;
	}
}
