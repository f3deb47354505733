/*
 * Tests of the UI layer: opening a view and going back with its life cycle in order, a button's
 * tap against its long tap, and a dialog button's callback. The view test boots a whole game and
 * puts the test project's Resources ahead of the shipped ones so that EMPTY_VIEW loads the
 * recording view; the others start a bare engine. RecordingView.calls is static and shared by all
 * instances, so each step clears it before the calls it checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class UiTests
{
	/// <summary>
	/// Clears ViewController.waiting after the reset; the button test shows that taps are dropped
	/// while it is true, so a value left set would swallow this file's taps.
	/// </summary>
	static void NewEngine()
	{
		GameCollection.NewEngine();
		ViewController.waiting = false;
	}

	// The empty view, as the test's Resources/Views/Empty_View prefab gives it: it records its life cycle.
	public class RecordingView : View
	{
		public static readonly List<string> calls = new List<string>();
		public override bool ShouldEnterScene() { calls.Add("ShouldEnterScene"); return base.ShouldEnterScene(); }
		public override void WillEnter() { calls.Add("WillEnter"); base.WillEnter(); }
		public override float OnEnter() { calls.Add("OnEnter"); return base.OnEnter(); }
		public override void OnEnterDidFinish() { calls.Add("OnEnterDidFinish"); base.OnEnterDidFinish(); }
		public override bool ShouldExitScene() { calls.Add("ShouldExitScene"); return base.ShouldExitScene(); }
		public override void WillExit() { calls.Add("WillExit"); base.WillExit(); }
		public override float OnExit() { calls.Add("OnExit"); return base.OnExit(); }
		public override void OnExitDidFinish() { calls.Add("OnExitDidFinish"); base.OnExitDidFinish(); }
	}

	[Fact]
	public void AViewOpensFromItsIndexAndBackReturnsToTheViewBefore()
	{
		using (var player = new GamePlayer(GameCollection.NewFolder(), null, TextWriter.Null))
		{
			player.Boot();
			// The directory above "bin" is the test project's folder; at index 0 its Resources are
			// searched first, so its Empty_View prefab (the RecordingView) is the one loaded.
			Host.ResourceRoots.Insert(0, AppContext.BaseDirectory.Substring(0, AppContext.BaseDirectory.IndexOf("bin")));	// before the shipped one
			Assert.Equal(ViewIndex.LANDING_START, ViewController.currentViewIndex);
			RecordingView.calls.Clear();

			ViewController.SwitchView(ViewIndex.EMPTY_VIEW);
			// Sixty frames let the switch run through all four enter steps before the order is
			// checked.
			Host.RunFrames(60);
			Assert.Equal(ViewIndex.EMPTY_VIEW, ViewController.currentViewIndex);
			Assert.Equal(new[] { "ShouldEnterScene", "WillEnter", "OnEnter", "OnEnterDidFinish" }, RecordingView.calls);

			RecordingView.calls.Clear();
			ViewController.Back();	// what the back key does outside the tutorial
			Host.RunFrames(60);
			Assert.Equal(ViewIndex.LANDING_START, ViewController.currentViewIndex);
			Assert.Equal(new[] { "ShouldExitScene", "WillExit", "OnExit", "OnExitDidFinish" }, RecordingView.calls);
			Assert.Contains("view Landing_TouchScreenToStartView", player.Screen());
		}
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
		// Releasing after the hold fires only onLongTap, so taps stays at 1 below.
		Host.Release(go);
		Host.RunFrames(2);
		Assert.Equal(1, longTaps);
		Assert.Equal(1, taps);

		ViewController.waiting = true;
		Host.Tap(go);
		Host.RunFrames(2);
		// Reset before the assert, so a failed check does not leave touches blocked.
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

		// Finds the dialog's button by its label text, among active objects that carry a Button.
		GameObject yes = Host.AllObjects().Last(g => g.activeInHierarchy && g.GetComponent<Button>() != null
			&& g.GetComponentsInChildren<TextMesh>().Any(t => t.text == "Yes"));
		Host.Tap(yes);
		Host.RunFrames(30);
		Assert.True(confirmed);
		// A null instance shows that the tap also closed the dialog.
		Assert.Null(PopUpDialog.instance);
	}
}
