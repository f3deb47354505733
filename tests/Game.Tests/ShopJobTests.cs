using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The shop's jobs (J22-J24) from the start: diamonds spent on stamina, box and friend slots, diamond packs that the
// store stand-in answers unpaid, and the lucky draws with the draw machine's card reveal.
[Collection("Game")]
public class ShopJobTests
{
	readonly StringWriter screen = new StringWriter();

	// Pulls the card down the draw machine: from a point on the card (x 170-460, y above 630), 200 px down.
	const string Pull = "drag 320 700 320 500";

	GamePlayer Boot(string folder)
	{
		Host.Log = TextWriter.Null;
		var player = new GamePlayer(folder, null, screen);
		player.Boot();
		return player;
	}

	string Screen(GamePlayer player)
	{
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		return screen.ToString();
	}

	static void Run(GamePlayer player, params string[] commands) { StartJobTests.Run(player, commands); }

	GamePlayer Registered(string folder)
	{
		GamePlayer player = Boot(folder);
		Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
		Run(player, StartJobTests.NameAndPartner);
		return player;
	}

	// A registered player whose stored state is past the tutorial (a first draw, the floors cleared, as in J03), logged in again.
	GamePlayer PastTheTutorial(int diamonds, int friendPoints)
	{
		string folder = GameCollection.NewFolder();
		using (GamePlayer player = Registered(folder))
		{
			GameServer.Player stored = player.Server.Users.Single();
			stored.totalDraw = 1;
			// Every floor completed and played, so no tutorial mask covers the menus.
			stored.completedFloorIds.AddRange(player.Server.Data.floors.Select(f => f.floorId));
			stored.playedFloorIds.AddRange(stored.completedFloorIds);
			stored.diamond = diamonds;
			stored.friendPoint = friendPoints;
			stored.currentStamina = 2;
			// config/save has the server write the changed player before the next boot.
			new System.Net.Http.HttpClient().GetStringAsync(player.Server.BaseUrl + "config/save").Wait();
		}
		GamePlayer again = Boot(folder);
		Run(again, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START", "frames 60");
		// Up to four taps clear the messages and the rewards prompt until the world map shows.
		// screen still holds the text the condition just read.
		for (int i = 0; i < 4 && !Screen(again).Contains("view WorldMap_WorldMap_View"); i++)
			Run(again, screen.ToString().Contains(Locale.t("MENU_76")) ? "tap MENU_76" : "tap LABEL_OK");	// messages, the rewards prompt

		Run(again, "tap Shop");
		return again;
	}

	[Fact]
	public void J24_TheTutorialsFirstDiamondDrawIsPaidByTheFirstDrawBonusAndTheMachineRevealsTheCard()
	{
		string folder = GameCollection.NewFolder();
		using (GamePlayer registering = Registered(folder))
		{
			// the tutorial's step to the shop, whose mask leaves the footer's Shop only: the first floor cleared, three cards
			GameServer.Player me = registering.Server.Users.Single();
			me.completedFloorIds.Add(1);
			me.playedFloorIds.Add(1);
			// One card fewer leaves three, as at that tutorial step.
			me.cards.RemoveAt(me.cards.Count - 1);
			new System.Net.Http.HttpClient().GetStringAsync(registering.Server.BaseUrl + "config/save").Wait();
		}
		using (GamePlayer player = Boot(folder))
		{
			Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START");
			GameServer.Player stored = player.Server.Users.Single();
			Assert.Contains("\"" + (stored.diamond + 30) + "\"", Screen(player));	// User.diamond: the bonus shows until the first draw
			Run(player, "tap Shop", "tap MENU_10", "tap MENU_14", "tap LABEL_OK", "tap LABEL_OK", "frames 30");
			Assert.Contains("view DrawCard_FriendDraw_View", Screen(player));
			Assert.Equal(5, stored.diamond);	// 5 + 30 - 30
			Assert.Equal(15000, stored.coin);	// the draw's 10,000 coins

			// The drag starts below the card, so nothing is drawn.
			Run(player, "drag 320 600 320 400", "frames 120");	// not on the card: no draw
			Assert.DoesNotContain("Lv.1/", Screen(player));
			Run(player, Pull, "frames 120");
			GameServer.Card drawn = stored.cards.Last();
			Assert.Contains("\"" + Locale.t("MONSTER_" + drawn.monsterId) + "\"", Screen(player));
			Assert.True(Game.runtimeData.user.inventory.cards.ContainsKey(drawn.cardId));

			Run(player, "tap LABEL_OK");
			Assert.Contains("view Shop_Gacha_Menu_View", Screen(player));
			Assert.Equal(1, stored.totalDraw);
		}
	}

	[Fact]
	public void J22_DiamondsRecoverStaminaAndExtendTheBoxAndTheFriendSlots()
	{
		using (GamePlayer player = PastTheTutorial(10, 0))
		{
			GameServer.Player stored = player.Server.Users.Single();
			Run(player, "tap MENU_8", "tap LABEL_OK", "tap LABEL_OK");
			Assert.Equal(stored.maxStamina, stored.currentStamina);
			Assert.Equal(stored.maxStamina, Game.runtimeData.user.currentStamina);
			Run(player, "tap MENU_8");
			Assert.Contains(Locale.t("DIALOG_STAMINA_FULL"), Screen(player));

			Run(player, "tap LABEL_OK", "tap MENU_7", "tap LABEL_OK", "tap LABEL_OK", "tap MENU_11", "tap LABEL_OK", "tap LABEL_OK");
			// Three buys at one diamond each take 10 to 7, and the box and the friend slots each
			// go from 20 to 25.
			Assert.Equal(new[] { 7, 25, 25 }, new[] { stored.diamond, stored.inventoryCapacity, stored.friendsCapacity });
			Run(player, "tap Inventory");
			// Four cards in a box of 25.
			Assert.Contains("\"4/25\"", Screen(player));

			// more cards than the box holds: entering a zone opens General_BoxFull, whose extend adds 5 slots
			Game.runtimeData.user.inventoryCapacity = stored.inventoryCapacity = 3;
			Run(player, "tap WorldMap", "tap WATER");
			Assert.Contains("view General_BoxFull", Screen(player));
			Run(player, "tap LABEL_OK", "tap LABEL_OK");
			// One more diamond spent, 7 to 6, and the box goes from 3 to 8.
			Assert.Equal(new[] { 6, 8 }, new[] { stored.diamond, Game.runtimeData.user.inventoryCapacity });
		}
	}

	[Fact]
	public void J22_TooFewDiamondsAskToBuyDiamondsWhetherTheClientOrTheServerFindsThemShort()
	{
		using (GamePlayer player = PastTheTutorial(0, 0))
		{
			GameServer.Player stored = player.Server.Users.Single();
			Run(player, "tap MENU_8", "tap LABEL_OK");	// the client's check
			Assert.Contains(Locale.t("DIALOG_80"), Screen(player));
			Run(player, "tap LABEL_CANCEL");

			Game.runtimeData.user.diamond = 1;	// the client thinks it has one: the server answers short
			Run(player, "tap MENU_7", "tap LABEL_OK");
			Assert.Contains(Locale.t("DIALOG_80"), Screen(player));
			// Nothing was spent, and the box keeps its 20 slots.
			Assert.Equal(new[] { 0, 20 }, new[] { stored.diamond, stored.inventoryCapacity });
		}
	}

	[Fact]
	public void J23_TheDiamondPacksAreListedAndABuyAnswersUnpaid()
	{
		using (GamePlayer player = PastTheTutorial(10, 0))
		{
			Run(player, "tap MENU_5");
			string shown = Screen(player);
			Assert.Contains("view Shop_Diamond_Menu_View", shown);
			Assert.Contains("\"6 Diamonds\"", shown);
			Assert.Contains("\"80 Diamonds\"", shown);

			Run(player, "tap 36 Diamonds", "tap LABEL_OK");
			Assert.Contains(Locale.t("DIALOG_PAYMENT_FAILED"), Screen(player));
			Run(player, "tap LABEL_OK");
			Assert.Contains("view Shop_Diamond_Menu_View", Screen(player));
			// An unpaid buy changes the diamonds neither on the server nor in the client.
			Assert.Equal(10, player.Server.Users.Single().diamond);
			Assert.Equal(10, Game.runtimeData.user.diamond);
		}
	}

	[Fact]
	public void J24_AFriendPointDrawAndATenDrawAddTheirCardsAndCountTheDraws()
	{
		using (GamePlayer player = PastTheTutorial(300, 200))
		{
			GameServer.Player stored = player.Server.Users.Single();
			Run(player, "tap MENU_10", "tap MENU_13", "tap LABEL_OK", "frames 30");
			// All 200 friend points pay one draw: totalDraw goes from 1 to 2 and the cards from 4
			// to 5.
			Assert.Equal(new[] { 0, 2, 5 }, new[] { stored.friendPoint, stored.totalDraw, stored.cards.Count });
			Run(player, "back");	// the card is drawn already: back leaves the machine
			Assert.Contains("view Shop_Gacha_Menu_View", Screen(player));
			Run(player, "tap MENU_13");
			Assert.Contains(Locale.t("DIALOG_59"), Screen(player));

			var collected = stored.collectedMonsterIds.ToList();
			Run(player, "tap LABEL_OK", "tap LABEL_TC_36", "tap LABEL_OK", "tap LABEL_OK", "frames 30", Pull, "frames 90");
			Assert.Contains("view Shop_DrawCardsResult_View", Screen(player));
			// The ten draw spends all 300 diamonds: ten cards more (5 to 15) and ten draws more (2
			// to 12).
			Assert.Equal(new[] { 0, 12, 15 }, new[] { stored.diamond, stored.totalDraw, stored.cards.Count });
			// The cards after the first five are the ones just drawn.
			Assert.All(stored.cards.Skip(5), c => Assert.True(Game.runtimeData.user.inventory.cards.ContainsKey(c.cardId)));

			// the result's reveal: a tap, then each card in turn, a new monster's card shown until OK
			string seen = "";
			Run(player, "frames 30", "tap TouchDetection");
			// At most 12 rounds, stopping once the gacha menu is back.
			for (int i = 0; i < 12 && !seen.Contains("view Shop_Gacha_Menu_View"); i++)
			{
				seen += Screen(player);
				Run(player, "tap LABEL_OK", "frames 30");
			}
			// Only monsters not collected before the draw need to have been shown.
			Assert.All(stored.cards.Skip(5).Select(c => c.monsterId).Except(collected), id => Assert.Contains("\"" + Locale.t("MONSTER_" + id) + "\"", seen));
		}
	}
}
