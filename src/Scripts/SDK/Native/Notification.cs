/*
 * Wraps push and local notifications: Register starts Android registration, token exposes the
 * resulting registration id, and Listen passes that id with fixed badge, alert and sound flags to
 * subscribers. Local notifications are keyed by the hash of their message text, so scheduling and
 * cancelling must use the same string.
 */
using System;
using Prime31;

namespace Native
{
	public class Notification
	{
		public static event Action<string, bool, bool, bool> onReceivedRemoteNotificationToken;

		/// <summary>
		/// Yields an empty string, never null, while no registration id is available.
		/// </summary>
		public static string token
		{
			get
			{
				if (AndroidNotificationManager.registerationId != null)
				{
					return AndroidNotificationManager.registerationId;
				}
				return string.Empty;
			}
		}

		public static bool badge = false;
		public static bool alert;
		public static bool sound;
		
		public static void Register()
		{
			Watchdog.Log("Native.Notification :: Register()");

			AndroidNotification.Register();
		}

		public static void Unregister()
		{ 
		}

		public static void Listen()
		{
			// Does nothing until both a registration id and a subscriber exist, so calling it
			// early has no effect.
			if (token != string.Empty && onReceivedRemoteNotificationToken != null)
			{
        if (token != string.Empty)
        {
          badge = false;
          alert = true;
          sound = true;
        }
				onReceivedRemoteNotificationToken(token, badge, alert, sound);
			}
		}

		public static void ScheduleLocalNotification(string message, DateTime timeToShow)
		{
      Watchdog.LogWarning("*** Scheduled Notification with message : " + message + " ( " + timeToShow.ToShortDateString() + " " + timeToShow.ToShortTimeString() + " UTC )");

      if (DateTime.Compare(timeToShow, Common.UtcNow) <= 0)
      {
        Watchdog.LogWarning("Notification has not been scheduled due to time is ealier than this moment.");
        return ;
      }

      // Times from 01:00 up to 06:59 local time are dropped without a warning; for example 03:30
      // local is skipped while 07:00 is scheduled.
      if (timeToShow.ToLocalTime().Hour >= 1 && timeToShow.ToLocalTime().Hour < 7)
      {
        return ;
      }

      // The message hash is the notification id, so two notifications with the same text share one
      // id.
      NativePlugins.NotificationSchedule(message.GetHashCode(), message, timeToShow);
		}

		public static void CancelLocalNotification(string message)
		{
      NativePlugins.NotificationCancel(message.GetHashCode());
		}

		public static void CancelAllLocalNotifications()
		{
			NativePlugins.NotificationCancelAll();
		}
	}
}
