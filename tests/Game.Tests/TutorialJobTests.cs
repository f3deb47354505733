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
	readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);

	public TutorialJobTests()
	{
		server.Start(0);
	}

	public void Dispose()
	{
		server.Stop();
	}

	Run NewPlayer(string folder = null, params string[] settings)
	{
		var game = new Run(folder ?? GameCollection.NewFolder(), server.BaseUrl, settings);
		game.Type(BattleJobTests.Register);
		return game;
	}

	[Fact]
	public void J33_ArrowsMasksAndTheOwlLeadANewPlayerFromTheWorldMapIntoTheFirstFloor()
	{
		using (Run game = NewPlayer())
		{
			string map = game.Screen();
			Assert.Contains("arrow DOWN @150,740", map);	// over WATER, the only open zone
			Assert.Contains("button New Game Object", map);	// the mask around it
			Assert.Contains("arrow UP", game.Type("tap WATER", "screen"));	// the stage
			Assert.Contains("arrow UP", game.Type("tap Tidal Shore", "screen"));	// the floor
			string helpers = game.Type("tap Beach", "screen");
			Assert.Contains("\"TUTORIAL_TC_6\"", helpers);
			Assert.Contains("owl", helpers);
			Assert.Contains("arrow DOWN @535,214", game.Type("tap OK", "tap ScrollMenuOptionHelper(Clone)", "tap MENU_39", "screen"));	// the confirm's start
			Assert.Contains("board", game.Type("tap MENU_21", "frames 150", "screen"));
		}
	}

	// The step is worked out from the player's progress when the world map shows: cards, draws, team, first floor cleared.
	[Theory]
	[InlineData(0, 1, "arrow DOWN @180,", "tap Inventory", "view Inventory_Inventory_View")]	// five cards: the upgrade lesson
	[InlineData(0, -1, "arrow DOWN @460,", "tap Shop", "view Shop_Menu_View")]	// three cards: the draw
	[InlineData(1, 0, "arrow DOWN", "tap Reward", "\"TUTORIAL_TC_35\"")]	// drawn, four in the team: the gift box
	public void J33_TheWorldMapPointsWhereTheProgressLeads(int draws, int moreCards, string arrow, string tap, string next)
	{
		string folder = GameCollection.NewFolder();
		using (NewPlayer(folder)) { }
		GameServer.Player me = server.Users.Single();
		me.totalDraw = draws;
		me.completedFloorIds.Add(1);
		me.playedFloorIds.Add(1);
		if (moreCards > 0) me.cards.Add(new GameServer.Card { cardId = 99, monsterId = 101, level = 1 });
		if (moreCards < 0) me.cards.RemoveAt(me.cards.Count - 1);
		using (var game = new Run(folder, server.BaseUrl))
		{
			Assert.Contains(arrow, game.Type("tap OK", "tap Touch the screen to start", "screen"));
			Assert.Contains(next, game.Type(tap, "screen"));
		}
	}

	[Fact]
	public void J33_PastTheTutorialNoArrowLeadsAndTheShopListsAllItsRows()
	{
		string folder = GameCollection.NewFolder();
		using (NewPlayer(folder)) { }
		GameServer.Player me = server.Users.Single();
		me.totalDraw = 1;
		me.completedFloorIds.AddRange(Enumerable.Range(1, 7));
		me.playedFloorIds.AddRange(me.completedFloorIds);
		using (var game = new Run(folder, server.BaseUrl))
		{
			Assert.DoesNotContain("arrow", game.Type(BattleJobTests.LogInAgain.Append("screen").ToArray()));
			Assert.Contains("MENU_8", game.Type("tap Shop", "screen"));	// stamina, past the tutorial only
		}
	}

	static readonly string[] IntoCaveMouth = { "tap WATER", "tap Sunken Cave", "tap Cave Mouth", "tap OK" };	// and the suggested level's OK
	static readonly string[] WithTheHelper = { "tap ScrollMenuOptionHelper(Clone)", "tap MENU_39", "tap MENU_21", "frames 150" };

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
			Assert.Contains("\"TUTORIAL_3\"", first);
			Assert.StartsWith("WATER FIRE GRASS LIGHT DARK", Elements(first));
			string[] lesson = BattleJobTests.TheFirstLesson;
			Assert.Contains("arrow RIGHT @320,373", game.Type(lesson[..10].Append("screen").ToArray()));
			string second = game.Type(lesson[10..12].Append("screen").ToArray());	// three stones of the leader's element
			Assert.Contains("\"TUTORIAL_50\"", second);
			Assert.Contains("\"150/850\"", second);	// the second wave strikes first
			Assert.Contains("arrow DOWN @373,106", game.Type(lesson[12..16].Append("screen").ToArray()));
			string third = game.Type(lesson[16..18].Append("screen").ToArray());
			Assert.Contains("\"TUTORIAL_8\"", third);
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
			Assert.Contains("\"TUTORIAL_23\"", lesson);
			Assert.Contains("enemy MONSTER_103 GRASS 170/170", lesson);	// the lesson's wave, not the floor's own
			string shown = game.Type("tap OK", "frames 60", "tap OK", "frames 60", "tap OK", "frames 60", "screen");
			Assert.Contains("arrow LEFT @320,266", shown);	// the middle row, from its right end to its left

			string refused = game.Type("drag 586 266 480 266", "frames 60", "screen");
			Assert.Contains("\"TUTORIAL_62\"", refused);
			Assert.Equal(Elements(shown), Elements(refused));	// the stones back where they were
			Assert.Contains("arrow LEFT @320,266", game.Type("tap OK", "screen"));

			string free = game.Type("drag 586 266 480 266 373 266 266 266 160 266 53 266", "frames 300", "screen");
			Assert.Contains("enemy MONSTER_103 GRASS 225/225", free);	// six combos beat the first wave
			Assert.DoesNotContain("arrow", free);	// the second is the player's own
			BattleJobTests.PlayOut(game);
			Assert.Contains("view WorldMap_GamePlayResult_View", game.Type("frames 300", "screen"));
			Assert.Contains(3, me.completedFloorIds);
		}
	}

	// Past floor 7 a floor's own step is its lesson: Tower Gate's is a boss lesson, a text before the boss and one after it.
	[Fact]
	public void J16_TowerGatesBossLessonSpeaksBeforeAndAfterTheBoss()
	{
		GameServer.EnemyDef boss = server.Data.floors.Single(f => f.name == "Tower Gate").waves[0].enemies[0];
		boss.HP = 30;	// a match beats it
		boss.child = null;
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			string before = game.Type(new[] { "tap TOWER", "tap Old Tower", "tap Tower Gate", "tap OK" }.Concat(WithTheHelper).Append("screen").ToArray());
			Assert.Contains("\"PHASE_SPECIAL_BOSS1_1\"", before);
			game.Type("tap OK", "frames 60");
			Assert.DoesNotContain("PHASE_SPECIAL_BOSS1_2", game.Screen());
			game.Type(BattleJobTests.MatchingDrag(BattleJobTests.Board(game.Screen())), "frames 200");
			Assert.Contains("\"PHASE_SPECIAL_BOSS1_2\"", game.Screen());
			Assert.Contains("view WorldMap_GamePlayResult_View", game.Type("tap OK", "frames 300", "screen"));
		}
	}

	[Fact]
	public void J16_PastTheTutorialAFloorHasItsOwnWavesAndNoLesson()
	{
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			string battle = game.Type(IntoCaveMouth.Concat(WithTheHelper).Append("frames 60").Append("screen").ToArray());
			Assert.Equal(2, battle.Split('\n').Count(l => l.StartsWith("enemy MONSTER_101 WATER")));
			Assert.DoesNotContain("TUTORIAL_", battle);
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
			GameServer.LogReport report = server.Reports.Single();
			Assert.Equal("report", report.type);
			Assert.NotEmpty(report.logmessage);	// the watchdog's log
			Assert.NotEmpty(report.file);	// the screenshot
			Assert.Contains("\"LABEL_TC_1\"", game.Type("tap Preferences", "drag 320 200 320 700", "tap Disk Space", "screen"));
		}
		using (Run game = BattleJobTests.PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			Assert.DoesNotContain("gui button", game.Screen());
			Assert.DoesNotContain("Disk Space", game.Type("tap Preferences", "drag 320 200 320 700", "screen"));
			Assert.Contains("nothing to tap named 'Report'", game.Type("tap Report"));
		}
	}
}
