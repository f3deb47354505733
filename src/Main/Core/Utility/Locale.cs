/*
 * Translates string keys through SimpleLocale, fills placeholders such as @num, and builds
 * pluralised relative-time text. The params overload pairs its arguments into a dictionary and
 * hands it to the dictionary overload, which translates first and then replaces each key. plural
 * and both dateDiff overloads end on that same path with a single @num entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;


using GameJSON;

public class Locale
{
    public Locale()
    {
    }

    public static string t(string str, params object[] args)
    {
        // Arguments must alternate key and value; an odd count logs and returns the literal
        // Trans_Error instead of translating.
        if ((args.Length % 2) != 0)
        {
            Watchdog.Log("Params Error");
            return "Trans_Error";
        }

        if (args.Length < 2)
            return t(str);
        
        // For example, t("KEY", "@num", 5) builds {"@num": "5"}; a repeated key makes
        // Dictionary.Add throw ArgumentException.
        Dictionary<string, string> F = new Dictionary<string, string>();

        for (int i = 0; i < args.Length; i ++, i++) {
            F.Add(args[i].ToString(), args[i+1].ToString());
        }

        return t(str, F);
    }

    public static string t(string str)
    {
        string lString = SimpleLocale.GetString(str);
        // A key with no translation, which gives an empty result, falls back to the key itself.
        return lString.Equals(string.Empty) ? str : lString;
    }
    
    public static string t(string str, Dictionary<string, string> args)
    {
        str = t(str);

        if (args.Count > 0)
        {
            foreach (KeyValuePair<string, string> item in args)
            {
                // Replacement is plain substring text applied in dictionary order, so a value that
                // contains a later key gets replaced again.
                str = str.Replace(item.Key, item.Value);
            }
        }
        return str;
    }

    public static string dateDiff(System.DateTime time1, System.DateTime time2 = new System.DateTime())
    {
        // A default DateTime means no second time was given, so the current UTC time is used; a
        // positive difference means time1 is later.
        time2 = time2 == new DateTime()?  System.DateTime.UtcNow : time2;

        TimeSpan diff = new System.TimeSpan(time1.Ticks - time2.Ticks);

        //day
        if (Mathf.Abs(diff.Days) >= 1)
        {
            // Only the largest whole unit is shown: a 90-minute gap has Days 0 and Hours 1, so it
            // reads as one hour via LABEL_78.
            return plural(diff.Days, "LABEL_79");
        }
        //hr
        else if (Mathf.Abs(diff.Hours) >= 1)
        {
            return plural(diff.Hours, "LABEL_78");
        }
        //min
        else
        {
            return plural(diff.Minutes, "LABEL_77");
        }
    }

    public static string dateDiff(long time1, long time2 = -1)
    {
        // -1 stands for now; both values are DateTime ticks of 100 ns each.
        time2 = time2 == -1? System.DateTime.UtcNow.Ticks : time2;

        TimeSpan diff = new System.TimeSpan(time1 - time2);

        //day
        if (Mathf.Abs(diff.Days) >= 1)
        {
            return plural(diff.Days, "LABEL_79");
        }
        //hr
        else if (Mathf.Abs(diff.Hours) >= 1)
        {
            return plural(diff.Hours, "LABEL_78");
        }
        //min
        else
        {
            return plural(diff.Minutes, "LABEL_77");
        }
    }

    public static string plural(int x, string key_singular, string key_plural = "")
    {
        Dictionary<string, string> p;
        
        // Without an explicit plural key, the singular key with _1 appended is used. The sign is
        // dropped, and only counts above 1 take the plural, so 0 and 1 are singular: plural(-3,
        // "LABEL_79") looks up LABEL_79_1 with @num set to 3.
        key_plural = key_plural == string.Empty ? key_singular + "_1" : key_plural;

        x = Mathf.Abs(x);

        p = new Dictionary<string, string>
            {
                { "@num", x.ToString() },
            };

        return t(x > 1 ? key_plural : key_singular, p);
    }
}
