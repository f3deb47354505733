/*
 * Builds the stage list for the current zone when the view is entered, and shows owl dialogs once
 * entry has finished. ShouldEnterScene sends the player to the world map if no zone is set. If the
 * inventory is full it refuses entry behind an inventory prompt. Otherwise it fills an adapter
 * with every non-hidden stage, and tapping one selects that stage and switches to the floor view.
 * While filling, a stage whose challenge floor newly appears sets shouldExtraOwl and
 * extraStageName, which OnEnterDidFinish reads to show the SetExtraOwl dialogs. A static scroll
 * position is kept between visits until ResetStoredPosition clears it.
 */
using UnityEngine;

public class WorldMap_Stage_View : ListView 
{
	public override bool ShouldEnterScene()
	{
		if(Game.runtimeData.currentZone == null)
		{
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			return false;
		}
		
		if(Game.tutorialMode)
			SetupTutorial ();
		
		// Zone id 8 takes its title from the current story instead of from the zone.
		_titleName = (Game.runtimeData.currentZone.zoneId != 8) ? Game.runtimeData.currentZone.name : Game.runtimeData.currentStory.name;
		
		if(Game.runtimeData.user.inventory.isFull)
		{
			// Entry is refused while the inventory is full; the callback given to InventoryRequire
			// switches back to this same view, which runs these checks again.
			new InventoryRequire(delegate(){
				ViewController.SwitchView(viewIdentifier);
			});
			return false;
		}
		
		ListViewAdapter adapter = new ListViewAdapter();
		
		if(Game.runtimeData.currentZone.type == Zone.Type.STORY)
		{
			foreach(Stage s in Game.runtimeData.currentStory.availableStages)
			{
				if(s.type == Stage.Type.HIDDEN)
					continue;
				
				// The local copy gives each tap delegate its own stage; in C# before version 5 the
				// foreach variable is shared by all iterations.
				Stage ss = s;
				// Once shouldExtraOwl is set, no later stage in the loop is flagged, and setting
				// isChallengeFloorAppeared stops this stage from qualifying on a later entry.
				if(!ss.zone.isStoryZone && ss.isChallengeAvailable && !ss.isChallengeFloorAppeared && !shouldExtraOwl)
				{
					ss.isChallengeFloorAppeared = true;
					shouldExtraOwl = true;
					extraStageName = ss.name;
				}

				adapter.Add(ss, delegate(){
					Game.SetCurrentStage(ss);
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
				});
			}
		}
		else
		{
			// Non-story zones reset the current story to 0 and list the zone's own stages instead
			// of a story's.
			Game.SetCurrentStory(0);
			foreach(Stage s in Game.runtimeData.currentZone.availableStages)
			{
				if(s.type == Stage.Type.HIDDEN)
					continue;
				
				Stage ss = s;
				if(!ss.zone.isStoryZone && ss.isChallengeAvailable && !ss.isChallengeFloorAppeared && !shouldExtraOwl)
				{
					ss.isChallengeFloorAppeared = true;
					shouldExtraOwl = true;
					extraStageName = ss.name;
				}
				
				adapter.Add(ss, delegate(){
					Game.SetCurrentStage(ss);
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
				});
			}
		}
		
		// Reversed after filling, so the list shows stages in the opposite order to
		// availableStages.
		adapter.Reverse();

		// Each scroll callback writes the new position to the static field, and Setup below
		// restores it on the next entry.
		listPrefab = ListPrefab.Create(this.transform, delegate(float position) {
			WorldMap_Stage_View._storedPosition = position;
		});
		
		listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionStage, _storedPosition);
		
		return base.ShouldEnterScene();
	}

	private bool shouldExtraOwl = false;
	private string extraStageName = string.Empty;

	private static float _storedPosition = 0;

	public static void ResetStoredPosition()
	{
		_storedPosition = 0f;
	}

	public override void OnEnterDidFinish ()
	{
		// The challenge-floor dialog takes priority; the special-zone hint shows only when none
		// appeared, and clearing newToIsland stops it from repeating.
		if (shouldExtraOwl)
		{
			SetExtraOwl();
		}
		else if(Game.runtimeData.currentZone.type == Zone.Type.SPECIAL
		        && Game.runtimeData.newToIsland
		        && Game.runtimeData.user.level < Core.Config.showOwlOnSpecialZoneIfUnderLevel)
		{
			Game.runtimeData.newToIsland = false;
			Owl.Create(false);

			DialogBuilder db = new DialogBuilder();
			db.SetMessage(Locale.t("DIALOG_154"));
			db.AddButton(string.Empty, delegate() {
				Owl.instance.Kill();
			});
			db.Show(true);
		}

		base.OnEnterDidFinish ();
	}

	public override bool ShouldExitScene ()
	{
		// Removes the tutorial arrow made in SetupTutorial so it does not stay over the next view.
		if(Arrow.instance != null)
			Arrow.instance.Kill();
		
		return base.ShouldExitScene();
	}
	
	public override void BackPressed()
	{
		// Back leads to the story list for story zones and to the world map otherwise, matching
		// where ShouldEnterScene took its stages from.
		if(Game.runtimeData.currentZone.type == Zone.Type.STORY)
			ViewController.SwitchView(ViewIndex.WORLDMAP_STORYLIST);
		else
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		base.BackPressed();
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
	}

	public override void SetupTutorial()
	{
		// Only the two stage-selection steps act; any other step leaves the switch untouched. The
		// handler added to onSwitchingView removes the mask and clears ViewController.waiting when
		// the view changes.
		switch(TutorialController.currentStep)
		{
			case TutorialController.Step.PHASE2_SELECT_STAGE:
			case TutorialController.Step.PHASE6_SELECT_STAGE:

				Watchdog.Log(TutorialController.currentStep.ToString());
				Common.CreateGameMenuMask(new Rect(0, 230, 600, 100), true, .8f);
				
				onSwitchingView += delegate(){
					MenuLayer.KillTutorMask ();
					ViewController.waiting = false;
				};
				
				bool p2 = TutorialController.currentStep == TutorialController.Step.PHASE2_SELECT_STAGE;
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -330, -200), Arrow.direction.UP, 0, p2);
				Arrow.instance.PlayAnimation();
				
				TutorialController.Continue();
				
				break;
		}
	}

	public void SetExtraOwl()
	{
		Owl.Create(false);
		
		DialogBuilder db = new DialogBuilder();
		// The two dialogs are chained: the first names the newly appeared challenge stage, its
		// button opens the second, and only the second's button removes the owl.
		db.Title = Locale.t("DIALOG_293", "@name", extraStageName);
		db.AddButton(string.Empty, delegate() {
			DialogBuilder new_db = new DialogBuilder();
			new_db.Title = Locale.t("DIALOG_294");
			new_db.AddButton(string.Empty, delegate() {
				Owl.instance.Kill();
			});
			new_db.Show(true);
		});
		db.Show(true);
	}
}
