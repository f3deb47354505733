/*
 * Records the last requested ad position but shows no real ads: Init only checks that an id was
 * given, and ShowAds and HideAds only log and update the shared lastPosition.
 */
namespace Native
{
	public class AdsManager
	{
		public static void Init(string adsId)
		{
			if (adsId == string.Empty)
			{
				Watchdog.LogError("AdMobManager : Init() - Ads ID not set!");
				return ;
			}
			Watchdog.Log("AdMobManager : Init() - Do nothing");
		}

		public enum Position
		{
			TOP_LEFT = 0,
			TOP_CENTER = 1,
			TOP_RIGHT = 2,
			MIDDLE_LEFT = 3,
			MIDDLE_CENTER = 4,
			MIDDLE_RIGHT = 5,
			BOTTOM_LEFT = 6,
			BOTTOM_CENTER = 7,
			BOTTOM_RIGHT = 8,
			NONE = 9,
		};

		/// <summary>
		/// NONE means nothing is shown; ShowAds returns at once for the position already recorded,
		/// so repeating a request neither hides nor logs.
		/// </summary>
		public static Position lastPosition = Position.NONE;
		public static void ShowAds(int position)
		{
			ShowAds((Position)position);
		}

		public static void ShowAds(Position position)
		{
			if (lastPosition == position) {return ;}
			HideAds();
			if (lastPosition != position) { Watchdog.Log("AdMobManager : ShowAds() - Do nothing"); }
			lastPosition = position;
		}

		public static void HideAds()
		{
			Watchdog.Log("AdMobManager : HideAds()");
			lastPosition = Position.NONE;
		}
	}
}
