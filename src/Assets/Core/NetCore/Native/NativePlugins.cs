// The game's wrapper of the device's native plug-in. The device part is a stand-in: free space from the file system, no operator, not rooted, notifications recorded in a list and logged.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

public class NativePlugins
{
    public class LocalNotification
    {
        public int id;
        public string message;
        public DateTime time;
    }

    public static List<LocalNotification> notifications = new List<LocalNotification>();

    // Megabytes free on the drive that holds path.
    public static double GetAvailableSpace(string path)
    {
        return new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace / (1024.0 * 1024.0);
    }

    public static string GetOperatorName()
    {
        return string.Empty;
    }

    public static bool IsRooted()
    {
        return false;
    }

    // Comma-separated names of the running apps.
    public static string GetRunningProcess()
    {
        return Process.GetCurrentProcess().ProcessName;
    }

    public static void NotificationSchedule(int id, string message, DateTime time)
    {
        NotificationCancel(id);
        notifications.Add(new LocalNotification { id = id, message = message, time = time });
    }

    public static void NotificationCancel(int id)
    {
        notifications.RemoveAll(n => n.id == id);
    }

    public static void NotificationCancelAll()
    {
        notifications.Clear();
    }

    public static void NotificationCommit()
    {
        Watchdog.Log("[NativePlugins] " + notifications.Count + " local notification(s) scheduled");
        foreach (LocalNotification n in notifications)
        {
            Watchdog.Log("[NativePlugins]   " + n.time.ToString("u") + " #" + n.id + " " + n.message);
        }
    }

    public static void OpenUrl(string url, Action onComplete, int closeButtonDelay, int closeButtonGesture)
    {
        Watchdog.Log("[NativePlugins] web view: " + url);
        onComplete();
    }

    public static void Chat(string url)
    {
        Watchdog.Log("[NativePlugins] chat web view: " + url);
    }

    public static void StoreUserInformation(string uid, string name, int monsterId, int stamina, int maxStamina, int timeStamp, int rechargeTimeStamp, int timeZone)
    {
        Watchdog.Log("[NativePlugins] user " + uid + " (" + name + "): stamina " + stamina + "/" + maxStamina + ", recharged at " + rechargeTimeStamp);
    }
}
