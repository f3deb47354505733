using System;
using System.IO;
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
		var player = new GamePlayer(dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")), null, screen);
		player.Boot();
		return player;
	}

	string Screen(GamePlayer player)
	{
		screen.GetStringBuilder().Clear();
		player.Command("screen");
		return screen.ToString();
	}

	[Fact]
	public void J01_BootLoadsTheRemoteConfigAndTheCoreSceneAndShowsTheLandingScreen()
	{
		Core.Config.isTestingPayment = false;
		using (GamePlayer player = Boot())
		{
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
}
