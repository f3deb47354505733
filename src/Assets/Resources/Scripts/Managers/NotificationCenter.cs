/*
 * Keeps a local list of pending device notifications and pushes it to the platform only on commit.
 * ScheduleNotification and the Unschedule methods edit the list. _Commit cancels every native
 * notification, schedules each list entry through the virtual native hooks, then commits. The base
 * hooks do nothing, and GetInstance always creates NotificationCenterAndroid, which forwards them
 * to NativePlugins. As an observer, it commits or cancels everything when login completes or the
 * notificationOn setting changes, following Game.Config.notificationOn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using OBDEZA;

public class NotificationCenter : MonoBehaviour, IManager, OBDEZA.IMNotificationObserver
{
    public enum Type
    {
        FullStamina = 0,
        InstantBattle = 1,
        CustomMessage = 2,
        ContinuousLoginRewardAlarm = 3,
    }

    protected class NotificationData
    {
        public Type type;
        public string message;
        public DateTime time;

        /// <summary>
        /// Local 에서 내부 상태를 제어하기 위한 플래그
        /// </summary>
        public bool isLocal = true;
    }

    /// <summary>
    /// These are pending entries; nothing here reaches the device until _Commit runs.
    /// </summary>
    private List<NotificationData> _localNotifications;

    private static NotificationCenter _instance = null;
    public static NotificationCenter GetInstance()
    {
        if (_instance != null)
            return _instance;

       	GameObject go = MainController.GetInstance().GetRoot();
		go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

        // The Android subclass is added even though the field has the base type, so the virtual
        // native calls go to NativePlugins.
        _instance = (NotificationCenter)go.AddComponent<NotificationCenterAndroid>();

        // Init cancels all native notifications, so nothing scheduled in an earlier session stays
        // on the device until the next commit.
        OBDEZA.MNotificationController.Instance().RegisterObserver(_instance, OBDEZA.MNotificationIndex.GameSetting_Updated);
        OBDEZA.MNotificationController.Instance().RegisterObserver(_instance, OBDEZA.MNotificationIndex.GameFlow_API_UserLoginCompleted);
        _instance.Init();

        MainController.GetInstance().AddLogic(_instance);

        return _instance;
    }

    public static void ReleaseInstance()
    {
        OBDEZA.MNotificationController.Instance().UnregisterObserver(_instance);
        if (_instance != null)
        {
            Destroy(_instance);
        }
        _instance = null;
    }
    #region IManager methods

    public System.Type ClassType()
    {
        return typeof(NotificationCenter);
    }

    public void SaveAllToDisk()
    {

    }

    public void LoadAllFromDisk()
    {

    }

    public void MUpdate(float deltaTime)
    {

    }

    public MainController.Flag GetFlag()
    {
        return MainController.Flag.kFlag_None;
    }
    #endregion	

    public void Init()
    {
        _localNotifications = new List<NotificationData>(10);

        _NativeCancelAllNotification();
    }

    void Start()
    {


    }

    public void ScheduleNotification(string message, DateTime time, Type type)
    {
        Watchdog.Log("ScheduleNotification: " + message + " time = [" + time.ToShortDateString() + ", " + time.ToShortTimeString() + "]");

        // Times are compared against Common.UtcNow and logged as UTC by the Android hook. A time
        // equal to now or earlier is rejected with a warning.
        if (DateTime.Compare(time, Common.UtcNow) <= 0)
        {
            Watchdog.LogWarning("Notification has not been scheduled due to time is ealier than this moment.");
            return;
        }

        // Times from 01:00 to 06:59 local time are dropped without a log. For example, a local
        // hour of 3 returns here, while 07:00 is kept.
        if (time.ToLocalTime().Hour >= 1 && time.ToLocalTime().Hour < 7)
        {
            return;
        }

        NotificationData data = new NotificationData();
        data.message = message;
        data.time = time;
        data.type = type;

        _localNotifications.Add(data);
    }

    public void UnscheduleNotificationsWithType(Type type)
    {
        for (int idx = 0; idx < _localNotifications.Count; ++idx)
        {
            NotificationData data = _localNotifications[idx];
            if (data.type == type)
            {
                _localNotifications.RemoveAt(idx);
                // Stepping idx back re-checks the slot the next item shifted into. For types [A,
                // A, B], removing A deletes index 0, then checks index 0 again and deletes the
                // second A.
                --idx;
            }
        }
    }

    void UnscheduleNotificationsWithMessage(string message)
    {
        for (int idx = 0; idx < _localNotifications.Count; ++idx)
        {
            NotificationData data = _localNotifications[idx];
            if (data.message.Equals(message))
            {
                _localNotifications.RemoveAt(idx);
                --idx;
            }
        }
    }

    public void UnscheduleAllNotification()
    {
        _localNotifications.Clear();
    }

    public void Commit()
    {
        _Commit();
    }

    private void _Commit()
    {
        Watchdog.LogWarning(" Commit all notification: count = " + _localNotifications.Count);

        // Cancelling first makes the device match the local list exactly, with no duplicates left
        // from an earlier commit.
        _NativeCancelAllNotification();

        foreach (var notificationData in _localNotifications)
        {
            Watchdog.LogWarning(" notification = " + notificationData.message);
            _NativeScheduleNotification(notificationData);
        }

        _NativeCommit();
    }

    protected virtual void _NativeScheduleNotification(NotificationData notification)
    {
    }

    protected virtual void _NativeCommit()
    {
    }

    protected virtual void _NativeCancelAllNotification()
    {
    }

    public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object sender = null, object userInfo = null)
    {
        // Login completion reapplies the list only when notifications are enabled. Otherwise every
        // native notification is cancelled, while the local list is kept for a later commit.
        if (notificationID == OBDEZA.MNotificationIndex.GameFlow_API_UserLoginCompleted)
        {
            if (Game.Config.notificationOn == true)
            {
                _Commit();
            }
            else
            {
                _NativeCancelAllNotification();
            }
        }
        else if(notificationID == OBDEZA.MNotificationIndex.GameSetting_Updated)
        {
            // userInfo carries the name of the changed setting as a string. Only "notificationOn"
            // triggers a commit or a cancel.
            string updateTarget = (string)userInfo;
            if(updateTarget.Equals("notificationOn") == true)
            {
                if (Game.Config.notificationOn == true)
                {
                    _Commit();
                }
                else
                {
                    _NativeCancelAllNotification();
                }
            }
        }
    }
}

public class NotificationCenterAndroid : NotificationCenter
{
    #region override functions
    protected override void _NativeScheduleNotification(NotificationData notificationData)
    {
        DateTime time = notificationData.time;
        string message = notificationData.message;
        Type type = notificationData.type;

        Watchdog.LogWarning("*** Scheduled Notification with message : " + message + " ( " + time.ToShortDateString() + " " + time.ToShortTimeString() + " UTC )");

        // The id is the hash of the message plus the time text, so the same message at the same
        // time gives the same id within a run.
        string noticeKey = message + time.ToString();
        NativePlugins.NotificationSchedule(noticeKey.GetHashCode(), message, time);
    }

    protected override void _NativeCommit()
    {
        NativePlugins.NotificationCommit();
    }

    protected override void _NativeCancelAllNotification()
    {
        Debug.Log("_NativeCancelAllNotification START!!!!");
        NativePlugins.NotificationCancelAll();
    }
    #endregion
}
