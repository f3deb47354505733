// The Tencent game center (the QQ / WeChat leaderboards): keeps the player's best single attack and reports it
// through TencentPlatformAPI, which sends it only for a QQ or WeChat sign-in.
public class GameCenter_Tencent
{
	public static int bestAttack = 0;

	public static void ReportAttack(int value)
	{
		if (value <= bestAttack)
		{
			return;
		}
		bestAttack = value;
		Watchdog.Log("[GameCenter_Tencent] best single attack: " + value);
		TencentPlatformAPI.GameCenterReportScore(GameCenter.LeaderBoard.MAX_SINGLE_ATK, value);
	}
}
