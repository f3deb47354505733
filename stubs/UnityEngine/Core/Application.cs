// Stand-in for UnityEngine's Application (an Android player whose levels are the host's scene set-ups) and Debug (lines to Host.Log).
using System;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static string persistentDataPath { get { return Host.DataPath; } }
		/// <summary>
		/// Always Android here, while Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		/// <summary>
		/// Fixed at local-network reachability, whereas Unity reports the device's current
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return true; } }

		public static void LoadLevel(string name) { Host.Queue(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.Queue(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.Queue(name, true); }

		/// <summary>
		/// Only logs the address, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		public static void Quit()
		{
			Host.QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void RegisterLogCallbackThreaded(LogCallback handler) { Host.LogCallback = handler; }
	}

	public static class Debug
	{
		// A development build (the host's setting), as Unity's "Development Build" option makes it.
		public static bool isDebugBuild { get { return Host.DevelopmentBuild; } }

		public static void Log(object message) { Host.Write(LogType.Log, message, ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Host.Write(LogType.Warning, message, ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Host.Write(LogType.Error, message, ""); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Host.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}
}
