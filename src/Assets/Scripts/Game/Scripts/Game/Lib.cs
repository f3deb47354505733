using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lib
{
    // Sets Time.timeScale to timeScale after returnTime seconds of real time (slow motion does not stretch it).
    public static IEnumerator TimeScale(float returnTime, float timeScale)
    {
        float end = Time.realtimeSinceStartup + returnTime;
        while (Time.realtimeSinceStartup < end) yield return null;
        Time.timeScale = timeScale;
    }

    // "a,b,c": the per-wave statistics as the gameplay report sends them.
    public static string ToString<T>(IEnumerable<T> values)
    {
        return string.Join(",", values);
    }
}
