using System;
using System.Collections.Generic;
using UnityEngine;

public class Watchdog
{
	const int keptLines = 200;
	static readonly Queue<string> lines = new Queue<string>();
	static readonly Dictionary<string, float> timers = new Dictionary<string, float>();
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static void Log(object message)
	{
		Keep("LOG", message);
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Keep("WARNING", message);
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Keep("ERROR", message);
		Debug.LogError(message);
	}

	public static void LogException(Exception ex)
	{
		Keep("EXCEPTION", ex);
		Debug.LogException(ex);
	}

	static void Keep(string type, object message)
	{
		if (lines.Count == keptLines) lines.Dequeue();
		lines.Enqueue("[" + Time.time.ToString("0.000") + "][" + type + "] " + message);
	}

	// The recent log lines, for crash reports; clear empties the kept log.
	public static string Flush(bool clear)
	{
		string text = string.Join("\n", lines.ToArray());
		if (clear) lines.Clear();
		return text;
	}

	// Seconds since the Unix epoch on the device clock; Common adds the server offset where it is needed.
	public static int GetTimeStamp()
	{
		return (int)(DateTime.UtcNow - epoch).TotalSeconds;
	}

	public static DateTime GetDateTime(int timeStamp)
	{
		return epoch.AddSeconds(timeStamp);
	}

	public static void SetTimer(string name)
	{
		timers[name] = Time.realtimeSinceStartup;
	}

	// Seconds since SetTimer(name), or since launch for a timer never set (such as "AppLaunch").
	public static float ReadTimer(string name, bool remove = false)
	{
		float start;
		timers.TryGetValue(name, out start);
		float elapsed = Time.realtimeSinceStartup - start;
		if (remove) timers.Remove(name);
		Log("[Watchdog] Timer " + name + ": " + elapsed.ToString("0.000") + "s");
		return elapsed;
	}
}
