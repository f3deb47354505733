/*
 * Drives the settings menu and the patcher the way a player does. Each test boots a GamePlayer on
 * a data folder, registers through StartJobTests' shared steps, and checks the screen dump and the
 * host log. In the bundle tests, a registered folder gets PNG files in its patch folder, and the
 * bundle database's item count is checked after the patcher runs. Handlers on PatchManager.onBegin
 * change a file after it is listed, which forces the missing-file and damaged-file paths. The
 * "Game" collection keeps xUnit from running these tests in parallel with the others that share
 * the static game state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ResourcesManager;
using UnityEngine;
using Xunit;

// Settings (J30) and the patcher (J05), run as a player runs them from the start.
[Collection("Game")]
public class SettingsJobTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test starts with empty screen and log
	/// writers.
	/// </summary>
	readonly StringWriter screen = new StringWriter();
	readonly StringWriter log = new StringWriter();

	GamePlayer Boot(string folder, string configUrl = null)
	{
		// Host.Log is static, so it is pointed at this instance's writer before boot, and the log
		// assertions then see only this test's lines.
		Host.Log = log;
		var player = new GamePlayer(folder, configUrl, screen);
		player.Boot();
		return player;
	}

	string Screen(GamePlayer player)
	{
		// The buffer is cleared first so the result holds only the newest dump, not earlier
		// command output.
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		return screen.ToString();
	}

	static void Register(GamePlayer player)
	{
		StartJobTests.Run(player, "tap LABEL_TOUCH_SCREEN_TO_START", "tap MENU_67");
		StartJobTests.Run(player, StartJobTests.NameAndPartner);
	}

	// A registered player's data folder, with an image bundle for each monster texture in its patch folder.
	string RegisteredWithBundles(params int[] monsterIds)
	{
		// The first boot only registers and is disposed before the files are added, so the patcher
		// finds them on the next boot.
		string folder = GameCollection.NewFolder();
		using (GamePlayer player = Boot(folder))
			Register(player);
		Directory.CreateDirectory(Path.Combine(folder, "patch", "_MonsterTextures"));
		foreach (int id in monsterIds)
			File.WriteAllBytes(Bundle(folder, id), new Texture2D(id, 10).EncodeToPNG());
		return folder;
	}

	static string Bundle(string folder, int monsterId)
	{
		// For example, id 103 gives patch/_MonsterTextures/103n.png under the folder.
		return Path.Combine(folder, "patch", "_MonsterTextures", monsterId + "n.png");
	}

	[Fact]
	public void J30_ThePlayerChangesTheNameUsesTheContactAndAToggleAndLogsOut()
	{
		string folder = GameCollection.NewFolder();
		using (GamePlayer player = Boot(folder))
		{
			Register(player);
			StartJobTests.Cleared(player.Server, player.Server.Users.Single(), 7);	// past the tutorial, whose mask covers Preferences
			// This saves the server's state into the folder before disposal, so the second boot on
			// the same folder finds the registered user.
			new System.Net.Http.HttpClient().GetStringAsync(player.Server.BaseUrl + "config/save").Wait();
		}
		using (GamePlayer player = Boot(folder))
		{
			StartJobTests.LogInAgain(player);
			// Typing nothing and pressing OK submits an empty name.
			StartJobTests.Run(player, "tap Preferences", "tap MENU_24", "type ", "tap OkButton");
			Assert.Contains("\"" + Locale.t("DIALOG_2") + "\"", Screen(player));	// an empty name is refused
			StartJobTests.Run(player, "tap LABEL_OK", "tap NameField", "type Zed", "tap OkButton", "tap LABEL_OK");
			string shown = Screen(player);
			Assert.Contains("view Preferences_MainMenu_View", shown);
			Assert.Contains("\"Zed\"", shown);	// the header
			Assert.Equal("Zed", player.Server.Users.Single().name);

			StartJobTests.Run(player, "tap MENU_72", "tap LABEL_157");	// the contact's topics: a bug report
			Assert.Contains("Application.OpenURL mailto:support@example.com?subject=%5BBUG_REPORT%5D", log.ToString());
			StartJobTests.Run(player, "tap LABEL_154");	// purchases: a message, and its button mails
			Assert.Contains("view Preferences_ContactContent_View", Screen(player));
			StartJobTests.Run(player, "tap MenuButton(Clone)", "tap MenuBackButton(Clone)", "tap MenuBackButton(Clone)");
			Assert.Contains("Application.OpenURL mailto:support@example.com?subject=%5BIN_APP_PURCHASE%5D", log.ToString());

			// The old value is read first so the check holds whichever way the toggle started.
			bool skillConfirm = Game.Config.skillConfirmOn;
			StartJobTests.Run(player, "tap MENU_22", "tap SkillConfirm", "tap MenuBackButton(Clone)");
			Assert.NotEqual(skillConfirm, Game.Config.skillConfirmOn);

			StartJobTests.Run(player, "drag 320 200 320 700", "tap MENU_115", "tap LABEL_OK", "frames 100");	// the list scrolls to the logout row
			Assert.Contains("view Landing_TouchScreenToStartView", Screen(player));
		}
	}

	[Fact]
	public void J05_TouchToStartDownloadsTheBundlesWithProgressAndTheBattleLoadsTheirTextures()
	{
		string folder = RegisteredWithBundles(101, 103);
		using (GamePlayer player = Boot(folder))
		{
			StartJobTests.Run(player, "tap LABEL_OK");
			Host.Tap(player.Find(Locale.t("LABEL_TOUCH_SCREEN_TO_START")));
			var progress = new List<string>();
			// The test polls one frame at a time and keeps the percent lines only while the
			// download dialog is shown; with two files, finishing the first gives 1 of 2, that is
			// 50%.
			for (int i = 0; i < 150; i++)
			{
				Host.RunFrames(1);
				string shown = Screen(player);
				if (shown.Contains(Locale.t("DIALOG_189")))
					progress.AddRange(shown.Split('\n').Where(l => l.EndsWith("%\"")));
			}
			Assert.Contains(progress, l => l.EndsWith(" 0%\""));
			Assert.Contains(progress, l => l.EndsWith(" 50%\""));
			Assert.DoesNotContain(Locale.t("DIALOG_189"), Screen(player));	// hidden when done
			Assert.Equal(2, BundleManager.BundleDatabase.itemCount);
		}
		using (GamePlayer player = Boot(folder))
		{
			StartJobTests.Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START");
			// Both bundles are stored with the listed hashes, so nothing is pending on this boot.
			Assert.Contains("[Patcher] No pending file", log.ToString());
			Assert.Equal(101, Labyrinth.GetMonsterTex(101).width);	// the battle's monster texture, from its bundle
		}
	}

	[Fact]
	public void J05_TheDailyUpdateFetchesTheDlcListAndDownloadsItsBundles()
	{
		var server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);
		server.Data.dayLength = 2;	// seconds
		server.PatchFolder = Path.Combine(GameCollection.NewFolder(), "patch");
		// Port 0 lets the system pick a free port, which BaseUrl then carries.
		server.Start(0);
		try
		{
			using (GamePlayer player = Boot(GameCollection.NewFolder(), server.BaseUrl))
			{
				Register(player);
				Directory.CreateDirectory(Path.Combine(server.PatchFolder, "dlc"));
				File.WriteAllBytes(Path.Combine(server.PatchFolder, "dlc", "intro.txt"), new byte[] { 1, 2, 3 });
				// The sleep is slightly longer than the two-second day, so the next request falls
				// on a new server day.
				System.Threading.Thread.Sleep(2100);	// the server's day turns
				// Pausing triggers the daily update check, and the 400 frames give the download
				// time to finish.
				StartJobTests.Run(player, "pause", "frames 400");
				Assert.Equal("7037807198C22A7D2B0807371D763779A84FDFCF", BundleManager.BundleDatabase.GetBundleHash(Encryption.MD5("/intro_Android")));
			}
		}
		finally
		{
			// This runs even when an assertion fails, so the port is freed for later tests.
			server.Stop();
		}
	}

	[Fact]
	public void AMissingFileShowsTheDownloadErrorAndRetryFetchesIt()
	{
		string folder = RegisteredWithBundles(101, 103);
		using (GamePlayer player = Boot(folder))
		{
			// The move happens after the list is built, so 103 is expected but absent; only 101
			// gets recorded.
			PatchManager.onBegin += () => File.Move(Bundle(folder, 103), Bundle(folder, 103) + ".away");	// listed, then gone
			StartJobTests.Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START", "frames 400");
			Assert.Contains(Locale.t("DIALOG_NETWORK_FAILED"), Screen(player));
			Assert.Equal(1, BundleManager.BundleDatabase.itemCount);

			File.Move(Bundle(folder, 103) + ".away", Bundle(folder, 103));
			StartJobTests.Run(player, "tap LABEL_RETRY");
			Assert.DoesNotContain(Locale.t("DIALOG_NETWORK_FAILED"), Screen(player));
			Assert.Equal(2, BundleManager.BundleDatabase.itemCount);
		}
	}

	[Fact]
	public void ADamagedFileShowsTheDownloadFailedDialogIsNotRecordedAndRetryFetchesIt()
	{
		string folder = RegisteredWithBundles(101, 103);
		using (GamePlayer player = Boot(folder))
		{
			byte[] bundle = File.ReadAllBytes(Bundle(folder, 103));
			// One byte no longer matches the listed hash, so the download is refused and not
			// recorded.
			PatchManager.onBegin += () => File.WriteAllBytes(Bundle(folder, 103), new byte[] { 1 });	// listed, then changed
			StartJobTests.Run(player, "tap LABEL_OK", "tap LABEL_TOUCH_SCREEN_TO_START", "frames 400");
			Assert.Contains(Locale.t("DIALOG_187"), Screen(player));
			Assert.Equal(1, BundleManager.BundleDatabase.itemCount);

			// This restores the bytes read before the damage, so the retry can verify the file.
			File.WriteAllBytes(Bundle(folder, 103), bundle);
			StartJobTests.Run(player, "tap LABEL_6");
			Assert.DoesNotContain(Locale.t("DIALOG_187"), Screen(player));
			Assert.Equal(2, BundleManager.BundleDatabase.itemCount);
		}
	}

	[Fact]
	public void ABundleIsPendingWhenItIsNotStoredOrItsHashDiffers()
	{
		// The bundle database is tested directly on a fresh engine, with no player booted.
		GameCollection.NewEngine();
		BundleManager.Init();
		BundleManager.Save("a", "H1", new byte[] { 1 });
		BundleManager.Save("b", "H2", new byte[] { 2 });
		// "a" matches and is skipped, "b" differs (H2 against H9), and "c" is not stored, so the
		// pending keys are b then c.
		var server = new Dictionary<string, string> { { "a", "H1" }, { "b", "H9" }, { "c", "H3" } };
		Assert.Equal(new[] { "b", "c" }, BundleManager.BundleDatabase.IntegrityValidation(server).Keys);
	}
}
