/*
 * Plays the social features with two players, each in their own data folder, one session after
 * another against a single game server. The server starts in the constructor and stops in Dispose,
 * and xUnit builds the class again for each test, so every test gets its own server object. Play
 * registers a folder's player by e-mail the first time, gives them progress past the tutorial on
 * the server, then boots again and clears the start-up dialogs. Between sessions the tests edit
 * the server's player records directly, and they check both the client's screen or runtime data
 * and those records.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The social jobs, run by two players (two data folders) one after the other on one game server stand-in.
[Collection("Game")]
public class SocialJobTests : IDisposable
{
	/// <summary>
	/// One server per test instance; all sessions and server-side edits in a test go through it.
	/// </summary>
	readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);
	readonly StringWriter screen = new StringWriter();
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Play registers only when a folder does not exist yet, so these paths must be absent before
	/// each player's first session.
	/// </summary>
	readonly string hero = GameCollection.NewFolder(), mira = GameCollection.NewFolder();

	public SocialJobTests()
	{
		server.Start(0);
	}

	public void Dispose()
	{
		server.Stop();
	}

	// A session of the player of a data folder: a new folder first registers an e-mail account under the name (the game keeps
	// the first device's id for the process) and is given the progress past the tutorial, whose mask covers the menus; then the
	// player logs in again and closes the messages.
	GamePlayer Play(string folder, string name)
	{
		// Host.Log is static, so it is set again at the start of every session.
		Host.Log = log;
		if (!Directory.Exists(folder))
		{
			using (var registering = new GamePlayer(folder, server.BaseUrl, screen))
			{
				registering.Boot();
				// E-mail sign-up: the address is built from the name, with a fixed password, and
				// then confirmed.
				Run(registering, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_106", "tap EMailField", "type " + name + "@example.com", "tap PasswordField", "type secret12", "tap OkButton", "tap LABEL_OK");
				// The shared name commands type "Hero"; replacing it gives each player their own
				// name, which User looks up.
				Run(registering, StartJobTests.NameAndPartner.Select(c => c.Replace("Hero", name)).ToArray());
			}
			// Runs after the registering session is disposed and changes the stored player on the
			// server directly.
			StartJobTests.Cleared(server, User(name), 7);
		}
		var player = new GamePlayer(folder, server.BaseUrl, screen);
		player.Boot();
		Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START");
		// Up to three passes, each tapping OK and MENU_76, stopping as soon as the world map is
		// shown.
		for (int i = 0; i < 3 && !Screen(player).Contains("view WorldMap_WorldMap_View"); i++)
			Run(player, "tap LABEL_OK", "tap MENU_76");	// the messages of the day, the prompts (later)
		return player;
	}

	static void Run(GamePlayer player, params string[] commands)
	{
		StartJobTests.Run(player, commands);
	}

	string Screen(GamePlayer player)
	{
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		return screen.ToString();
	}

	GameServer.Player User(string name)
	{
		// Single throws when no user or more than one user has the name, so names must stay unique
		// on the server.
		return server.Users.Single(u => u.name == name);
	}

	// Hero and Mira registered, and friends on the server.
	void TwoFriends()
	{
		// The empty using blocks only register each player and end the session; the friendship is
		// then written on both sides on the server.
		using (Play(hero, "Hero")) { }
		using (Play(mira, "Mira")) { }
		User("Hero").friends.Add(User("Mira").uid);
		User("Mira").friends.Add(User("Hero").uid);
	}

	[Fact]
	public void J25_PlayersBefriendByIdSeeEachOtherAsHelpersSetTheirOwnHelperAndRemoveAFriend()
	{
		int starter;
		using (GamePlayer player = Play(hero, "Hero"))
		{
			// Kept so the test can check that the helper card changed.
			starter = User("Hero").helperCardId;
			Run(player, "tap CardIcon(Clone)", "tap MENU_45", "tap CachedCardIcon - 1", "tap MENU_39");	// the header's helper card
		}
		GameServer.Player a = User("Hero");
		Assert.NotEqual(starter, a.helperCardId);

		using (GamePlayer player = Play(mira, "Mira"))
		{
			Run(player, "tap Social", "tap MENU_FRIEND_SEARCH", "tap IdField", "type " + a.uid, "tap OkButton", "tap MENU_FRIEND_SEND_REQUEST");
			Assert.Contains(Locale.t("DIALOG_FRIEND_REQUEST_SENT"), Screen(player));
		}
		GameServer.Player b = User("Mira");
		// The request is stored on the receiving player's record.
		Assert.Equal(new[] { b.uid }, a.friendRequests);

		using (GamePlayer player = Play(hero, "Hero"))
		{
			Run(player, "tap Social", "tap MENU_FRIEND_REQUESTS", "tap Mira", "tap MENU_FRIEND_ACCEPT", "tap Social", "tap MENU_FRIEND_LIST");
			Assert.Contains("\"Mira\"", Screen(player));
		}
		// Accepting links both players on the server.
		Assert.Equal(new[] { b.uid }, a.friends);
		Assert.Equal(new[] { a.uid }, b.friends);

		using (GamePlayer player = Play(mira, "Mira"))
		{
			GameServer.Stage stage = server.Data.stages.First();
			// Entering a floor loads the helpers, so the friend's helper can be checked from
			// runtime data.
			Run(player, "tap WATER", "tap " + stage.name, "tap " + server.Data.FloorsOf(stage).First().name);
			Helper friend = Game.runtimeData.helpers.First();
			Assert.Equal("Hero", friend.name);
			Assert.Equal(0, friend.anonymous);
			Assert.Equal(a.helperCardId, friend.helperCard.cardId);

			// MENU_50 asks to remove the friend and DIALOG_35 confirms it.
			Run(player, "tap Social", "tap MENU_FRIEND_LIST", "tap Hero", "tap MENU_50", "tap DIALOG_35");
			Assert.Contains("view Social_Menu_View", Screen(player));	// no friend left
		}
		Assert.Empty(a.friends);
		Assert.Empty(b.friends);
	}

	[Fact]
	public void J25_AnIdNoPlayerHasAndFullFriendSlotsAreRefused()
	{
		using (Play(hero, "Hero")) { }
		GameServer.Player a = User("Hero");
		// With no friend slots on Hero, the client refuses Mira's request once it finds him.
		a.friendsCapacity = 0;
		using (GamePlayer player = Play(mira, "Mira"))
		{
			Run(player, "tap Social", "tap MENU_FRIEND_SEARCH", "tap IdField", "type 99999", "tap OkButton");
			Assert.Contains(Locale.t("DIALOG_FRIEND_NOT_FOUND"), Screen(player));

			Run(player, "tap LABEL_OK", "tap IdField", "type " + a.uid, "tap OkButton", "tap MENU_FRIEND_SEND_REQUEST");
			Assert.Contains(Locale.t("DIALOG_FRIEND_LIST_FULL"), Screen(player));	// the player found has no free slot

			a.friendsCapacity = 20;
			// Changed on the server only, so Mira's client still allows the request and the server
			// refuses it.
			User("Mira").friendsCapacity = 0;	// full on the server only: the server refuses
			// OkButton repeats the search with the id still in the field.
			Run(player, "tap LABEL_OK", "tap OkButton", "tap MENU_FRIEND_SEND_REQUEST");
			Assert.Contains(Locale.t("DIALOG_FRIEND_REQUEST_FAILED"), Screen(player));
		}
		Assert.Empty(a.friendRequests);
	}

	[Fact]
	public void J26_TheLeaderboardListsTheFriendsOneSendsStaminaAndTheOtherClaimsItFromTheGiftInbox()
	{
		TwoFriends();
		GameServer.Player b = User("Mira");
		// A claimed gift adds one stamina: max - 5 + 1 = max - 4.
		b.currentStamina = b.maxStamina - 5;
		using (GamePlayer player = Play(hero, "Hero"))
		{
			Run(player, "tap Social", "tap LABEL_TC_3");
			string board = Screen(player);
			Assert.Contains("\"Hero\"", board);
			Assert.Contains("\"Mira\"", board);

			Run(player, "tap SendButton");
			Assert.Contains("button SendButton (disabled) \"" + Locale.t("LABEL_TC_79") + "\"", Screen(player));
			// A second send to the same friend, called directly with empty callbacks, returns
			// false.
			Assert.False(LeaderBoard.GetInstance().OnTapSend(b.uid, () => {}, () => {}));	// twice: refused
			Assert.Contains(Locale.t("DIALOG_PLEASE_RETRY_LATER"), Screen(player));
		}
		Assert.Single(b.gifts);

		using (GamePlayer player = Play(mira, "Mira"))
		{
			Run(player, "tap Social", "tap LABEL_TC_80");
			Assert.Contains("\"Hero\"", Screen(player));
			Run(player, "tap CollectButton");
			Assert.Equal(b.maxStamina - 4, Game.runtimeData.user.currentStamina);
		}
		Assert.Equal(b.maxStamina - 4, b.currentStamina);
	}

	[Fact]
	public void NoStaminaIsSentPastTheDaysBalanceNorClaimedAtFullStamina()
	{
		TwoFriends();
		// With a maximum of zero, the first send is refused and no gift reaches Mira.
		server.Data.giftSendMaximum = 0;
		using (GamePlayer player = Play(hero, "Hero"))
		{
			Run(player, "tap Social", "tap LABEL_TC_3", "tap SendButton");
			Assert.Contains(Locale.t("DIALOG_LEADER_BOARD_NO_QUOTA"), Screen(player));
			Assert.Empty(User("Mira").gifts);

			// Raised to one in the same session, so the next send goes through.
			server.Data.giftSendMaximum = 1;
			Run(player, "tap LABEL_OK", "tap Social", "tap LABEL_TC_3", "tap SendButton");
		}
		using (GamePlayer player = Play(mira, "Mira"))
		{
			// Mira's stamina is not lowered in this test, and the claim is refused with the
			// full-stamina dialog.
			Run(player, "tap Social", "tap LABEL_TC_80", "tap CollectButton");
			Assert.Contains(Locale.t("DIALOG_STAMINA_FULL"), Screen(player));
		}
		// The refused claim leaves the gift stored and unclaimed.
		Assert.False(User("Mira").gifts.Single().claimed);
	}

	[Fact]
	public void J35_AFriendsChatOpensTheConversationAddressAndSharingFindsNoSignedInService()
	{
		TwoFriends();
		using (GamePlayer player = Play(hero, "Hero"))
		{
			Run(player, "tap Social", "tap MENU_FRIEND_LIST", "tap Mira", "tap MENU_CHAT");
			// The address is the base URL, then "chat/", then both uids joined by a dash; for
			// example, uids 1 and 2 give ".../chat/1-2".
			Assert.Contains("chat web view: " + server.BaseUrl + "chat/" + User("Hero").uid + "-" + User("Mira").uid, log.ToString());

			bool left = false;
			// The first callback sets the flag, which the next line checks.
			Game.TencentShareCard(() => left = true, Game.runtimeData.user.helperCard);
			Assert.True(left);	// QQ / WeChat are not there to share with
		}
	}
}
