/*
 * Builds the in-battle pause menu: stage, floor and wave labels above fixed options for settings,
 * rewards, quitting and cancel. The panel slides in from x 960 to 320 and back out. Setup
 * registers the instance and lays out the rows once, and WillEnter refreshes the labels on each
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;

public class Overlay_GamePlay_MainMenu_View : View {

	static Overlay_GamePlay_MainMenu_View _instance;
	public GameObject attributeRestraint_GO;
    public GameObject contentContainer_GO;
		public GameObject cardInfoContainer_GO;
        public GameObject optionsContainer_GO;
	public TextMesh stageName_TM;
	public TextMesh floorName_TM;
	public TextMesh battleName_TM;
	public float cardOptionPadding;

	/// <summary>
	/// Reads _instance, so Setup must have run first. The wave is shown one-based, so index 0 of 3
	/// waves gives "Battle 1/3".
	/// </summary>
	public override void WillEnter () {
		base.WillEnter ();
		if (Game.runtimeData.currentStage != null) {
			_instance.stageName_TM.text = Locale.t(Game.runtimeData.currentStage.name);
		}
		if (Game.runtimeData.currentFloor != null) {
			_instance.floorName_TM.text = Locale.t(Game.runtimeData.currentFloor.name);
			_instance.battleName_TM.text = "Battle "+(Game.runtimeData.currentWaveIndex+1)+"/"+Game.runtimeData.currentFloor.waveCount;
		}
	}
	
	#region implemented abstract members of View
	public override void Setup(ViewData data = null) {
		_instance = this;

		List<Option> options = new List<Option>();
		options.Add(new Option(Locale.t("MENU_16"), delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_SETTING);
		}));
		options.Add(new Option(Locale.t("MENU_60"), delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_REWARDS);
		}));
		options.Add(new Option(Locale.t("LABEL_66"), delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			_QuitGameConfirmation();
		}));
		options.Add(new Option(Locale.t("LABEL_CANCEL"), delegate {
			ViewController.Back();
		}));

		// The card info block starts below the attribute panel by its collider height plus three
		// paddings; a height of 100 and padding of 10 give -130. Option rows start at that same y
		// inside their own container.
		float yPos = -attributeRestraint_GO.GetComponent<BoxCollider>().size.y - cardOptionPadding*3;

		cardInfoContainer_GO.transform.localPosition = new Vector3(cardInfoContainer_GO.transform.localPosition.x, yPos, cardInfoContainer_GO.transform.localPosition.z);
		
		
		foreach (Option option in options) {
			ScrollMenuOptionCardOption smoco = ScrollMenuOptionCardOption.Create(option.title, option.action);
			smoco.transform.parent = optionsContainer_GO.transform;
			smoco.transform.localPosition = new Vector3(0, yPos);
			yPos -= smoco.collider.bounds.size.y;
			yPos -= cardOptionPadding;
		}

		Vector3 tempV3 = contentContainer_GO.transform.localPosition;
		// With four rows of height 80, the rows end at yPos -490. A card info height of 200 then
		// gives a content y of -(960 - (200 + 490)) / 2 = -135.
		tempV3.y = -(960f - (cardInfoContainer_GO.collider.bounds.size.y + -yPos)) / 2;
		contentContainer_GO.transform.localPosition = tempV3;
		
		base.Setup(data);
    }

	void _QuitGameConfirmation() {
		DialogBuilder db = new DialogBuilder();
		

		// In tutorial mode, quitting is refused with a single OK. Otherwise OK ends gameplay
		// through RestoreGameplay.End and hides the game menu layer.
		if(Game.tutorialMode){

			db.SetMessage(Locale.t("DIALOG_160"));
			db.AddButton(Locale.t("LABEL_OK"), null, false, true);

		} else {
			db.SetTitle(Locale.t("DIALOG_27"));
			// No-retry floors use a message with the current wave index put in for "@num".
			if(Game.runtimeData.currentFloor.isNoRetry){
				db.SetMessage(Locale.t("DIALOG_180", "@num",Game.runtimeData.currentWaveIndex.ToString()));
			} else {
				db.SetMessage(Locale.t("DIALOG_17"));
			}

			db.AddButton(Locale.t("LABEL_OK"), delegate {
				RestoreGameplay.End(false, true);
				GameMenuLayer.Hide();
			}, false, true);

			db.AddButton(Locale.t("LABEL_CANCEL"), null, false, true);
		}

        db.Show(false);
    }

	#endregion
	
	#region implemented abstract members of View
	public override float OnEnter() {
		contentContainer_GO.transform.localPosition = new Vector3(960, contentContainer_GO.transform.localPosition.y);
		iTween.MoveTo(contentContainer_GO, iTween.Hash("x", 320, "time", 0.2f, "islocal", true));

		return base.OnEnter();
	}
	
	public override float OnExit() {
		contentContainer_GO.transform.localPosition = new Vector3(320, contentContainer_GO.transform.localPosition.y);
		iTween.MoveTo(contentContainer_GO, iTween.Hash("x", 960, "time", 0.2f, "islocal", true));

		return base.OnExit();
	}
	
	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
	}
	#endregion
	#region implemented abstract members of View
	/// <summary>
	/// Back closes the menu outright to the empty view and hides the layer.
	/// </summary>
	public override void BackPressed() {
		ViewController.SwitchView(ViewIndex.EMPTY_VIEW);
		GameMenuLayer.Hide();
        AudioController.sfx.Play(SfxId.BACK_PRESS);
	}

    /// <summary>
    /// Has no dismiss flag, so each handler does its own navigation.
    /// </summary>
    public class Option {
        public System.Action action;
        public string title;

        public Option(string title, System.Action action) {
            this.title = title;
            this.action = action;
        }
    }
	#endregion
}
