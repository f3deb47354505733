/*
 * Builds the power-up screen each time it is entered. WillEnter makes an icon for the target under
 * baseMonster_T and fills powerUpMenu from Game.runtimeData.monsterUpgradeChildrens; tapping the
 * target opens the single picker and tapping a material slot opens the multi picker. OK first
 * requires a material and enough coin, then calls Game.UpgradeMonster inside a view switch and
 * moves to the animation view once it answers. Back clears the materials and returns to the
 * inventory tab list. In tutorial mode, entering the view also points at the next place to tap.
 */
using UnityEngine;
using System.Linq;

// Power up: the card to power up (Game.runtimeData.monsterUpgradeTarget) and the cards it eats with their coin cost;
// OK merges them on the server (card/merge) and plays the power-up animation.
public class Inventory_Upgrade_View : View {

	public PowerUpMenu_Prefab powerUpMenu;
	public Transform baseMonster_T;

	public override void Setup (View.ViewData data = null) {
		base.Setup (data);
		_titleName = Locale.t ("MENU_19");
		_rightBtnName = Locale.t ("LABEL_OK");
	}

	public override void WillEnter () {
		base.WillEnter ();

		// A new icon is instantiated on every WillEnter and placed at the origin of baseMonster_T.
		GridViewDataCardIcon baseIcon = (Instantiate (Core.globalPrefab.GridViewDataCardIcon) as GameObject).GetComponent<GridViewDataCardIcon> ();
		baseIcon.transform.parent = baseMonster_T;
		baseIcon.transform.localPosition = Vector3.zero;
		baseIcon.Setup ();
		DataCardIcon data = new DataCardIcon (Game.runtimeData.monsterUpgradeTarget);
		// This init action applies to this icon only: it turns on the bottom text and sets it to
		// the card's level.
		data.SetInitAction ((dataIcon, viewIcon) => {
			viewIcon.addOn.BotText_TC.gameObject.SetActive (true);
			viewIcon.SetBotText (GridViewDataCardIcon.BotTextType.LEVEL);
		});
		baseIcon.Init (data);
		baseIcon.onTap = () => ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW);

		powerUpMenu.Setup ();
		// The sacrifice icons exist only after loadSacrificeList, so their tap handlers are
		// attached after this call.
		powerUpMenu.loadSacrificeList (Game.runtimeData.monsterUpgradeChildrens);
		foreach (GridViewDataCardIcon sacrifice in powerUpMenu.sacrificeList) {
			sacrifice.onTap = () => ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW);
		}

		if (Game.tutorialMode) SetupTutorial ();
	}

	public override float OnEnter () {
		powerUpMenu.OnEnter (null);
		return base.OnEnter ();
	}

	public override float OnExit () {
		powerUpMenu.OnExit (null);
		return base.OnExit ();
	}

	public override void RightPressed () {
		// If every material slot is null, or the list is empty (All returns true then), there is
		// nothing to merge, so OK opens the material picker instead.
		if (Game.runtimeData.monsterUpgradeChildrens.All (card => card == null)) {
			ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW);
			return;
		}
		// The coin check is local and runs before any request. For example, coin 900 against a
		// mergeCoin of 1000 shows the dialog and stays on this view.
		if (Game.runtimeData.user.coin < powerUpMenu.mergeCoin) {
			new DialogBuilder (Locale.t ("DIALOG_139")).Show ();
			return;
		}
		ViewController.SwitchView (() => {
			// openId stays empty when there is no login data, and it is passed to
			// Game.UpgradeMonster either way.
			string openId = string.Empty;
			TencentLoginData authData = TencentManager.GetInstance ().TC_GetLoginData ();
			if (authData != null) {
				openId = authData.openId;
			}
			Game.UpgradeMonster (() => {
				// The tutorial advances only when it is waiting at the step before the server
				// reply; otherwise the callback just moves to the animation view.
				if (TutorialController.currentStep == TutorialController.Step.PHASE3_UPGRADE_BEFORE_SERVER) {
					TutorialController.Continue ();
				}
				ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE_ANIM);
			}, openId);
		});
	}

	public override void BackPressed () {
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		Game.ResetMonsterUpgradeChildren ();
		ViewController.SwitchView (ViewIndex.INVENTORY_TAB_LIST);
	}

	// The power-up lesson: the first material's place (the material picker's lesson follows), then, the material in it, OK.
	public override void SetupTutorial () {
		// Only these two steps draw a pointer. Each one calls Continue right after pointing, so
		// the step moves on as soon as its arrow is shown.
		switch (TutorialController.currentStep) {
			case TutorialController.Step.PHASE3_UPGRADE_MULTI_BUTTON:
				PointAt (new Rect (11, 499, 120, 120), new Vector3 (71, -619, -200), Arrow.direction.UP);
				TutorialController.Continue ();
				break;
			case TutorialController.Step.PHASE3_UPGRADE_AFTER_SELECTION:
				PointAt (new Rect (430, 747, 210, 85), new Vector3 (535, -747, -200), Arrow.direction.DOWN);
				TutorialController.Continue ();
				break;
		}
	}
}
