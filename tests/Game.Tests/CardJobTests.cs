using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The card jobs (J17-J21), run as a player runs them from the start: the inventory, the team, power up, evolve
// and sell, against the game server stand-in.
[Collection("Game")]
public class CardJobTests
{
	/// <summary>
	/// One writer for every GamePlayer of a test; Screen clears it first, so only the screen
	/// command's output is read.
	/// </summary>
	readonly StringWriter screen = new StringWriter();

	// A new player (partner: monster 5, fire) on a server whose game data the test may change first, past the tutorial
	// (whose mask covers the footer) and logged in again; the starter cards are the partner and the extra cards, the
	// first three of them in team 1, the partner the helper.
	GamePlayer Start(Action<GameServer.GameData> change = null)
	{
		var server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);
		// Runs before Start, so the new player registers with the changed data.
		if (change != null) change(server.Data);
		server.Start(0);
		string folder = GameCollection.NewFolder();
		using (var registering = new GamePlayer(folder, server.BaseUrl, screen))
		{
			registering.Boot();
			StartJobTests.Run(registering, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
			StartJobTests.Run(registering, StartJobTests.NameAndPartner);
		}
		StartJobTests.Cleared(server, server.Users.Single(), 7);
		// Only this player has Server set, which Stored needs.
		var player = new GamePlayer(folder, server.BaseUrl, screen) { Server = server };
		player.Boot();
		StartJobTests.LogInAgain(player);
		return player;
	}

	// Two fire 102s (cards 6 and 7) out of the teams.
	static void TwoSpareMaterials(GameServer.GameData data)
	{
		// Card ids follow the partner (card 1) in order: 101→2, 102→3, 103→4, 101→5, 102→6, 102→7.
		data.newUser.extraCards = new System.Collections.Generic.List<int> { 101, 102, 103, 101, 102, 102 };
	}

	string Screen(GamePlayer player)
	{
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		return screen.ToString();
	}

	// Taps the icon of a card in the grid on the screen.
	static void TapCard(GamePlayer player, int cardId)
	{
		// Only icons active in the hierarchy count, so hidden cached icons are passed over; First
		// throws when no shown icon holds the card.
		var icon = UnityEngine.Object.FindObjectsOfType(typeof(GridViewDataCardIcon)).Cast<GridViewDataCardIcon>().First(i =>
			i.gameObject.activeInHierarchy && i.name.StartsWith("CachedCardIcon") && i.data is DataCardIcon d && d.card != null && d.card.cardId == cardId);
		player.Command("tap " + icon.name);
	}

	static GameServer.Player Stored(GamePlayer player)
	{
		// Throws unless the server holds exactly one player.
		return player.Server.Users.Single();
	}

	[Fact]
	public void J17_TheInventoryListsSortsAndFiltersCardsAndACardsOptionsShowItsDetailAndBookmarkIt()
	{
		using (GamePlayer player = Start())
		{
			StartJobTests.Run(player, "tap Inventory");
			Assert.Contains("view Inventory_Inventory_View", Screen(player));
			Assert.Contains("\"4/20\"", Screen(player));

			StartJobTests.Run(player, "tap LABEL_61", "tap LABEL_14");	// sort by HP
			Assert.Equal(new[] { 5, 103, 101, 102 }, Game.GetFilteredInventory().Select(c => c.monsterId));
			StartJobTests.Run(player, "tap LABEL_14", "tap Fire", "tap ConfirmButton");
			Assert.Equal(new[] { 5, 102 }, Game.GetFilteredInventory().Select(c => c.monsterId));

			TapCard(player, 1);	// the partner
			string options = Screen(player);
			Assert.Contains(Locale.t("MENU_40"), options);
			Assert.Contains("\"" + Locale.t("MENU_15") + "\"", options);	// evolve: monster 5 evolves
			StartJobTests.Run(player, "tap MENU_40");
			string detail = Screen(player);
			Assert.Contains(Locale.t("MONSTER_5"), detail);
			Assert.Contains("HP 250  ATK 150  REC 40", detail);
			Assert.Contains(Locale.t("NORMAL_2") + " Lv.1", detail);

			StartJobTests.Run(player, "tap LABEL_OK", "tap LABEL_26");
			Assert.True(Game.runtimeData.user.inventory.GetCard(1).bookmark);
		}
	}

	[Fact]
	public void J18_ATeamIsEditedWithBothPickersOverTwoTeamsAndSavedButNotLeftWithNoLeader()
	{
		using (GamePlayer player = Start())
		{
			StartJobTests.Run(player, "tap Team", "tap CachedCardIcon - 0", "tap CachedCardIcon - 0");	// the leader's place, then "remove"
			StartJobTests.Run(player, "tap Inventory");
			Assert.Contains(Locale.t("DIALOG_20"), Screen(player));
			StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Contains("view Team_Team_View", Screen(player));

			StartJobTests.Run(player, "tap MENU_32");	// the multi picker: the partner leads again
			Assert.Contains("view Team_SetMultiTeammate_View", Screen(player));
			TapCard(player, 1);
			StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Equal(1, Game.runtimeData.user.currentTeam.cards[0].cardId);

			StartJobTests.Run(player, "tap Tab1", "tap CachedCardIcon - 0");	// the second team's leader, with the single picker
			Assert.Contains("view Team_SetSingleTeammate_View", Screen(player));
			TapCard(player, 3);
			StartJobTests.Run(player, "tap MENU_39");
			StartJobTests.Run(player, "tap Inventory");
			Assert.Contains("view Inventory_Inventory_View", Screen(player));
			// Each team is stored as five card ids, 0 for an empty place.
			Assert.Equal(new[] { "1,2,3,0,0", "3,0,0,0,0" }, Stored(player).teams.Take(2));
		}
	}

	[Fact]
	public void J19_APowerUpEatsTwoCardsForCoinsAndExpThenShowsTheAnimationAndTheResult()
	{
		using (GamePlayer player = Start(TwoSpareMaterials))
		{
			StartJobTests.Run(player, "tap Inventory");
			TapCard(player, 1);
			StartJobTests.Run(player, "tap MENU_19", "tap CachedCardIcon - 0");	// a material's place: the material picker
			TapCard(player, 2);	// in the team: not taken
			StartJobTests.Run(player, "tap LABEL_OK");
			TapCard(player, 6);
			TapCard(player, 7);
			StartJobTests.Run(player, "tap LABEL_OK");
			// 2 materials × 100 coins = 200.
			Assert.Contains("\"Cost: 200 coins\"", Screen(player));	// LABEL_17_1 with the cost
			Assert.Equal(new[] { 6, 7 }, Game.runtimeData.monsterUpgradeChildrens.Where(c => c != null).Select(c => c.cardId));

			StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Contains("view UpgradeAnimation_View", Screen(player));
			StartJobTests.Run(player, "frames 300");
			string result = Screen(player);
			Assert.Contains("view Inventory_UpgradeResult_View", result);
			Assert.Contains("+450 Exp", result);	// 150 each, half as much again for the same element

			GameServer.Card partner = Stored(player).cards.Single(c => c.cardId == 1);
			Assert.Equal(450, partner.exp);
			Assert.Equal(5000 - 2 * 100, Stored(player).coin);	// 100 a material at level 1
			Assert.Equal(4800, Game.runtimeData.user.coin);
			Assert.DoesNotContain(Stored(player).cards, c => c.cardId == 6 || c.cardId == 7);
			StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Contains("view Inventory_Inventory_View", Screen(player));
		}
	}

	[Fact]
	public void J19_APowerUpCostingMoreCoinsThanThePlayerHasIsRefused()
	{
		// 150 coins is less than the 200 the two materials cost.
		using (GamePlayer player = Start(data => { TwoSpareMaterials(data); data.newUser.coin = 150; }))
		{
			StartJobTests.Run(player, "tap Inventory");
			TapCard(player, 1);
			StartJobTests.Run(player, "tap MENU_19", "tap CachedCardIcon - 0");
			TapCard(player, 6);
			TapCard(player, 7);
			StartJobTests.Run(player, "tap LABEL_OK", "tap LABEL_OK");
			Assert.Contains(Locale.t("DIALOG_139"), Screen(player));
			Assert.Equal(150, Stored(player).coin);
			// The partner and six extras: nothing was eaten.
			Assert.Equal(7, Stored(player).cards.Count);
		}
	}

	// Monster 5 at its max level (made 1 here) evolves into 6, eating its 103 (card 4, out of the team).
	[Fact]
	public void J20_ACardAtItsMaxLevelEvolvesEatingItsMaterialsAndTheEvolvedMonsterIsInTheInventory()
	{
		// maxLevel 1 puts the level-1 partner at its max level.
		using (GamePlayer player = Start(data => { TwoSpareMaterials(data); data.monsters.Single(m => m.monsterId == 5).maxLevel = 1; }))
		{
			StartJobTests.Run(player, "tap Inventory");
			TapCard(player, 1);
			StartJobTests.Run(player, "tap MENU_15");
			Assert.Contains("view Inventory_Evolve_View", Screen(player));
			// Card 4 is the only 103.
			Assert.Equal(new[] { "4" }, Game.runtimeData.monsterEvolveSacrificesList);

			StartJobTests.Run(player, "tap LABEL_OK");
			if (!Game.tutorialMode) StartJobTests.Run(player, "tap LABEL_OK");	// the confirmation (DIALOG_48), skipped in the tutorial
			Assert.Contains("view Inventory_EvolveAnimation_View", Screen(player));
			StartJobTests.Run(player, "frames 200", "tap LABEL_OK");
			Assert.Contains("view Inventory_Inventory_View", Screen(player));
			Assert.Equal(6, Game.runtimeData.user.inventory.GetCard(1).monsterId);
			Assert.Equal(6, Stored(player).cards.Single(c => c.cardId == 1).monsterId);
			// 5000 − 4000 = 1000 coins spent on the evolution.
			Assert.Equal(4000, Stored(player).coin);
			// Seven cards less card 4.
			Assert.Equal(6, Stored(player).cards.Count);
		}
	}

	[Fact]
	public void J20_ACardBelowItsMaxLevelDoesNotEvolve()
	{
		using (GamePlayer player = Start(TwoSpareMaterials))
		{
			StartJobTests.Run(player, "tap Inventory");
			TapCard(player, 1);
			StartJobTests.Run(player, "tap MENU_15", "tap LABEL_OK");
			Assert.Contains(Locale.t("DIALOG_21"), Screen(player));
			Assert.Equal(5, Stored(player).cards.Single(c => c.cardId == 1).monsterId);
		}
	}

	// The only 103 is in the team: the evolution has its materials missing, and the server is not asked.
	[Fact]
	public void AnEvolutionDoesNotEatACardInATeam()
	{
		// teamCards 4 puts card 4, the only 103, in the team.
		using (GamePlayer player = Start(data => { data.newUser.teamCards = 4; data.monsters.Single(m => m.monsterId == 5).maxLevel = 1; }))
		{
			StartJobTests.Run(player, "tap Inventory");
			TapCard(player, 1);
			StartJobTests.Run(player, "tap MENU_15");
			Assert.Empty(Game.runtimeData.monsterEvolveSacrificesList);
			Assert.False(Game.runtimeData.user.inventory.GetCard(1).readyForEvolution);
			StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Contains(Locale.t("DIALOG_75"), Screen(player));
			Assert.Equal(5, Stored(player).cards.Single(c => c.cardId == 1).monsterId);
		}
	}

	[Fact]
	public void J21_SellingCardsRaisesTheCoinsAndTheCardsLeaveButACardInATeamIsNotTaken()
	{
		using (GamePlayer player = Start(TwoSpareMaterials))
		{
			StartJobTests.Run(player, "tap Inventory", "tap MENU_17");
			Assert.Contains("view Inventory_Sell_View", Screen(player));
			TapCard(player, 2);	// in the team: its detail, not taken
			Assert.Contains(Locale.t("MONSTER_101"), Screen(player));
			StartJobTests.Run(player, "tap LABEL_OK");
			TapCard(player, 6);
			TapCard(player, 7);
			// Places with nothing selected hold ids of 0 or less.
			Assert.Equal(new[] { 6, 7 }, Game.runtimeData.selectionGridView.selectedIds.Where(id => id > 0));

			StartJobTests.Run(player, "tap LABEL_OK");
			Assert.Contains(Locale.t("DIALOG_9"), Screen(player));
			StartJobTests.Run(player, "tap LABEL_OK");
			// 50 coins for each of the two cards sold.
			Assert.Equal(5000 + 2 * 50, Stored(player).coin);
			Assert.Equal(5100, Game.runtimeData.user.coin);
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Game.runtimeData.user.inventory.cards.Keys.OrderBy(id => id));
			Assert.Contains("view Inventory_Sell_View", Screen(player));
		}
	}
}
