public partial class Game
{
	// A bonus the shop runs for a while (lucky draw, diamond store): its title shows while it runs.
	public class Bonus
	{
		public string title = string.Empty;

		private int startTime;

		private int endTime;

		public Bonus()
		{
		}

		public Bonus(GameJSON.BonusData data)
		{
			title = data.message;
			startTime = data.startTime;
			endTime = data.endTime;
		}

		public bool isAvailable
		{
			get
			{
				int now = Common.getTimeStamp();
				return startTime <= now && now < endTime;
			}
		}
	}
}
