using System.Collections.Generic;

using UnityEngine;

// The strings Locale.t looks up: lines of "KEY=text" (with "\n" for a line break) in Resources/SimpleLocale.
// A key with no string gives string.Empty, and Locale.t then shows the key itself.
public class SimpleLocale
{
    private static Dictionary<string, string> strings;

    public static string GetString(string key)
    {
        if (strings == null)
        {
            strings = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("SimpleLocale").text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0) strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
        string value;
        return strings.TryGetValue(key, out value) ? value : string.Empty;
    }
}
