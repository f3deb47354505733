/*
 * Lists every purchase option in runtime data as a scrollable menu of diamond packs and, after a
 * confirmation dialog, runs a payment for the tapped one. The list's scroll position is kept in a
 * static field, so it survives reopening the view until ResetStoredPosition clears it. Leaving by
 * cancel, back or a successful purchase switches to the empty view and then calls
 * GameMenuLayer.AfterDiamond(false).
 */
using UnityEngine;
using System.Linq;
using TOS;

public class Overlay_GamePlay_DiamondMenu_View : ListView {
	static float _storedPosition = 0;
	public static void ResetStoredPosition() {
		_storedPosition = 0;
	}
	public ContainerObject titleDialog_CO;
	
	#region implemented abstract members of View
	
	public override void Setup(ViewData data = null) {
		base.Setup(data);
		_rightBtnName = Locale.t("LABEL_CANCEL");
	}
	

	public override void WillEnter(){
		ListViewAdapter adapter = new ListViewAdapter();
        Game.runtimeData.purchaseOptions.Values.ToList().ForEach(delegate (PurchaseOption purchaseOption) {
			adapter.Add(purchaseOption);
		});
		
		// The scroll callback records each new position, and the stored position is passed to
		// Setup to restore it; both happen before base.WillEnter.
		listPrefab = ListPrefab.Create(transform, delegate (float position) {
			_storedPosition = position;
		});
        listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionBuyDiamond, _storedPosition);
		base.WillEnter();
	}
	
	public override float OnEnter(){
		titleDialog_CO.OnEnter(0f,0f,0f,0f,null);
		return base.OnEnter();
	}
	
	public override float OnExit(){
		titleDialog_CO.OnExit(0f,0f,0f,0f,null);
		return base.OnExit();
	}
	
	public override void OnExitDidFinish(){
		base.OnExitDidFinish();
	}
	#endregion

	public override void OnItemTapped(object data, ScrollMenuOption listOption) {
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		_BuyDiamond((PurchaseOption)data);
	}

	void _BuyDiamond(PurchaseOption option) {
        DialogBuilder db = new DialogBuilder();
        db.SetTitle(Locale.t("DIALOG_23", "@num", option.diamonds.ToString()));
        db.AddButton(Locale.t("LABEL_OK"), delegate {
			// Payment starts only after the switch to the empty view completes. Success leaves
			// through BackPressed, and failure switches back to this view.
			ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate {
				_ExecuteBuyAction(option, BackPressed, delegate {
					ViewController.SwitchView(viewIdentifier);
				});
			});

		}, false, true);

		// Cancel passes no handler, so it only closes the dialog.
		db.AddButton(Locale.t("LABEL_CANCEL"), null, false, true);
        db.Show(false);
    }

	void _ExecuteBuyAction(PurchaseOption option, System.Action onComplete, System.Action onFail) {
			Payment.Pay(option, onComplete, onFail);
	}

	
	/// <summary>
	/// The right button leaves the same way back does, then runs the base handling.
	/// </summary>
	public override void RightPressed() {
		BackPressed();
		base.RightPressed();
	}


	
	#region implemented abstract members of View
	public override void BackPressed() {
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate {
			GameMenuLayer.AfterDiamond(false);
			ViewController.waiting = false;
		});
	}
	#endregion
}
