/*
 * Each test starts a fresh engine on a new temporary data folder. One test reads a card's level
 * from its exp through the exp table, with the monster's exp type and max level. The other moves a
 * value in GameStateManager through two commit levels, then a flush to GameState.dat and a restore
 * from it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GameModelTests
{
	/// <summary>
	/// Gives each test a data folder with no saved state in it.
	/// </summary>
	static string NewDataFolder()
	{
		GameCollection.NewEngine();
		return Host.DataPath;
	}

	[Fact]
	public void CardLevelFollowsTheExpTableScaledByTheMonsterCurve()
	{
		NewDataFolder();
		Game.Rebuild();
		// A monster row of 46 fields with only the id, max level and exp type set.
		string[] line = new string[46];
		line[0] = "7";		// monsterId
		line[11] = "10";	// maxLevel
		line[12] = "2";		// expType
		Game.database.monsters[7] = new Monster(line);
		var card = new Card(7);
		Assert.Equal(1, card.level);

		// With exp type 2, the level 3 threshold is the table's entry times two: exactly that much
		// is level 3, and one less is level 2.
		card.exp = Game.database.expTable[3] * 2;
		Assert.Equal(3, card.level);
		card.exp -= 1;
		Assert.Equal(2, card.level);
		// Far more exp than any level needs stops at maxLevel 10, and exp itself is cut down to
		// maxLevelMaxExp.
		card.exp = int.MaxValue / 2;
		Assert.Equal(10, card.level);
		Assert.Equal(card.maxLevelMaxExp, card.exp);
	}

	[Fact]
	public void GameplayStateReachesTheFileOnFlushAndComesBackOnRestore()
	{
		string file = Path.Combine(NewDataFolder(), "GameState.dat");
		Game.Rebuild();
		Assert.False(GameStateManager.Restore());

		GameStateManager.Write("RUNTIME_TEST_KEY", "kept");
		// After the API commit, only reads passing true see the value; after the RUNTIME commit,
		// plain reads see it too.
		GameStateManager.Commit(GameStateManager.CommitLevel.API);
		Assert.Null(GameStateManager.Read("RUNTIME_TEST_KEY", false));
		Assert.Equal("kept", GameStateManager.Read("RUNTIME_TEST_KEY", true));
		GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
		Assert.Equal("kept", GameStateManager.Read("RUNTIME_TEST_KEY", false));

		Game.SetGamePlayData("3,1,4");	// a gameplay commit waits for the next flush
		Assert.DoesNotContain("GAMEPLAY_DATA_ALL", File.ReadAllText(file));
		GameStateManager.Flush();
		Assert.Contains("GAMEPLAY_DATA_ALL", File.ReadAllText(file));

		// Clearing the gameplay data in memory means "3,1,4" after the restore can only come from
		// the file.
		Game.SetGamePlayData("", true);
		Assert.True(GameStateManager.Restore());
		Assert.Equal("3,1,4", Game.runtimeData.gamePlayData);

		// One extra leading character makes the saved file unreadable, so Restore returns false.
		File.WriteAllText(file, "0" + File.ReadAllText(file));
		Assert.False(GameStateManager.Restore());
	}
}
