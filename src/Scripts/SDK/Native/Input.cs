/*
 * Static hub for hardware button presses: callers invoke BackPressed and the others, which log and
 * raise the matching event when it has subscribers. ResetListeners drops every subscriber of all
 * four events at once, so screens must subscribe again afterwards.
 */
using System;

namespace Native
{
	public class Input
	{
		public static event Action onBackPressed;
		public static event Action onHomePressed;
		public static event Action onMenuPressed;
		public static event Action onSearchPressed;

		public static void BackPressed()
		{
			Watchdog.Log("*** Native.Input.BackPressed ***");
			if(onBackPressed != null) {onBackPressed(); }
		}

		public static void HomePressed()
		{
			Watchdog.Log("*** Native.Input.HomePressed ***");
			if(onHomePressed != null) {onHomePressed(); }
		}

		public static void MenuPressed()
		{
			Watchdog.Log("*** Native.Input.MenuPressed ***");
			if(onMenuPressed != null) {onMenuPressed(); }
		}

		public static void SearchPressed()
		{
			Watchdog.Log("*** Native.Input.SearchPressed ***");
			if(onSearchPressed != null) {onSearchPressed(); }
		}

		public static void ResetListeners()
		{
			Watchdog.Log("*** Native.Input.ResetListener ***");
			onBackPressed = null;
			onHomePressed = null;
			onMenuPressed = null;
			onSearchPressed = null;
		}
	}
}
