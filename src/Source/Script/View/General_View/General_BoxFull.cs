/*
 * Inventory-full screen, opened through InventoryRequire. Setup shows the card count against max
 * capacity and builds an extend button only while capacity is below the configured maximum. The
 * inventory button moves to a separate slot when the extend button is absent. Extending asks for
 * confirmation, then runs Game.ExtendBox with the platform login data, or refreshes the login
 * token first and leaves the same callbacks on the login manager. Success and cancel both end in
 * InventoryRequire.Back.
 */
using UnityEngine;

public class General_BoxFull : View {
	public Transform		cardIconContainer_T;
	public TextContent 		message_TC;
	public TextContent  	currrentSize_TC;
	public TextContent  	maxSize_TC;
	private SingleButton_Prefab extend_btn;
	private SingleButton_Prefab	inventory_btn;
	public Transform		extend_btn_T;
	public Transform		inventory_btn_T;
	public Transform 		inventoryOnly_btn_T;

	public GameObject       panel_GO;
	public float            startPositionX;
	public float            targetPositionX;

	public override void Setup (View.ViewData data = null) {
		base.Setup(data);
		
		(MenuIcon.Create(MenuIcon.IconType.EXTEND_BOX, cardIconContainer_T, false)).enable = false;

		// The current size comes from the card count and is animated from white to red.
		currrentSize_TC.Text = Game.runtimeData.user.inventory.cards.Count + "";
		maxSize_TC.Text 	 = "/" + Game.runtimeData.user.inventory.maxCapacity;
		PresetAnimation.TextColorChange.Start(currrentSize_TC, Color.white, Color.red);

		// Below max capacity the message includes the extend cost and an extend button is built;
		// at max only a different message is shown.
		if (Game.runtimeData.user.inventory.maxCapacity < Core.Config.MAX_INVENTORY_CAPACITY) {
			message_TC.Text = Locale.t ("DIALOG_137", "@num", Game.runtimeData.userDiamondConsume.boxExtend);

			extend_btn = (Instantiate(Core.globalPrefab.SingleButton) as GameObject).GetComponent<SingleButton_Prefab> ();
	        extend_btn.transform.parent = extend_btn_T;
	        extend_btn.transform.localPosition = Vector3.zero;
			extend_btn.SetUp(Locale.t("LABEL_OK"));
	        extend_btn.onTap += () => {
	        	AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				// Capacity is checked again when the button is tapped, and the box-max dialog is
				// shown if max has been reached.
				if (Game.runtimeData.user.inventory.maxCapacity >= Core.Config.MAX_INVENTORY_CAPACITY) {
					_BoxMax();
				} else {
					_ExtendBox();
				}
	        };
		} else {
			message_TC.Text = Locale.t ("DIALOG_157");			
		}

		inventory_btn = (Instantiate(Core.globalPrefab.SingleButton) as GameObject).GetComponent<SingleButton_Prefab> ();
		// When there is no extend button, the inventory button goes in the inventoryOnly slot
		// instead.
		inventory_btn.transform.parent = Game.runtimeData.user.inventory.maxCapacity >= Core.Config.MAX_INVENTORY_CAPACITY ? inventoryOnly_btn_T : inventory_btn_T;
        inventory_btn.transform.localPosition = Vector3.zero;
		inventory_btn.SetUp(Locale.t("MENU_2"));
        inventory_btn.onTap += () => {
        	AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
        };
	}

	private void _BoxMax() {
		var dialog = new DialogBuilder(Locale.t("DIALOG_70"));
		dialog.Show(false);
	}

	private void _ExtendBox() {
		ViewController.SwitchView(() => {
			var dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("DIALOG_1", "@num", Game.runtimeData.userDiamondConsume.boxExtend));
			dialog.AddButton(Locale.t("LABEL_OK"), ()=>{
				TencentLoginData authData = TencentManager.GetInstance().RequestSyncData (null, null, TencentManager.STATE_EXTEND_BOX);
				if(authData != null){
					// On success the inventory cutscene plays and then hands control back to the
					// requester. On failure DiamondRequire opens and returns to this view.
					Game.ExtendBox (() => {
						ViewController.waiting = false;
						CutsceneAnimationController.CreateInventory(() => {
							Game.runtimeData.inventoryRequire.Back();
						});
					} , () => {
						new DiamondRequire (() => {
							ViewController.SwitchView (viewIdentifier);
						}, false);
					},5,true,authData);
				}
				else
				{
					// Without login data, the not-authorized dialog is shown. The cost and the
					// same success and cancel callbacks are stored on the manager, to be run once
					// the token refresh finishes.
					PresetDialog.Create.TencentNotAuthorize (viewIdentifier);
					//send extend box outsideNum
					TencentManager.outsideNum = Game.runtimeData.userDiamondConsume.boxExtend;
					TencentManager.successAction = () => {
						ViewController.waiting = false;
						CutsceneAnimationController.CreateInventory(() => {
							Game.runtimeData.inventoryRequire.Back();
						});
					};
					TencentManager.cancelAction = () => {
						new DiamondRequire (() => {
							ViewController.SwitchView (viewIdentifier);
						}, false);
					};
					TencentManager.GetInstance ().TC_RefreshToken(Game.runtimeData.registrationType,TencentManager.STATE_EXTEND_BOX);
				}
			}, false);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), ()=>{
				// Cancel also returns to the requester. This and the success path need
				// Game.runtimeData.inventoryRequire, which the InventoryRequire constructor sets.
				Game.runtimeData.inventoryRequire.Back();
			}, false);
			dialog.Show(false);
		});
	}

	public override float OnEnter(){
		// The running tween is stopped before snapping to the start position, and the returned 0.2
		// matches the tween time, so callers wait for the slide to finish.
		iTween.Stop (panel_GO);
		
		panel_GO.transform.localPosition = new Vector3(startPositionX, panel_GO.transform.localPosition.y, panel_GO.transform.localPosition.z);
		iTween.MoveTo(panel_GO, iTween.Hash("x", targetPositionX, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

		return 0.2f;
	}

	public override float OnExit() {
		// Exit mirrors enter: the panel snaps to the target position and slides back to the start
		// in 0.2 seconds.
		iTween.Stop (panel_GO);
		
		panel_GO.transform.localPosition = new Vector3(targetPositionX, panel_GO.transform.localPosition.y, panel_GO.transform.localPosition.z);
		iTween.MoveTo (panel_GO, iTween.Hash ("x", startPositionX, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInCubic));

		return 0.2f;
	}

}
