/*
 * Formats a count with a singular or plural word taken from a semicolon-split format string, and
 * orders seven-day reward entries ascending by nthDay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameJSON;

public class PluralFormatProvider : IFormatProvider, ICustomFormatter
{
    public PluralFormatProvider()
    {
    }
    
    public object GetFormat(Type formatType)
    {
        return this;
    }

    public string Format(string format, object arg, IFormatProvider formatProvider)
    {
        string[] readyList = format.Split(';');
        // An arg of 1 picks the first form and any other value picks the second, so the format
        // "day;days" with 3 gives "3 days".
        int index = (int)arg == 1 ? 0 : 1;
        return (int)arg + " " + readyList[index];
    }
}


public class SevenDayRewardSortByDay : System.Collections.IComparer
{
    public SevenDayRewardSortByDay()
    {
    }

    int System.Collections.IComparer.Compare(object x, object y)
    {
        return ((GameJSON.SevenDaysRewards)x).nthDay - ((GameJSON.SevenDaysRewards)y).nthDay;
    }
}
