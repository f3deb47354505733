// Stand-in for the InMobi ad tracker: install reports only log.
using UnityEngine;

namespace InMobi
{
	public static class AdTracker
	{
		public static void ReportInstall(string appId)
		{
			Debug.Log("InMobi.AdTracker: install report for app " + appId + " not sent (no ad service)");
		}
	}
}
