using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class UiTests
{
	static string RepoRoot()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
		return dir.FullName;
	}

	static void NewEngine()
	{
		Host.Reset();
		Host.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Host.ResourceRoots.Clear();
		Host.ResourceRoots.Add(Path.Combine(RepoRoot(), "src"));
		ViewController.waiting = false;
	}

	[Fact]
	public void AButtonTellsATapFromALongTapAndIgnoresTouchesWhileAViewSwitches()
	{
		NewEngine();
		var go = new GameObject("Button");
		go.AddComponent<BoxCollider>();
		var button = go.AddComponent<Button>();
		int taps = 0, longTaps = 0;
		button.onTap = () => taps++;
		button.onLongTap = () => longTaps++;

		Host.Tap(go);
		Host.RunFrames(2);
		Assert.Equal(1, taps);

		Host.Press(go);
		Host.RunFrames(20);	// two thirds of a second
		Host.Release(go);
		Host.RunFrames(2);
		Assert.Equal(1, longTaps);
		Assert.Equal(1, taps);

		ViewController.waiting = true;
		Host.Tap(go);
		Host.RunFrames(2);
		ViewController.waiting = false;
		Assert.Equal(1, taps);
	}

	[Fact]
	public void ADialogButtonCallsItsCallbackAndClosesTheDialog()
	{
		NewEngine();
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Boot_Prefab_Library"));
		Host.RunFrames(1);
		bool confirmed = false;
		var dialog = new DialogBuilder();
		dialog.SetTitle("Quit?");
		dialog.AddButton("Yes", () => confirmed = true);
		dialog.Show();
		Host.RunFrames(30);

		GameObject yes = Host.AllObjects().Last(g => g.activeInHierarchy && g.GetComponent<Button>() != null
			&& g.GetComponentsInChildren<TextMesh>().Any(t => t.text == "Yes"));
		Host.Tap(yes);
		Host.RunFrames(30);
		Assert.True(confirmed);
		Assert.Null(PopUpDialog.instance);
	}
}
