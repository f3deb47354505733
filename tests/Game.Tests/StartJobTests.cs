using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The jobs of the start, run as a player runs them: the host program boots the game against the
// game server stand-in on a loopback port, and typed commands stand for the finger and the eyes.
[Collection("Game")]
public class StartJobTests
{
	readonly StringWriter screen = new StringWriter();
	readonly StringWriter log = new StringWriter();

	GamePlayer Boot(string dataFolder = null)
	{
		Host.Log = log;
		var player = new GamePlayer(dataFolder ?? GameCollection.NewFolder(), null, screen);
		player.Boot();
		return player;
	}

	string Screen(GamePlayer player)
	{
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		return screen.ToString();
	}

	// Commands with the keys of the texts they name, as the screen shows them.
	internal static void Run(GamePlayer player, params string[] commands)
	{
		foreach (string command in commands)
			player.Command(Typed(command));
	}

	// A tap or hold on a text named by its key: the text the screen shows (a name with no text is kept).
	internal static string Typed(string command)
	{
		string[] words = command.Split(new[] { ' ' }, 2);
		return (words[0] == "tap" || words[0] == "hold") && words[1].Contains('_') ? words[0] + " " + Locale.t(words[1]) : command;
	}

	// Taps OK on the messages of the day, if any, and Later on the rewards prompt, until the world map shows.
	void PastTheMessages(GamePlayer player)
	{
		for (int i = 0; i < 4 && !Screen(player).Contains("view WorldMap_WorldMap_View"); i++)
			Run(player, screen.ToString().Contains(Locale.t("MENU_76")) ? "tap MENU_76" : "tap LABEL_OK");
	}

	// J02's steps after the login choice: name, partner (fire), confirm.
	internal static readonly string[] NameAndPartner = { "tap NameField", "type Hero", "tap OkButton", "tap LABEL_OK", "tap MONSTER_5", "tap OkButton", "frames 200" };

	// A registered player's stored progress: a first draw, floors 1 to n cleared and played, and their stages. From floor 7 on
	// the player is past the tutorial, whose mask covers all but the step it points at (README's world map paragraph).
	internal static void Cleared(GameServer.Server server, GameServer.Player stored, int floors)
	{
		stored.totalDraw = 1;
		stored.completedFloorIds = Enumerable.Range(1, floors).ToList();
		stored.playedFloorIds = stored.completedFloorIds.ToList();
		stored.completedStageIds = server.Data.stages.Where(s => server.Data.FloorsOf(s).All(f => f.floorId <= floors)).Select(s => s.stageId).ToList();
	}

	// A login again from the landing screen, past the messages of the day and the prompts (Later), to the world map.
	internal static void LogInAgain(GamePlayer player)
	{
		Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START");
		for (int i = 0; i < 5 && !player.Screen().Contains("view WorldMap_WorldMap_View"); i++)
			Run(player, player.Screen().Contains(Locale.t("MENU_76")) ? "tap MENU_76" : "tap LABEL_OK");
	}

	// The boot with no server at its config address offers a Retry, which asks again; once the server answers, the boot goes on.
	[Fact]
	public void J01_BootLoadsTheRemoteConfigAndTheCoreSceneAndShowsTheLandingScreen()
	{
		Core.Config.isTestingPayment = false;
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Host.Log = log;
		using (var player = new GamePlayer(GameCollection.NewFolder(), "http://127.0.0.1:" + port + "/", screen) { Server = new GameServer.Server(GameServer.Server.DefaultDataFile, null) })
		{
			player.Boot();
			Run(player, "frames 400", "tap LABEL_RETRY", "frames 400");
			Assert.Contains(Locale.t("DIALOG_NETWORK_FAILED"), Screen(player));
			player.Server.Start(port);
			Run(player, "tap LABEL_RETRY");
			string shown = Screen(player);
			Assert.Contains("view Landing_TouchScreenToStartView", shown);
			Assert.Contains(Locale.t("LABEL_TOUCH_SCREEN_TO_START"), shown);
			Assert.True(Core.coreLoadComplete);
			Assert.True(Core.Config.isTestingPayment);	// from the server's config
		}
	}

	[Fact]
	public void J37_BootSetsUpTheAdTrackersAndTapjoy()
	{
		using (Boot())
		{
			string lines = log.ToString();
			Assert.Contains("InMobi", lines);
			Assert.Contains("test-inmobi-app", lines);
			Assert.Contains("test-tapjoy-app", lines);
		}
	}

	[Fact]
	public void J02_ANewPlayerChoosesALoginANameAndAPartnerAndReachesTheWorldMap()
	{
		using (GamePlayer player = Boot())
		{
			Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
			Run(player, NameAndPartner);
			string shown = Screen(player);
			Assert.Contains("view WorldMap_WorldMap_View", shown);
			Assert.Contains("\"Hero\"", shown);

			GameServer.Player stored = player.Server.Users.Single();
			Assert.Equal("Hero", stored.name);
			Assert.Equal("device", stored.loginType);
			Assert.Contains(stored.cards, c => c.monsterId == 5);
			Assert.Equal(stored.uid, Game.runtimeData.user.uid);
		}
	}

	[Fact]
	public void J03_ASavedPlayerLogsInAgainLoadsTheGameDataAndSeesTheMessagesOfTheDay()
	{
		string folder = GameCollection.NewFolder();
		using (GamePlayer player = Boot(folder))
		{
			Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
			Run(player, NameAndPartner);
			GameServer.Player registered = player.Server.Users.Single();
			registered.totalDraw = 1;	// past the tutorial, which skips the messages
			registered.completedFloorIds.AddRange(player.Server.Data.floors.Select(f => f.floorId));
			registered.playedFloorIds.AddRange(registered.completedFloorIds);
			registered.completedStageIds.AddRange(player.Server.Data.stages.Select(st => st.stageId));
			new System.Net.Http.HttpClient().GetStringAsync(player.Server.BaseUrl + "config/save").Wait();	// the server keeps its state after each request
		}
		using (GamePlayer player = Boot(folder))
		{
			GameServer.Player stored = player.Server.Users.Single();
			string landing = Screen(player);
			Assert.Contains("view Landing_TouchScreenToStartView", landing);
			Assert.Contains(Locale.t("DIALOG_EMERGENCY"), landing);	// the server's emergency notice, over the landing

			Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START");
			PastTheMessages(player);	// mail, announcement, news
			Assert.Contains("view WorldMap_WorldMap_View", Screen(player));
			Assert.NotNull(stored.session);

			// the login data of the server's shape is in the model
			Assert.Equal(stored.cards.Select(c => c.monsterId).OrderBy(i => i), Game.runtimeData.user.inventory.cards.Values.Select(c => c.monsterId).OrderBy(i => i));
			Assert.Equal(player.Server.Data.stages.Count, Game.database.stages.Count);
			Assert.Equal(player.Server.Data.floors.Count, Game.database.floors.Count);
		}
	}

	[Fact]
	public void J04_AnEmailAccountLogsInOnANewDeviceWithItsPassword()
	{
		string first = GameCollection.NewFolder(), second = GameCollection.NewFolder();
		string[] email = { "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_106", "tap EMailField", "type hero@example.com", "tap PasswordField", "type secret12", "tap OkButton", "tap LABEL_OK" };
		using (GamePlayer player = Boot(first))
		{
			Run(player, email);
			Run(player, NameAndPartner);
			Assert.Equal("email", player.Server.Users.Single().loginType);
		}
		Directory.CreateDirectory(second);
		File.Copy(Path.Combine(first, "server-state.json"), Path.Combine(second, "server-state.json"));
		using (GamePlayer player = Boot(second))
		{
			Run(player, email);
			Run(player, "tap LABEL_OK", "frames 200");	// the account exists: log in to it
			PastTheMessages(player);
			Assert.Contains("view WorldMap_WorldMap_View", Screen(player));
			Assert.Equal(player.Server.Users.Single().uid, Game.runtimeData.user.uid);
		}
	}

	[Fact]
	public void StaminaComesBackOneForEachRechargeSpanThatPassed()
	{
		using (GamePlayer player = Boot())
		{
			Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
			Run(player, NameAndPartner);
			User user = Game.runtimeData.user;
			user.currentStamina = user.maxStamina - 5;
			DateTime last = Common.UtcNow.AddSeconds(-(2 * Game.runtimeData.staminaRechargeSpan + 5));
			user.lastStaminaRecharge = last;
			player.Command("frames 45");	// the footer's timer ticks each second
			Assert.Equal(user.maxStamina - 3, user.currentStamina);
			Assert.Equal(last.AddSeconds(2 * Game.runtimeData.staminaRechargeSpan), user.lastStaminaRecharge);
		}
	}

	[Fact]
	public void CardsAndHelpersSortByTheChosenOrderWithTiesByIdentity()
	{
		using (GamePlayer player = Boot())
		{
			Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
			Run(player, NameAndPartner);
			Game.SortInventory(SortType.ATTACK, SortCardsFor.INVENTORY, false);
			var cards = Game.runtimeData.sortedInventory;
			Assert.Equal(Game.runtimeData.user.inventory.cards.Count, cards.Count);
			for (int i = 1; i < cards.Count; i++)
				Assert.True(cards[i - 1].attack > cards[i].attack || cards[i - 1].attack == cards[i].attack && cards[i - 1].monsterId < cards[i].monsterId);

			DateTime now = DateTime.Now;
			Game.runtimeData.helpers = new System.Collections.Generic.List<Helper> {
				new Helper { uid = 3, lastlogin = now.AddHours(-5), used = 1 },
				new Helper { uid = 1, lastlogin = now.AddHours(-1), used = 4 },
				new Helper { uid = 2, lastlogin = now.AddHours(-3), used = 4 } };
			Game.SortHelpers(SortType.LAST_ONLINE);
			Assert.Equal(new[] { 1, 2, 3 }, Game.runtimeData.sortedHelper.Select(h => h.uid));
			Game.SortHelpers(SortType.USED_TIME);
			Assert.Equal(new[] { 1, 2, 3 }, Game.runtimeData.sortedHelper.Select(h => h.uid));
			Game.runtimeData.helpers[0].used = 9;
			Game.SortHelpers(SortType.USED_TIME);
			Assert.Equal(new[] { 3, 1, 2 }, Game.runtimeData.sortedHelper.Select(h => h.uid));
		}
	}

	[Fact]
	public void J03_OnResumeAfterTheServersDayHasTurnedTheGameRunsTheDailyUpdate()
	{
		var server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);
		server.Data.dayLength = 2;	// seconds
		server.Start(0);
		try
		{
			using (var player = new GamePlayer(GameCollection.NewFolder(), server.BaseUrl, screen))
			{
				player.Boot();
				Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
				Run(player, NameAndPartner);
				Assert.DoesNotContain(Locale.t("DIALOG_DAILY_UPDATE"), Screen(player));
				System.Threading.Thread.Sleep(2100);	// the server's day turns
				Run(player, "frames 90", "pause");
				Assert.Contains(Locale.t("DIALOG_DAILY_UPDATE"), Screen(player));

				Game.runtimeData.serverTimeOffset = 0;	// the game's day is the player's local one, also when the clocks agree
				Game.runtimeData.user.timeZone = 8;
				Assert.InRange((Common.Now - DateTime.UtcNow).TotalHours, 7.9, 8.1);
			}
		}
		finally
		{
			server.Stop();
		}
	}
}
