// Stand-in for the Tapjoy ad plugin: nothing to connect to here, so calls only log.
using UnityEngine;

public static class TapjoyPlugin
{
	static bool logging;

	public static void EnableLogging(bool enable)
	{
		logging = enable;
	}

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		if (logging)
			Debug.Log("TapjoyPlugin: connect for app " + appId + " not made (no ad service)");
	}
}
