using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

// The battle jobs from the world map, played from the start: each run of the game is a program of its own, as on a
// device (a battle leaves the game's static state behind it), against a game server stand-in of the test's; the
// board is aimed at as the screen shows it.
[Collection("Game")]
public class BattleJobTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own server and game data,
	/// stopped again in Dispose; data changes such as StrongEnemies touch only that test.
	/// </summary>
	readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);
	/// <summary>
	/// J07 swaps the exact entry "type Hero" for other names, so that step must keep this text.
	/// </summary>
	internal static readonly string[] Register = { "tap Touch the screen to start", "tap MENU_67", "tap NameField", "type Hero", "tap OkButton", "tap OK", "tap MONSTER_5", "tap OkButton", "frames 200" };
	internal static readonly string[] LogInAgain = { "tap OK", "tap Touch the screen to start", "tap OK", "tap OK", "tap Later" };
	internal static readonly string[] IntoTheFirstFloor = { "tap WATER", "tap Tidal Shore", "tap Beach", "tap OK", "tap ScrollMenuOptionHelper(Clone)", "tap MENU_39", "tap MENU_21", "frames 150" };
	// A new player's first floor is its lesson (FirstTutorial): its texts, the two shown moves, then the last wave is the player's.
	internal static readonly string[] TheFirstLesson = { "tap OK", "frames 30", "tap OK", "frames 90", "tap OK", "frames 30", "tap OK", "frames 30", "tap OK", "frames 30",
		"drag 53 373 160 373 266 373 373 373 480 373 586 373", "frames 200", "tap OK", "frames 30", "tap OK", "frames 30", "drag 373 160 373 53", "frames 200", "tap OK", "frames 30", "tap OK", "frames 30" };

	public BattleJobTests()
	{
		server.Start(0);
	}

	public void Dispose()
	{
		server.Stop();
	}

	// The game's start program on a data folder, read and typed to as the README shows.
	internal sealed class Game : IDisposable
	{
		readonly Process process;
		public readonly StringBuilder Log = new StringBuilder();

		public Game(string folder, string config, params string[] settings)
		{
			// Redirecting the streams needs UseShellExecute false; stderr is drained below so a
			// full pipe cannot stall the game.
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			// ArgumentList passes each value as one argument, so a folder path with spaces needs
			// no quoting.
			foreach (string arg in new[] { typeof(GamePlayer).Assembly.Location, "--data", folder, "--config", config }.Concat(settings)) start.ArgumentList.Add(arg);
			process = Process.Start(start);
			// ResourceRoots is static and shared by every Game in this test process; the check
			// keeps the root from being added once per game.
			if (UnityEngine.Host.ResourceRoots.Count == 0) UnityEngine.Host.ResourceRoots.Add(Path.Combine(GamePlayer.RepoRoot(), "src"));	// the texts the commands name
			// The handler runs on another thread, so writes to Log are locked.
			process.ErrorDataReceived += (o, e) => { lock (Log) Log.AppendLine(e.Data); };
			process.BeginErrorReadLine();
		}

		// What the commands print; an unknown command marks the end of it.
		public string Type(params string[] commands)
		{
			var output = new StringBuilder();
			foreach (string command in commands)
			{
				process.StandardInput.WriteLine(StartJobTests.Typed(command));
				// The reply to "?" starts with "commands:", which ends this command's output; a
				// command printing such a line itself would be cut short there, and a closed
				// stream also ends the loop.
				process.StandardInput.WriteLine("?");
				for (string line; (line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("commands:");) output.AppendLine(line);
			}
			return output.ToString();
		}

		public string Screen() { return Type("screen"); }

		public void Dispose()
		{
			process.StandardInput.WriteLine("quit");
			// No timeout: a game that does not quit holds the test here.
			process.WaitForExit();
		}
	}

	Game NewPlayer(string folder = null)
	{
		var game = new Game(folder ?? GameCollection.NewFolder(), server.BaseUrl);
		game.Type(Register);
		return game;
	}

	// A player (registered by the steps given, or the device's) whose stored state is past the tutorial (a first draw, the
	// floors cleared), logged in again on the world map (with the start's settings given).
	internal static Game PastTheTutorial(GameServer.Server server, string folder, int diamonds, string[] register = null, params string[] settings)
	{
		// The registering game quits before the stored state is edited, so the next boot reads the
		// edited player.
		using (var registering = new Game(folder, server.BaseUrl)) registering.Type(register ?? Register);
		// Last is the player just registered; J07 registers other players first.
		GameServer.Player stored = server.Users.Last();
		stored.totalDraw = 1;
		stored.completedFloorIds.AddRange(server.Data.floors.Select(f => f.floorId));
		stored.playedFloorIds.AddRange(stored.completedFloorIds);
		stored.completedStageIds.AddRange(server.Data.stages.Select(st => st.stageId));
		stored.diamond = diamonds;
		var game = new Game(folder, server.BaseUrl, settings);
		game.Type("tap OK", "tap Touch the screen to start");
		// At most five dismissals; a game still off the world map after them is returned as it is.
		// Each round reads the screen twice.
		for (int i = 0; i < 5 && !game.Screen().Contains("view WorldMap_WorldMap_View"); i++)
			game.Type(game.Screen().Contains("\"Later\"") ? "tap Later" : "tap OK");	// the messages, the rewards prompt
		return game;
	}

	// The first floor of a player past the tutorial: the floor's own waves, no lesson
	Game InTheBattle(string folder = null)
	{
		Game game = PastTheTutorial(server, folder ?? GameCollection.NewFolder(), 0);
		game.Type(IntoTheFirstFloor);
		return game;
	}

	// The board as the screen shows it: element and pixel centre of each stone, row by row.
	internal static (string element, string at)[][] Board(string shown)
	{
		// Rows are the lines after "board" that start with two spaces; "  FIRE@53,373
		// WATER@160,373" gives [("FIRE","53 373"), ("WATER","160 373")], the form a drag takes. A
		// screen with no board gives an empty array, and a token without '@' throws.
		return shown.Split('\n').SkipWhile(l => l != "board").Skip(1).TakeWhile(l => l.StartsWith("  "))
			.Select(l => l.Trim().Split(' ').Select(s => (s.Split('@')[0], s.Split('@')[1].Replace(',', ' '))).ToArray()).ToArray();
	}

	static bool LinesUpThree(string[][] e)
	{
		// Needs at least one row, and every row as long as the first.
		int rows = e.Length, cols = e[0].Length;
		for (int r = 0; r < rows; r++)
			for (int c = 0; c < cols; c++)
				if (c + 2 < cols && e[r][c] == e[r][c + 1] && e[r][c] == e[r][c + 2] || r + 2 < rows && e[r][c] == e[r + 1][c] && e[r][c] == e[r + 2][c])
					return true;
		return false;
	}

	// A drag of one stone onto its right or lower neighbour that lines up three.
	internal static string MatchingDrag((string element, string at)[][] board)
	{
		for (int r = 0; r < board.Length; r++)
			for (int c = 0; c < board[r].Length; c++)
				foreach (var (r2, c2) in new[] { (r, c + 1), (r + 1, c) })
				{
					if (r2 >= board.Length || c2 >= board[r].Length) continue;
					// A fresh copy for each try, so a swap tested before does not carry into the
					// next.
					string[][] e = board.Select(row => row.Select(s => s.element).ToArray()).ToArray();
					(e[r][c], e[r2][c2]) = (e[r2][c2], e[r][c]);
					if (LinesUpThree(e)) return "drag " + board[r][c].at + " " + board[r2][c2].at;
				}
		// Null when no single swap lines up three.
		return null;
	}

	// Matches stones until the board leaves the screen (the battle is over), at most a number of rounds.
	internal static void PlayOut(Game game, int rounds = 30)
	{
		// The round limit keeps a battle that never ends from holding the test.
		for (int i = 0; i < rounds; i++)
		{
			var board = Board(game.Screen());
			if (board.Length == 0) return;
			game.Type(MatchingDrag(board), "frames 200");
		}
	}

	// Every enemy of the first floor strong enough to beat a new team in a round or two.
	void StrongEnemies()
	{
		foreach (var wave in server.Data.floors[0].waves)
			foreach (var enemy in wave.enemies) enemy.level = 60;
	}

	[Fact]
	public void J07_AFriendHelperJoinsTheTeamAndTheFloorIsEnteredAndAnEmptyTeamIsRefused()
	{
		string[] others = { "Mira", "Zed", "Ivy" };	// three helpers listed: the card options lie over the third row
		foreach (string name in others)
			using (var other = new Game(GameCollection.NewFolder(), server.BaseUrl)) other.Type(Register.Select(c => c == "type Hero" ? "type " + name : c).ToArray());
		// Registers by mail, then runs Register without its first two steps.
		string[] byMail = new[] { "tap Touch the screen to start", "tap MENU_106", "tap EMailField", "type pal@example.com", "tap PasswordField", "type secret12", "tap OkButton", "tap OK" }
			.Concat(Register.Skip(2)).ToArray();
		using (Game game = PastTheTutorial(server, GameCollection.NewFolder(), 0, byMail))	// in the tutorial, its mask leaves the team's confirm only
		{
			string helpers = game.Type("tap WATER", "tap Tidal Shore", "tap Beach", "screen");
			Assert.All(others, name => Assert.Contains("\"" + name + "\"", helpers));	// the other players are the helpers
			// opened under the card box's filter, which leaves no (fire) helper, then that filter cleared in the list: all are listed
			Assert.DoesNotContain("ScrollMenuOptionHelper", game.Type("tap Inventory", "tap LABEL_61", "tap Water", "tap ConfirmButton", "tap WorldMap", "tap WATER", "tap Tidal Shore", "tap Beach", "screen"));
			helpers = game.Type("tap LABEL_60", "tap Water", "tap ConfirmButton", "screen");
			Assert.All(others, name => Assert.Contains("\"" + name + "\"", helpers));
			// Team2 holds no cards, so entering with it is refused (DIALOG_58).
			Assert.Contains(Locale.t("DIALOG_58"), game.Type("tap Mira", "tap MENU_39", "tap Team2", "tap MENU_21", "screen"));
			game.Type("tap OK", "tap Team1", "tap MENU_21", "frames 150");
			GameServer.Player me = server.Users.Last();
			// Mira, the helper tapped, registered first.
			Assert.Equal(server.Users.First().uid, me.run.helperUid);
			Assert.Equal(1, me.run.floorId);
			Assert.NotEmpty(Board(game.Screen()));
		}
	}

	[Fact]
	public void J09_AMatchingDragClearsStonesAndTheMoveTimerEndsALongDrag()
	{
		using (Game game = InTheBattle())
		{
			var before = Board(game.Screen());
			game.Type(MatchingDrag(before));
			var after = Board(game.Screen());
			Assert.NotEqual(Elements(before), Elements(after));

			// back and forth between two stones for longer than the move time: the round ends where the timer stopped it
			string a = after[0][0].at, b = after[0][1].at;
			// 26 points make 25 moves; an odd count would leave the two stones swapped had every
			// move been taken.
			game.Type("drag " + string.Join(" ", Enumerable.Range(0, 26).Select(i => i % 2 == 0 ? a : b)));
			Assert.Equal(after[0][0].element, Board(game.Screen())[0][0].element);	// 25 swaps would have moved it
		}
	}

	static string Elements((string element, string at)[][] board)
	{
		// Rows joined with "/", so two boards compare as one string.
		return string.Join("/", board.Select(r => string.Join(" ", r.Select(s => s.element))));
	}

	[Fact]
	public void J10_TheBattleIsWonWithTheFloorClearedAndTheResultShown()
	{
		using (Game game = InTheBattle())
		{
			// Single holds because each test has its own server; stored is the server's own
			// object, so later reads see what the battle changed.
			GameServer.Player stored = server.Users.Single();
			int coin = stored.coin, cards = stored.cards.Count;
			PlayOut(game);
			string result = game.Type("frames 300", "screen");
			Assert.Contains("view WorldMap_GamePlayResult_View", result);
			Assert.Contains("\"+30\"", result);	// the floor's exp
			Assert.True(stored.coin > coin);
			Assert.Equal(cards + 1, stored.cards.Count);	// the loot card
			// N0 is formatted in this test process's culture.
			Assert.Contains("\"" + stored.coin.ToString("N0") + "\"", game.Type("tap TapDetection", "frames 200", "screen"));	// the header
		}
	}

	[Fact]
	public void J10_ANewPlayersDefeatInTheTutorialGivesTheTeamItsHPBack()
	{
		// Changed before the player registers, so the lesson's last wave is the strong one.
		server.Data.floors[0].tutorialWaves.Last().enemies[0].level = 60;
		using (Game game = NewPlayer())
		{
			game.Type(IntoTheFirstFloor.Concat(TheFirstLesson).ToArray());	// the lesson leaves the team weak
			// Up to six rounds of one drag each, checking for TUTORIAL_61 after every round.
			for (int i = 0; i < 6 && !game.Type("frames 100", "screen").Contains(Locale.t("TUTORIAL_61")); i++) PlayOut(game, 1);
			Assert.Contains(Locale.t("TUTORIAL_61"), game.Screen());
			string again = game.Type("tap OK", "frames 100", "screen");
			Assert.Contains("\"740/740\"", again);
			Assert.NotEmpty(Board(again));
		}
	}

	[Fact]
	public void J14_ThePauseMenuOpensAndAfterADefeatARetryCostsDiamondsOrIsRefusedWithoutThem()
	{
		StrongEnemies();
		using (Game game = PastTheTutorial(server, GameCollection.NewFolder(), 1))
		{
			game.Type(IntoTheFirstFloor);
			// Substring(14) drops "pause button @"; a drag that starts and ends on one point taps
			// there.
			string pause = game.Screen().Split('\n').Single(l => l.StartsWith("pause button @")).Substring(14).Replace(',', ' ');
			Assert.Contains("view Overlay_GamePlay_MainMenu_View", game.Type("drag " + pause + " " + pause, "screen"));
			Assert.DoesNotContain("view Overlay_GamePlay_MainMenu_View", game.Type("tap Cancel", "screen"));

			PlayOut(game);
			// PastTheTutorial gave this player one diamond.
			Assert.Contains("\"Diamonds for a retry: 1 (you have 1)\"", game.Type("frames 300", "screen"));
			game.Type("tap Retry", "frames 100");
			GameServer.Player stored = server.Users.Single();
			Assert.Equal(0, stored.diamond);	// the retry's one diamond
			Assert.NotEmpty(Board(game.Screen()));	// the team is back

			PlayOut(game);
			// A second defeat, now with no diamonds.
			game.Type("frames 300", "tap Retry", "frames 100");
			Assert.Contains(Locale.t("DIALOG_80"), game.Screen());	// too few diamonds: buy some?
			Assert.Equal(0, stored.diamond);
			Assert.Contains(Locale.t("LABEL_TC_21"), game.Type("tap Cancel", "tap LABEL_QUIT", "tap OK", "screen"));	// give up: the hints
			game.Type("tap LABEL_TC_21", "frames 300");	// ... and back to the world map
			Assert.Null(stored.run);	// floor/fail
			Assert.Contains("view WorldMap_Stage_View", game.Screen());
		}
	}

	[Fact]
	public void J15_AGameClosedMidBattleAsksAndResumesTheBattleToTheVictory()
	{
		string folder = GameCollection.NewFolder();
		string hp;
		using (Game game = InTheBattle(folder))
		{
			game.Type(MatchingDrag(Board(game.Screen())), "frames 200");	// a round with a match charges MONSTER_102's skill
			game.Type(MatchingDrag(Board(game.Screen())), "frames 200");
			// The first line ending in "/740\"" is kept and compared after the resume.
			hp = game.Screen().Split('\n').First(l => l.EndsWith("/740\""));
		}
		GameServer.Player stored = server.Users.Single();
		int coin = stored.coin;
		using (var game = new Game(folder, server.BaseUrl))
		{
			Assert.Contains(Locale.t("DIALOG_181"), game.Screen());	// resume?
			string resumed = game.Type("tap DIALOG_314", "frames 200", "screen");
			Assert.Contains(hp, resumed);
			string member = resumed.Split('\n').First(l => l.StartsWith("member " + Locale.t("MONSTER_102") + " @"));
			Assert.EndsWith(" charged", member);	// still charged, and its skill turns on
			// "member NAME @x,y charged" gives "x y".
			string at = member.Split('@')[1].Split(' ')[0].Replace(',', ' ');
			resumed = game.Type("drag " + at + " " + at, "tap OK", "frames 60", "screen");
			Assert.Matches("member " + Locale.t("MONSTER_102") + @" @\d+,\d+ on", resumed);
			var board = Board(resumed);
			game.Type(MatchingDrag(board), "frames 200");
			Assert.NotEqual(Elements(board), Elements(Board(game.Screen())));	// the move is taken
			PlayOut(game);
			Assert.Contains("view WorldMap_GamePlayResult_View", game.Type("frames 300", "screen"));
			Assert.Null(stored.run);	// floor/clear
			Assert.True(stored.coin > coin);
		}
	}

	[Fact]
	public void J15_ABattleGivenUpOrFailedIsNotOfferedAtTheNextBoot()
	{
		string folder = GameCollection.NewFolder();
		// Boots into the battle and quits at once, leaving a saved battle.
		using (InTheBattle(folder)) { }
		GameServer.Player stored = server.Users.Single();
		using (var game = new Game(folder, server.BaseUrl))
		{
			// DIALOG_315 declines the resume.
			Assert.Contains("view Landing_TouchScreenToStartView", game.Type("tap DIALOG_315", "frames 100", "screen"));
			Assert.Null(stored.run);	// the given-up battle ends with the login's restoreDump
		}
		using (var game = new Game(folder, server.BaseUrl))
		{
			Assert.DoesNotContain(Locale.t("DIALOG_181"), game.Screen());
			game.Type(LogInAgain.Concat(IntoTheFirstFloor).ToArray());
			// Unlike J14, the pause button's point is fixed here, not read from the screen.
			game.Type("drag 574 930 574 930", "tap LABEL_66", "tap OK", "frames 300");	// the pause menu's give-up
			Assert.Null(stored.run);	// floor/fail
		}
		using (var game = new Game(folder, server.BaseUrl))
		{
			Assert.DoesNotContain(Locale.t("DIALOG_181"), game.Screen());
			Assert.Contains("view Landing_TouchScreenToStartView", game.Screen());
		}
	}

	[Fact]
	public void ACorruptSavedBattleIsNotRestored()
	{
		string folder = GameCollection.NewFolder();
		using (Game game = InTheBattle(folder)) { }
		string state = Path.Combine(folder, "GameState.dat");
		// A leading "0" makes the saved battle unreadable; the boot must then offer no resume.
		File.WriteAllText(state, "0" + File.ReadAllText(state));
		using (var game = new Game(folder, server.BaseUrl))
		{
			string shown = game.Screen();
			Assert.DoesNotContain(Locale.t("DIALOG_181"), shown);
			Assert.Contains("view Landing_TouchScreenToStartView", shown);
		}
	}
}
