// The game's Game Center wrapper. The Game Center service part is a stand-in that records achievements and best scores and logs them.
using System;
using System.Collections.Generic;

public class GameCenter
{
	public enum Achievement
	{
		TUTORIAL_COMPLETE,
		SEAL_PHASE_1, SEAL_PHASE_2, SEAL_PHASE_3, SEAL_PHASE_4, SEAL_PHASE_5, SEAL_PHASE_6,
		LEVEL_20, LEVEL_50, LEVEL_100, LEVEL_150, LEVEL_200, LEVEL_250, LEVEL_300, LEVEL_350,
		GALLERY_10, GALLERY_20, GALLERY_50, GALLERY_100, GALLERY_150, GALLERY_200, GALLERY_250, GALLERY_300, GALLERY_350,
		COMBO_5, COMBO_10, COMBO_15, COMBO_20, COMBO_25, COMBO_30, COMBO_40,
		SINGLE_ATK_1000, SINGLE_ATK_5000, SINGLE_ATK_10000, SINGLE_ATK_100000, SINGLE_ATK_500000, SINGLE_ATK_1000000
	}

	public enum LeaderBoard
	{
		MAX_LEVEL,
		MAX_COMBO,
		MAX_SINGLE_ATK,
		MAX_COIN,
		STAGE_PROGRESS
	}

	public static readonly HashSet<Achievement> achieved = new HashSet<Achievement>();
	public static readonly Dictionary<LeaderBoard, long> bestScores = new Dictionary<LeaderBoard, long>();

	// Signs in the device's local player, then runs the action (showing the leaderboards or the achievements)
	public static void GameCenter_Auth(Action onAuthenticated, bool silent)
	{
		if (!silent)
		{
			Watchdog.Log("[GameCenter] signed in as the device's local player");
		}
		onAuthenticated();
	}

	public static void GameCenter_SetAchievement(Achievement achievement)
	{
		if (!achieved.Add(achievement))
		{
			return;
		}
		Watchdog.Log("[GameCenter] achievement " + achievement);
		Game.runtimeData.reportSuccessAchievements.Add(achievement + Core.Config.GameCenter_Sufffix);
	}

	public static void ReportLevel(int value)
	{
		_ReportScore(LeaderBoard.MAX_LEVEL, value);
	}

	public static void ReportCombo(int value)
	{
		_ReportScore(LeaderBoard.MAX_COMBO, value);
	}

	public static void ReportAttack(int value)
	{
		_ReportScore(LeaderBoard.MAX_SINGLE_ATK, value);
	}

	public static void ReportCoin(int value)
	{
		_ReportScore(LeaderBoard.MAX_COIN, value);
	}

	public static void ReportStageProgress(int value)
	{
		_ReportScore(LeaderBoard.STAGE_PROGRESS, value);
	}

	// A leaderboard keeps each player's best score
	private static void _ReportScore(LeaderBoard leaderBoard, long score)
	{
		long best;
		if (bestScores.TryGetValue(leaderBoard, out best) && best >= score)
		{
			return;
		}
		bestScores[leaderBoard] = score;
		Watchdog.Log("[GameCenter] " + leaderBoard + ": " + score);
	}
}
