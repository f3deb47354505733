using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: their tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Game")]
public class GameCollection
{
	/// <summary>
	/// A folder under the temp path named by a new GUID, so no two tests or runs share a data
	/// folder.
	/// </summary>
	public static string NewFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	// A fresh engine with a new data folder and the game's resources, as the host sets it up, without a scene.
	public static void NewEngine()
	{
		Host.Reset();
		Host.DataPath = NewFolder();
		Host.ResourceRoots.Clear();
		Host.ResourceRoots.Add(Path.Combine(GamePlayer.RepoRoot(), "src"));
	}
}
