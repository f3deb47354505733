using UnityEngine;

// Power up: the result of the merge, the card before (Game.runtimeData.monsterUpgradeTarget) against the card now in
// the inventory, its exp bar run up level by level; OK skips the run, then goes back to the inventory.
public class Inventory_UpgradeResult_View : View {

	public UpgradeResult_Prefab result;
	bool _running;

	public override void Setup (View.ViewData data = null) {
		base.Setup (data);
		_titleName = Locale.t ("MENU_19");
		_rightBtnName = Locale.t ("LABEL_OK");
	}

	public override void WillEnter () {
		base.WillEnter ();
		Card before = Game.runtimeData.monsterUpgradeTarget;
		Card after = Game.runtimeData.user.inventory.GetCard (before.cardId);
		result.Setup (new UpgradeCardInformation (before), after.exp - before.exp);
		if (Game.tutorialMode) SetupTutorial ();
	}

	public override float OnEnter () {
		result.OnEnter (null);
		return base.OnEnter ();
	}

	public override void OnEnterDidFinish () {
		base.OnEnterDidFinish ();
		_running = true;
		result.Run (() => {
			_running = false;
		});
	}

	public override float OnExit () {
		result.OnExit (null);
		return base.OnExit ();
	}

	public override void RightPressed () {
		if (_running) {
			result.Skip ();
			return;
		}
		Game.ResetMonsterUpgradeChildren ();
		ViewController.SwitchView (ViewIndex.INVENTORY_TAB_LIST);
	}

	public override void BackPressed () {
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		RightPressed ();
	}

	// The power-up lesson's result: the footer's world map, which leads on to the evolve lesson.
	public override void SetupTutorial () {
		switch (TutorialController.currentStep) {
			case TutorialController.Step.PHASE3_UPGRADE_RESULT:
				PointAt (new Rect (230, 780, 180, 180), new Vector3 (320, -780, -200), Arrow.direction.DOWN);
				TutorialController.Continue ();
				break;
		}
	}
}
