using System;
using System.Linq;
using Xunit;
using Run = BattleJobTests.Game;

// The new player's tutorial (J33, J16) and a development build's debug console (J34), played from the start: each run of
// the game is a program of its own (the tutorial's step is read from the saved state once a run), against a game server
// stand-in of the test's.
[Collection("Game")]
public class TutorialJobTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh server, started here
	/// and stopped in Dispose. Its Users and Reports hold only that test's player.
	/// </summary>
	readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);

	public TutorialJobTests()
	{
		server.Start(0);
	}

	public void Dispose()
	{
		server.Stop();
	}

	/// <summary>
	/// Each player registers through BattleJobTests.Register. A given folder keeps the saved state
	/// for a later Run; settings pass through as given (J34's "--development").
	/// </summary>
	Run NewPlayer(string folder = null, params string[] settings)
	{
		var game = new Run(folder ?? GameCollection.NewFolder(), server.BaseUrl, settings);
		game.Type(BattleJobTests.Register);
		return game;
	}

	// A new player follows the arrows (and the owl's texts) from the registration: the first floor, then from the world map
	// the power up and the evolve of the partner, the shop's draw, the drawn card into the team, the gift box, and the next
	// floor, which the first floor's clear has opened; then no arrow leads.
	[Fact]
	public void J33_TheArrowsLeadANewPlayerThroughTheMenusToTheEndOfTheTutorial()
	{
		using (Run game = NewPlayer())
		{
			string map = game.Screen();
			Assert.Contains("arrow DOWN @150,740", map);	// over WATER, the only open zone
			Assert.Contains("button New Game Object", map);	// the mask around it
			Assert.Contains("arrow UP", game.Type("tap WATER", "screen"));	// the stage
			Assert.Contains("arrow UP", game.Type("tap Tidal Shore", "screen"));	// the floor
			string helpers = game.Type("tap Beach", "screen");
			Assert.Contains("\"" + Locale.t("TUTORIAL_TC_6") + "\"", helpers);
			Assert.Contains("owl", helpers);
			Assert.Contains("arrow DOWN @535,214", game.Type("tap OK", "tap ScrollMenuOptionHelper(Clone)", "tap MENU_39", "screen"));	// the confirm's start
			Assert.Contains("board", game.Type("tap MENU_21", "frames 150", "screen"));
			// The lesson, then the last wave, clear the first floor. The world map afterwards
			// shows the tutorial's next step.
			game.Type(BattleJobTests.TheFirstLesson.Concat(TheFirstLessonsLastWave).ToArray());

			Assert.Contains("arrow DOWN @180,", game.Type("tap WorldMap", "screen"));	// five cards: the inventory
			Assert.Contains("arrow DOWN @535,213", game.Type("tap Inventory", "screen"));	// power up
			Assert.Contains("\"" + Locale.t("TUTORIAL_47", "@name", Locale.t("MONSTER_5")) + "\"", game.Type("tap MENU_19", "screen"));
			Assert.Contains("arrow UP @75,", game.Type("tap OK", "screen"));	// the partner
			Assert.Contains("arrow UP @71,", game.Type("tap CachedCardIcon - 0", "screen"));	// the first material's place
			Assert.Contains("arrow UP @75,", game.Type("tap CachedCardIcon - 0", "screen"));	// the dropped card, first in the picker
			Assert.Contains("arrow DOWN @535,", game.Type("tap CachedCardIcon - 0", "screen"));	// OK
			Assert.Contains("arrow DOWN @535,", game.Type("tap OK", "screen"));	// OK again, the merge
			Assert.Contains("arrow DOWN @320,", game.Type("tap OK", "frames 300", "screen"));	// the result, then the world map
			Assert.Contains("arrow DOWN @180,", game.Type("tap WorldMap", "screen"));	// four cards: the inventory again, to evolve
			Assert.Contains("arrow LEFT", game.Type("tap Inventory", "tap CachedCardIcon - 0", "screen"));	// the partner's evolve
			Assert.Contains("\"" + Locale.t("TUTORIAL_50_3") + "\"", game.Type("tap MENU_15", "screen"));	// at its max level, the power up's drop eaten
			Assert.Contains("view Inventory_EvolveAnimation_View", game.Type("tap OK", "tap OK", "frames 200", "screen"));
			Assert.Contains("\"3/20\"", game.Type("tap OK", "screen"));	// the 103 eaten

			Assert.Contains("arrow DOWN @460,", game.Type("tap WorldMap", "screen"));	// three cards: the shop
			Assert.Contains("arrow UP", game.Type("tap Shop", "tap MENU_10", "screen"));	// the lucky draw, the diamond draw
			game.Type("tap MENU_14", "tap OK", "tap OK", "frames 100", "drag 320 700 320 500", "frames 120", "tap OK");
			Assert.Contains("arrow DOWN @60,", game.Type("tap WorldMap", "screen"));	// drawn, three in the team: the team
			Assert.Contains("arrow UP @441,", game.Type("tap Team", "tap OK", "screen"));	// its free place
			Assert.Contains("arrow UP @195,", game.Type("tap CachedCardIcon - 3", "tap OK", "screen"));	// the drawn card
			Assert.Contains("arrow DOWN @320,", game.Type("tap CachedCardIcon - 1", "tap MENU_39", "tap OK", "screen"));	// the world map
			Assert.Contains("arrow DOWN", game.Type("tap WorldMap", "screen"));	// four in the team: the gift box
			game.Type("tap Reward", "tap OK", "tap LABEL_58", "tap OK", "tap Welcome gift", "tap OK", "frames 200");
			Assert.Contains("arrow DOWN @320,180", game.Type("tap OK", "screen"));	// the world map
			map = game.Type("tap WorldMap", "screen");
			Assert.StartsWith("arrow DOWN @150,", Assert.Single(map.Split('\n'), l => l.StartsWith("arrow")));	// the next floor's zone, and no arrow left behind

			Assert.Contains("arrow UP", game.Type("tap WATER", "tap Tidal Shore", "screen"));
			Assert.Contains("\"" + Locale.t("TUTORIAL_TC_36") + "\"", game.Type("tap Tide Pools", "screen"));	// opened by the first floor's clear
			// The OK closes Tide Pools' text before the helper is picked.
			game.Type(new[] { "tap OK" }.Concat(WithTheHelper).ToArray());
			game.Type(TheSecondLesson);
			BattleJobTests.PlayOut(game);
			Assert.Contains("view WorldMap_GamePlayResult_View", game.Type("frames 300", "screen"));
			// After the result, the taps back to the world map show no arrow, so the tutorial is
			// over.
			Assert.DoesNotContain("arrow", game.Type("tap TapDetection", "frames 200", "tap TapDetection", "frames 200", "tap WorldMap", "screen"));
		}
	}

	// The first floor's last wave, after its lesson: two matches beat it before its strike.
	static readonly string[] TheFirstLessonsLastWave = { "drag 53 160 53 266", "frames 200", "drag 266 480 266 373", "frames 200", "frames 300", "tap TapDetection", "frames 200" };
	// Tide Pools' lesson (SecondTutorial): its texts and three shown moves, then the second wave is the player's.
	static readonly string[] TheSecondLesson = { "tap OK", "frames 30", "tap OK", "frames 30", "tap OK", "frames 30", "tap OK", "frames 30", "drag 53 480 160 480", "frames 100",
		"tap OK", "frames 30", "tap OK", "frames 30", "tap OK", "frames 30", "drag 266 373 373 373", "frames 100", "tap OK", "frames 30", "drag 53 160 160 160", "frames 200",
		"tap OK", "frames 30", "tap OK", "frames 30", "tap OK", "frames 30" };

	[Fact]
	public void J33_PastTheTutorialNoArrowLeadsAndTheShopListsAllItsRows()
	{
		string folder = GameCollection.NewFolder();
		// The empty body registers and ends the run at once, leaving the state in the folder and
		// the player on the server.
		using (NewPlayer(folder)) { }
		// This is the server's stored object. Changing it before the next run makes that run's
		// login read the new progress.
		GameServer.Player me = server.Users.Single();
		me.totalDraw = 1;
		// Floors up to 7, from which the player is past the tutorial.
		me.completedFloorIds.AddRange(Enumerable.Range(1, 7));
		me.playedFloorIds.AddRange(me.completedFloorIds);
		using (var game = new Run(folder, server.BaseUrl))
		{
			Assert.DoesNotContain("arrow", game.Type(BattleJobTests.LogInAgain.Append("screen").ToArray()));
			Assert.Contains(Locale.t("MENU_8"), game.Type("tap Shop", "screen"));	// stamina, past the tutorial only
		}
	}

	static readonly string[] IntoCaveMouth = { "tap WATER", "tap Sunken Cave", "tap Cave Mouth", "tap OK" };	// and the suggested level's OK
	static readonly string[] WithTheHelper = { "tap ScrollMenuOptionHelper(Clone)", "tap MENU_39", "tap MENU_21", "frames 150" };

	/// <summary>
	/// The rows are joined with "/" and the stones with spaces, so equal strings mean every stone's
	/// element is in the same place. An example is "WATER FIRE GRASS LIGHT DARK/...".
	/// </summary>
	static string Elements(string screen)
	{
		return string.Join("/", BattleJobTests.Board(screen).Select(r => string.Join(" ", r.Select(s => s.element))));
	}

	// A new player's first floor: the elements, the HP bar under a first strike, then an enemy whose strike would kill.
	[Fact]
	public void J16_TheFirstFloorShowsTheElementsTheHPAndAStrikeThatWouldKill()
	{
		using (Run game = NewPlayer())
		{
			string first = game.Type(BattleJobTests.IntoTheFirstFloor.Append("screen").ToArray());
			Assert.Contains("\"" + Locale.t("TUTORIAL_3") + "\"", first);
			Assert.StartsWith("WATER FIRE GRASS LIGHT DARK", Elements(first));
			string[] lesson = BattleJobTests.TheFirstLesson;
			// The slices split the lesson at each shown step, so each screen is read between
			// steps.
			Assert.Contains("arrow RIGHT @320,373", game.Type(lesson[..10].Append("screen").ToArray()));
			string second = game.Type(lesson[10..12].Append("screen").ToArray());	// three stones of the leader's element
			Assert.Contains("\"" + Locale.t("TUTORIAL_50") + "\"", second);
			Assert.Contains("\"1/740\"", second);	// the second wave strikes first, leaving 1 HP
			Assert.Contains("arrow DOWN @373,106", game.Type(lesson[12..16].Append("screen").ToArray()));
			string third = game.Type(lesson[16..18].Append("screen").ToArray());
			Assert.Contains("\"" + Locale.t("TUTORIAL_8") + "\"", third);
			Assert.Contains("arrow UP @341,781", third);	// at the killer icon
			string free = game.Type(lesson[18..].Append("screen").ToArray());
			Assert.DoesNotContain("arrow", free);
			Assert.NotEmpty(BattleJobTests.Board(free));
		}
	}

	// A player in the tutorial (floors 1 and 2 cleared, a draw made) on the third floor: its lesson is the long drag.
	[Fact]
	public void J16_ATutorialFloorIsAGuidedBattle_AnotherMoveIsRefused_TheShownOneLeadsToVictory()
	{
		string folder = GameCollection.NewFolder();
		// The player is registered and the run ended, so the progress below can be set on the
		// server before the next login.
		using (NewPlayer(folder)) { }
		GameServer.Player me = server.Users.Single();
		me.totalDraw = 1;
		me.completedFloorIds.AddRange(new[] { 1, 2 });
		me.playedFloorIds.AddRange(me.completedFloorIds);
		me.completedStageIds.Add(1);
		using (var game = new Run(folder, server.BaseUrl))
		{
			game.Type("tap OK", "tap Touch the screen to start");
			game.Type(IntoCaveMouth.Append("tap OK").ToArray());	// the owl's text on the helpers
			string lesson = game.Type(WithTheHelper.Append("screen").ToArray());
			Assert.Contains("\"" + Locale.t("TUTORIAL_23") + "\"", lesson);
			Assert.Contains("enemy " + Locale.t("MONSTER_103") + " GRASS 170/170", lesson);	// the lesson's wave, not the floor's own
			string shown = game.Type("tap OK", "frames 60", "tap OK", "frames 60", "tap OK", "frames 60", "screen");
			Assert.Contains("arrow LEFT @320,266", shown);	// the middle row, from its right end to its left

			// A drag of one step from the row's right end, not the whole shown path, is refused.
			string refused = game.Type("drag 586 266 480 266", "frames 60", "screen");
			Assert.Contains("\"" + Locale.t("TUTORIAL_62") + "\"", refused);
			Assert.Equal(Elements(shown), Elements(refused));	// the stones back where they were
			Assert.Contains("arrow LEFT @320,266", game.Type("tap OK", "screen"));

			// The whole middle row, right end to left end, in six points.
			string free = game.Type("drag 586 266 480 266 373 266 266 266 160 266 53 266", "frames 300", "screen");
			Assert.Contains("enemy " + Locale.t("MONSTER_103") + " GRASS 225/225", free);	// six combos beat the first wave
			Assert.DoesNotContain("arrow", free);	// the second is the player's own
			BattleJobTests.PlayOut(game);
			Assert.Contains("view WorldMap_GamePlayResult_View", game.Type("frames 300", "screen"));
			// The stored player is read after the battle, so the clear reached the server.
			Assert.Contains(3, me.completedFloorIds);
		}
	}

	// Past floor 7 a floor's own step is its lesson: Tower Gate's is a boss lesson, a text before the boss and one after it
	// (and its child) is beaten, on the data as it ships.
	[Fact]
	public void J16_TowerGatesBossLessonSpeaksBeforeAndAfterTheBoss()
	{
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			string before = game.Type(new[] { "tap TOWER", "tap Old Tower", "tap Tower Gate", "tap OK" }.Concat(WithTheHelper).Append("screen").ToArray());
			Assert.Contains("\"" + Locale.t("PHASE_SPECIAL_BOSS1_1") + "\"", before);
			string shown = game.Type("tap OK", "frames 60", "screen");
			Assert.DoesNotContain(Locale.t("PHASE_SPECIAL_BOSS1_2"), shown);
			// At most 20 moves, each a matching drag on the board just shown, until the after text
			// appears. A battle that never shows it stops the loop, and the next assert fails.
			for (int i = 0; i < 20 && !shown.Contains(Locale.t("PHASE_SPECIAL_BOSS1_2")); i++)
				shown = game.Type(BattleJobTests.MatchingDrag(BattleJobTests.Board(shown)), "frames 200", "screen");
			Assert.Contains("\"" + Locale.t("PHASE_SPECIAL_BOSS1_2") + "\"", shown);
			Assert.Contains("view WorldMap_GamePlayResult_View", game.Type("tap OK", "frames 300", "screen"));
		}
	}

	[Fact]
	public void J16_PastTheTutorialAFloorHasItsOwnWavesAndNoLesson()
	{
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			string battle = game.Type(IntoCaveMouth.Concat(WithTheHelper).Append("frames 60").Append("screen").ToArray());
			Assert.Equal(2, battle.Split('\n').Count(l => l.StartsWith("enemy " + Locale.t("MONSTER_101") + " WATER")));
			Assert.DoesNotContain(Locale.t("TUTORIAL_23"), battle);	// Cave Mouth's lesson
			Assert.DoesNotContain("arrow", battle);
		}
	}

	[Fact]
	public void J34_ADevelopmentBuildReportsItsLogAndShowsItsDebugRows()
	{
		// past the tutorial, whose mask covers Preferences
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0, null, "--development"))
		{
			Assert.Contains("gui button \"TEST 1\"", game.Screen());
			game.Type("tap Report", "frames 60");
			// Single holds because this test's server gets no other report.
			GameServer.LogReport report = server.Reports.Single();
			Assert.Equal("report", report.type);
			Assert.NotEmpty(report.logmessage);	// the watchdog's log
			Assert.NotEmpty(report.file);	// the screenshot
			Assert.Contains("\"" + Locale.t("LABEL_TC_1") + "\"", game.Type("tap Preferences", "drag 320 200 320 700", "tap Disk Space", "screen"));
		}
		// The same setup without "--development" shows no debug rows, no Disk Space and no Report.
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			Assert.DoesNotContain("gui button", game.Screen());
			Assert.DoesNotContain("Disk Space", game.Type("tap Preferences", "drag 320 200 320 700", "screen"));
			Assert.Contains("nothing to tap named 'Report'", game.Type("tap Report"));
		}
	}
}
