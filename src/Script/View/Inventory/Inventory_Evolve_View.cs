/*
 * Evolution screen for the card in runtimeData.monsterEvolveTarget. WillEnter fills the base card,
 * a preview of the evolved card and the sacrifice box, and stores the box's result code in
 * _canEvolve. On OK, RightPressed may override that code with coin or level failures and then
 * either shows the matching dialog or snapshots the collected monster ids, calls
 * Game.EvolveMonster and switches to the evolve animation. In tutorial mode the confirmation is
 * skipped and a mask and arrow are added.
 */
using UnityEngine;
using System;
using System.Linq;

public class Inventory_Evolve_View : View {

	public ContainerObject infoRoot_GO;
	public EvolveContainer_Prefab evolveBox;
	public Prefab_MonsterSelectionStatusView baseMonster;
	public Prefab_MonsterSelectionStatusView targetMonster;
	public TextContent targetMonster_TC;
	/// <summary>
	/// Result code chosen by RightPressed: it starts at -1, WillEnter sets it from
	/// evolveBox.SetChildren, and RightPressed may replace it with -3 or -2 before the switch picks
	/// a dialog.
	/// </summary>
	private int _canEvolve = -1;

	public override void Setup(View.ViewData data = null) {
		base.Setup(data);
		
		_titleName = Locale.t(Game.runtimeData.monsterEvolveTarget.isUltimateEvolvable ? "MENU_123" : "MENU_15"); 	
		_rightBtnName = Locale.t("LABEL_OK");
	}

	public override void SetupTitleBar () {
		base.SetupTitleBar();
		// The switch button appears only for cards ready for upgrade; it copies the evolve target
		// into the upgrade target so that view opens on the same card.
		if (Game.runtimeData.monsterEvolveTarget.readyForUpgrade) {
			titleBar.EnableButton(Locale.t("MENU_19"), MenuTitleBar.ButtonType.SWITCH, () => {
				Game.runtimeData.monsterUpgradeTarget = Game.runtimeData.monsterEvolveTarget;
				ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE);
			});
		}
	}
	public override void WillEnter() {
		base.WillEnter();

		evolveBox.Setup ();
		Card card = Game.runtimeData.monsterEvolveTarget;

		baseMonster.Setup (card, null);

		// Preview card for the evolved monster keeps the skill level and bonus, but it keeps exp
		// only when the card is ultimate-evolvable.
		Card evolveInfo = new Card (card.evolveMonsterId);
		evolveInfo.skillLevel = card.skillLevel;
		evolveInfo.bonus = card.bonus;
		if (card.isUltimateEvolvable) {
			evolveInfo.exp = card.exp;
		}
		targetMonster.Setup (evolveInfo, card);
		targetMonster_TC.Text = card.name;
		_canEvolve = evolveBox.SetChildren ();

		// The base card's level text gets the red material whenever its level is below max.
		if (card.level != card.maxLevel) {
			baseMonster.lv_TC.SetSharedMaterial (PresetAnimation.redBeatText_M);
		}

		if (Game.tutorialMode) SetupTutorial ();
	}

	public override float OnEnter(){
		evolveBox.OnEnter (null);
		infoRoot_GO.OnEnter (null);
		return base.OnEnter ();
	}

	public override bool ShouldExitScene () {
		// Removes the tutorial arrow created in SetupTutorial before the view is left.
		if (Arrow.instance != null) {
			Arrow.instance.Kill();
		}
		return base.ShouldExitScene();
	}

	public override float OnExit() {
		evolveBox.OnExit (null);
		infoRoot_GO.OnExit (null);
		return base.OnExit ();
	}

	public override void BackPressed () {
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
	}
	
	public override void RightPressed () {
		Debug.Log (Game.runtimeData.monsterEvolveTarget.isUltimateEvolvable);

		// Extra checks run only when the code isn't -1, and the coin check comes first. For
		// example, with 100 coins, an evolve cost of 200 and a non-ultimate card at level 10 of
		// 50, the code becomes -3, not -2.
		if (_canEvolve != -1) {
			if (Game.runtimeData.user.coin < Game.runtimeData.monsterEvolveTarget.evolveCoin) {
				_canEvolve = -3;
			} else if (!Game.runtimeData.monsterEvolveTarget.isUltimateEvolvable && Game.runtimeData.monsterEvolveTarget.level < Game.runtimeData.monsterEvolveTarget.maxLevel ) {
				_canEvolve = -2;
			}
		}

		// When byBassEvolveChecking is set, the code is ignored and OK goes straight to the
		// animation view without calling Game.EvolveMonster.
		if(!Core.Config.byBassEvolveChecking){
			switch (_canEvolve) {
				case -3 :
					new DialogBuilder(Locale.t("DIALOG_139")).Show();
					break;
				case -2 :
					new DialogBuilder(Locale.t("DIALOG_21")).Show();
					break;
				case -1 :
					new DialogBuilder(Locale.t("DIALOG_140")).Show();
					break;
				case 0 :
					new DialogBuilder(Locale.t("DIALOG_75")).Show();
					break;
				case 1 :
				// Outside the tutorial a confirm dialog runs the evolve on OK; in tutorial mode
				// the else branch does the same work at once.
				if (!Game.tutorialMode) {
	                    var dialog = new DialogBuilder();
	                    dialog.SetTitle(Locale.t("DIALOG_48"));
	                    dialog.AddButton(Locale.t("LABEL_OK"), () => {
	                        ViewController.SwitchView(() => {
								//取进化前的数组，方便动画那里查对比
								Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList<int>();
	                            string openId = string.Empty;
	                            TencentLoginData authData = TencentManager.GetInstance().TC_GetLoginData();
	                            if (authData != null) {
	                                openId = authData.openId;
	                            }
								Game.EvolveMonster(Game.runtimeData.monsterEvolveSacrificesList, () => {
									// If the tutorial is waiting on this server step, it is
									// advanced and then stepped back.
									if (TutorialController.currentStep == TutorialController.Step.PHASE3_EVOLVE_BEFORE_SERVER) {
										TutorialController.Continue(2);
										TutorialController.StepBack();
									}

									// The snapshot is taken before evolving, so the evolved
									// monster counts as new only if its id was not collected then.
									Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains( Game.runtimeData.monsterEvolveTarget.evolveMonsterId );
									// The user info refresh runs only when the evolved card is the
									// user's helper card.
									if (Game.runtimeData.monsterEvolveTarget.cardId == Game.runtimeData.user.helperCard.cardId){
										Game.UserInfoUpdated();
									}
									ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE_ANIM);
								}, openId);
	                        });
	                    }, false);
			        	if (!Game.tutorialMode) dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false);
			        	dialog.Show();
				} else {
					ViewController.SwitchView(() => {
						// 取进化前的数组，方便动画那里查对比
						Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList<int>();
						string openId = string.Empty;
						TencentLoginData authData = TencentManager.GetInstance().TC_GetLoginData();
						if (authData != null) {
							openId = authData.openId;
						}
						Game.EvolveMonster(Game.runtimeData.monsterEvolveSacrificesList, () => {
							if (TutorialController.currentStep == TutorialController.Step.PHASE3_EVOLVE_BEFORE_SERVER) {
								TutorialController.Continue(2);
								TutorialController.StepBack();
							}

							Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains( Game.runtimeData.monsterEvolveTarget.evolveMonsterId );
							if (Game.runtimeData.monsterEvolveTarget.cardId == Game.runtimeData.user.helperCard.cardId){
								Game.UserInfoUpdated();
							}
							ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE_ANIM);
						}, openId);
					});
				}
					break;

			}
		}else{
			var dialog = new DialogBuilder();
            dialog.SetTitle(Locale.t("DIALOG_48"));
            dialog.AddButton(Locale.t("LABEL_OK"), () => {
                ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE_ANIM);
            }, false);
        	dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false);
        	dialog.Show();
		}
	}

	public override void SetupTutorial () {
		var dialog = new DialogBuilder ();
		switch (TutorialController.currentStep) {
			case TutorialController.Step.PHASE3_EVOLVE :
				Owl.Create(false);
				dialog.SetTitle(Locale.t("TUTORIAL_50_3"));
				// After the tutorial dialog closes, the owl is removed and a menu mask and
				// downward arrow are placed on the dialog layer.
				dialog.AddButton( Locale.t("LABEL_OK"), () => {
					Owl.instance.Kill();
					Common.CreateGameMenuMask (new Rect (430, 747, 210, 85), true, 0.8f);

					Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (535, -747, -200), Arrow.direction.DOWN);
					Arrow.instance.PlayAnimation ();
				}, false);
				dialog.Show(true);
				// When this view is left, the tutorial mask is removed and ViewController.waiting
				// is cleared.
				onSwitchingView += () => {
					MenuLayer.KillTutorMask ();
					ViewController.waiting = false;
				};
				TutorialController.Continue ();
			break;
			default :
			break;
		}
	}
}
