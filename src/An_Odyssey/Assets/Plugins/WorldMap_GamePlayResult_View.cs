/*
 * View for the world-map play result. On enter it advances the tutorial at either of two steps and
 * prepares the result actions, then fills them with cleared-floor data once entry finishes.
 * Leaving clears MenuLayer.dataUpdateBlock, and on exit the footer walks in, user info refreshes
 * and OnExit returns 0.5.
 */
using UnityEngine;

public class WorldMap_GamePlayResult_View : View {

	public WorldMap_GamePlayResult_Actions resultActions;

	public WorldMap_GamePlayResult_View ()
	{		
	}

	public override void WillEnter ()
	{
		# region Tutorial
		if(Game.tutorialMode)
		{
			SetupTutorial();
		}
		#endregion
		resultActions.Setup();

		base.WillEnter ();
	}

	public override void OnEnterDidFinish ()
	{
		resultActions.Init(Game.runtimeData.clearFloorData);
	}

	public override bool ShouldExitScene ()
	{
		MenuLayer.dataUpdateBlock = false;
		return base.ShouldExitScene ();
	}

	public override float OnExit ()
	{
		resultActions.OnExit();

		MenuLayer.WalkInFooter (() => {
			Game.UserInfoUpdated ();
		});

		return 0.5f;
	}

	public override void SetupTutorial ()
	{
		switch (TutorialController.currentStep) {
		case TutorialController.Step.PHASE2_PLAY_RESULT:
		case TutorialController.Step.PHASE6_GAMEPLAY:
			TutorialController.Continue();
			break;
		}
	}
}
