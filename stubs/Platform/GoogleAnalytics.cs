// Stand-in for the Google Analytics plugin: holds the tracking settings; a commit only logs.
using UnityEngine;

namespace Google
{
	public static class Analytics
	{
		public static string trackingCode = string.Empty;
		public static string domain = string.Empty;

		public static void Commit()
		{
			if (trackingCode != string.Empty)
				Debug.Log("Google.Analytics: commit for " + trackingCode + " not sent (no analytics service)");
		}
	}
}
