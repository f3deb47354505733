/*
 * String and int values live in two dictionaries of a lazily created single instance, and the
 * static setters change only memory. GetString reads memory first and PlayerPrefs second. SaveAll
 * copies both dictionaries into PlayerPrefs and flushes them.
 */
using System.Collections.Generic;
using UnityEngine;

// Holds the managers' saved values in memory and writes them to PlayerPrefs on SaveAll
// (MainController calls it when the app pauses or quits).
public class MPlayerPrefManager
{
	private static MPlayerPrefManager _instance = null;

	private Dictionary<string, string> _strings = new Dictionary<string, string>();
	private Dictionary<string, int> _ints = new Dictionary<string, int>();

	public static MPlayerPrefManager GetInstance()
	{
		if (_instance == null)
			_instance = new MPlayerPrefManager();
		return _instance;
	}

	public static void ReleaseInstance()
	{
		// Any value set since the last SaveAll is dropped; the next GetInstance starts with empty
		// dictionaries.
		_instance = null;
	}

	public static void SetString(string key, string value)
	{
		GetInstance()._strings[key] = value;
	}

	public static void SetInt(string key, int value)
	{
		GetInstance()._ints[key] = value;
	}

	public static string GetString(string key, string defaultValue)
	{
		string value;
		// A key not set in this instance reads back what an earlier SaveAll stored in PlayerPrefs.
		return GetInstance()._strings.TryGetValue(key, out value) ? value : PlayerPrefs.GetString(key, defaultValue);
	}

	public void SaveAll()
	{
		foreach (KeyValuePair<string, string> item in _strings)
			PlayerPrefs.SetString(item.Key, item.Value);
		foreach (KeyValuePair<string, int> item in _ints)
			PlayerPrefs.SetInt(item.Key, item.Value);
		// Writes the copied prefs to disk at once.
		PlayerPrefs.Save();
	}
}
