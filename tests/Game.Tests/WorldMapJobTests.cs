using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The world map and the menu frame, run as a player runs them (J06, J08, J27, J28, J32): a player registers, the
// server stand-in is given their progress, and they log in again.
[Collection("Game")]
public class WorldMapJobTests : IDisposable
{
	readonly StringWriter screen = new StringWriter();
	readonly StringBuilder seen = new StringBuilder();	// the screens passed on the way to the world map
	readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);
	readonly string folder = GameCollection.NewFolder();

	public WorldMapJobTests()
	{
		// Sends the host's log to memory for this test.
		Host.Log = new StringWriter();
		server.Start(0);
	}

	public void Dispose()
	{
		server.Stop();
	}

	GamePlayer Boot()
	{
		var player = new GamePlayer(folder, server.BaseUrl, screen);
		player.Boot();
		return player;
	}

	string Screen(GamePlayer player)
	{
		// The writer is shared, so clearing it first leaves only this screen in the result. The
		// append keeps every screen in `seen` for the asserts on earlier states.
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		seen.Append(screen);
		return screen.ToString();
	}

	/// <summary>
	/// Single() throws unless exactly one user is stored. Each test has its own server and
	/// registers one player.
	/// </summary>
	GameServer.Player Stored { get { return server.Users.Single(); } }

	// Registers, gives the player the first `floors` floors cleared (past the tutorial from floor 7 on), logs in again
	// and goes past the messages (Later on the rewards prompt, the calendar left open).
	GamePlayer LogInAgain(int floors, Action<GameServer.Player> more = null)
	{
		using (GamePlayer player = Boot())
		{
			StartJobTests.Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
			StartJobTests.Run(player, StartJobTests.NameAndPartner);
			// Records the registration screens into `seen`, which the tests check for the new
			// player's map and the post-login prompt.
			Screen(player);
		}
		GameServer.Player p = Stored;
		StartJobTests.Cleared(server, p, floors);
		if (more != null) more(p);
		return LogIn();
	}

	// Boots and logs the stored player in, past the messages as above.
	GamePlayer LogIn()
	{
		GamePlayer again = Boot();
		StartJobTests.Run(again, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START");
		// Taps through at most five prompts, so a screen that never moves fails the asserts
		// instead of hanging. It stops on the world map, or on the calendar, which is left open.
		// It taps MENU_76 ("Later") when the rewards prompt is up and LABEL_OK otherwise.
		for (int i = 0; i < 5 && !Screen(again).Contains("view WorldMap_WorldMap_View") && !screen.ToString().Contains("CalendarItem"); i++)
			StartJobTests.Run(again, screen.ToString().Contains(Locale.t("MENU_76")) ? "tap MENU_76" : "tap LABEL_OK");
		return again;
	}

	[Fact]
	public void J06_AZoneOpensOnceTheStagesBeforeItAreClearedAndTheMapHoldsItsDecorationsAndTheNews()
	{
		using (GamePlayer player = LogInAgain(7))	// past the tutorial: its mask covers the map but for the zone it points at
		{
			Assert.Contains("button FIRE (disabled)", seen.ToString());	// the new player's map
			string map = Screen(player);
			Assert.Contains("button WATER\n", map);
			Assert.Contains("button FIRE\n", map);
			Assert.Contains("button LIGHT\n", map);	// stages 1 to 4 cleared
			Assert.Contains("button DARK (disabled)", map);
			Assert.Contains("button Bduck", map);
			Assert.Contains("button Reward", map);
			Assert.Contains("All floors are open today.", map);	// the news ticker

			StartJobTests.Run(player, "tap Bduck");
			Assert.Contains(Locale.t("LABEL_BDUCK_1"), Screen(player));
			StartJobTests.Run(player, "tap LABEL_OK", "tap FIRE");
			Assert.Contains("\"Ember Hills\"", Screen(player));
		}
	}

	[Fact]
	public void TheStoryZoneListsItsStoryAndTheStorysStages()
	{
		using (GamePlayer player = LogInAgain(11))
		{
			StartJobTests.Run(player, "tap STORY", "tap Button0", "tap Button0");
			Assert.Contains("\"The Sea Legend\"", Screen(player));
			StartJobTests.Run(player, "tap StoryPanel(Clone)");
			Assert.Contains("\"The Lost Tide\"", Screen(player));
			Assert.Equal(new[] { 9 }, Game.database.stories[1].stages.Keys);
		}
	}

	// The chest's window, in seconds of a server day long enough that the test stays within one day.
	void ChestOpensIn(int seconds)
	{
		// The chest closes 3600 s after it opens. With ChestOpensIn(3590), it is due in 59 min 50
		// s, so the countdown shows "0:59:".
		server.Data.dayLength = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 100000;
		server.Data.chest.start = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + seconds;
		server.Data.chest.end = server.Data.chest.start + 3600;
	}

	[Fact]
	public void J08_TheChestCountsDownAndOnceDueATapClaimsItsCoins()
	{
		// Opened a minute ago, so the chest is due now and stays open for another 59 minutes.
		ChestOpensIn(-60);
		using (GamePlayer player = LogInAgain(7))
		{
			int coin = Stored.coin;
			StartJobTests.Run(player, "tap FixedTimeReward");
			Assert.Equal(coin + 300, Stored.coin);
			Assert.Equal(Stored.coin, Game.runtimeData.user.coin);
			Assert.Contains(Locale.t("DIALOG_132"), Screen(player));	// the coins' cut-scene
			Assert.DoesNotContain("button FixedTimeReward", screen.ToString());
		}
	}

	[Fact]
	public void TappingTheChestBeforeItIsDueTellsWhenItOpens()
	{
		ChestOpensIn(3590);
		using (GamePlayer player = LogInAgain(7))
		{
			int coin = Stored.coin;
			Assert.Contains("\"0:59:", Screen(player));	// the countdown
			StartJobTests.Run(player, "tap FixedTimeReward");
			Assert.Contains(FixedTimeRewardManager.GetInstance().GetRewardNotReadyToClaimMessage(), Screen(player));
			Assert.Equal(coin, Stored.coin);
		}
	}

	[Fact]
	public void J27_TheGiftBoxOpensTheRewardsAndAClaimedRewardReachesThePlayer()
	{
		using (GamePlayer player = LogInAgain(7))
		{
			Assert.Contains(Locale.t("DIALOG_146"), seen.ToString());	// the post-login prompt
			int coin = Stored.coin;
			StartJobTests.Run(player, "tap Reward");
			Assert.Contains("view Quest_Menu_View", Screen(player));
			StartJobTests.Run(player, "tap LABEL_58", "tap Welcome gift", "tap LABEL_OK");
			Assert.Equal(coin + 1000, Stored.coin);
			string list = Screen(player);
			Assert.Contains(Locale.t("DIALOG_132"), list);
			Assert.DoesNotContain("Welcome gift", list);

			StartJobTests.Run(player, "tap MenuBackButton(Clone)", "tap LABEL_TC_108");
			list = Screen(player);
			Assert.Contains("\"Clear a floor\"", list);
			Assert.Contains("(disabled) \"Clear eight floors\"", list);	// locked: 7 of 8 floors

			// The frames let the request reach the server before its stored rewards are checked.
			Game.RemoveReward(5, rewards => { });
			player.Command("frames 30");
			Assert.Contains("5", Stored.claimedRewards);
		}
	}

	[Fact]
	public void ALockedMissionTakesNoTap()
	{
		using (GamePlayer player = LogInAgain(7))
		{
			StartJobTests.Run(player, "tap Reward", "tap LABEL_TC_108");
			Assert.Contains("(disabled) \"Clear eight floors\"", Screen(player));	// locked: its collider is off
			screen.GetStringBuilder().Clear();
			// Cleared so the refusal is the only text read back.
			player.Command("tap Clear eight floors");
			Assert.Contains("'Clear eight floors' takes no tap", screen.ToString());
			Assert.Contains("(disabled) \"Clear eight floors\"", Screen(player));	// the missions stay on the screen
			Assert.Empty(Stored.claimedRewards);
			Assert.Equal(4, Stored.cards.Count);
		}
	}

	[Fact]
	public void AClaimedOrALockedRewardIsNotGrantedAgain()
	{
		using (GamePlayer player = LogInAgain(7))
		{
			int coin = Stored.coin;
			// Reward 1 is claimed twice and the locked reward 4 once. Only one 1000-coin grant may
			// reach the server, and no card.
			Game.ClaimReward(1, (compensated, pending) => { });
			Game.ClaimReward(1, (compensated, pending) => { });
			Game.ClaimReward(4, (compensated, pending) => { });
			// Gives the queued requests frames to finish before the server's totals are read.
			player.Command("frames 60");
			Assert.Equal(coin + 1000, Stored.coin);
			Assert.Equal(Stored.coin, Game.runtimeData.user.coin);
			Assert.Equal(4, Stored.cards.Count);	// the starters: no card from the locked mission
		}
	}

	[Fact]
	public void J28_TheFirstLoginOfADayShowsTheCalendarOnTheDayReachedAndTheNextDayMovesItOn()
	{
		// Whole UTC days since the Unix epoch. A lastLoginDay of today - 1 with loginDay 1 makes
		// this login the first of a new day, so the calendar marks day 2.
		int today = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400);
		using (GamePlayer player = LogInAgain(7, p => { p.lastLoginDay = today - 1; p.loginDay = 1; }))
		{
			string calendar = Screen(player);
			Assert.Contains("\"Day 1\"", calendar);
			Assert.Contains(Locale.t("LABEL_TC_116"), calendar);	// today, day 2
			Assert.Contains("\"Day 4\"", calendar);	// the ends of the rows, on the screen
			Assert.Contains("\"Day 7\"", calendar);
			int friendPoint = Stored.friendPoint;
			StartJobTests.Run(player, "tap LABEL_TC_32");
			Assert.Equal(friendPoint + 20, Stored.friendPoint);

			// Moves the stored player back a day without touching the clock. DailyUpdate then
			// counts another login, so loginDay goes from 2 to 3.
			Stored.lastLoginDay = today - 1;	// the next day
			Core.DailyUpdate(true);
			player.Command("frames 200");
			for (int i = 0; i < 5 && !Screen(player).Contains("CalendarItem"); i++)
				StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Equal(3, Stored.loginDay);
			Assert.Contains("\"Day 2\"", screen.ToString());
		}
	}

	[Fact]
	public void J32_TheInventorysBadgeCountsTheCardsNotSeenYetAndClearsOnceTheInventoryShowsThemForGood()
	{
		using (GamePlayer player = LogInAgain(7))
		{
			Assert.Contains("button Inventory \"4\"", Screen(player));	// the starter cards
			StartJobTests.Run(player, "tap Inventory", "tap WorldMap");
			Assert.Contains("button Inventory\n", Screen(player));
		}
		// Added straight to the store while no client runs, so on the next login it is the only
		// card not yet seen.
		Stored.cards.Add(new GameServer.Card { cardId = 99, monsterId = 101, level = 1 });
		using (GamePlayer player = LogIn())
			Assert.Contains("button Inventory \"1\"", Screen(player));	// the next run: the new card only
	}

	[Fact]
	public void J32_TheMenuFrameShowsThePlayerAndItsTabsOpenTheirViews()
	{
		using (GamePlayer player = LogInAgain(7, p => { p.currentStamina = 15; p.lastStaminaRecharge = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }))
		{
			string frame = Screen(player);
			foreach (string text in new[] { "\"Hero\"", "\"1\"", "\"5\"", "\"5,000\"", "\"0 / 10\"", "\"15\"", "\"/20\"", "button Team \"" })
				Assert.Contains(text, frame);
			// lastStaminaRecharge is now, so the timer reads 08:00 or a little less as seconds
			// pass.
			Assert.Matches("\"0(8:00|7:[0-5][0-9])\"", frame);	// the stamina timer, at the server's span of 480 s
			Assert.Equal(server.Data.staminaRechargeSpan, Game.runtimeData.staminaRechargeSpan);

			foreach (var tab in new[] { "Team|Team_", "Inventory|Inventory_", "Shop|Shop_", "Preferences|Preferences_", "WorldMap|WorldMap_WorldMap_View" })
			{
				// Each entry is "button|view prefix".
				string[] t = tab.Split('|');
				StartJobTests.Run(player, "tap " + t[0]);
				Assert.Contains("view " + t[1], Screen(player));
			}
		}
	}
}
