/*
 * Lists the inventory as a grid for choosing the card to power up. The sort type chosen here is
 * stored in Game.runtimeData.currentSortingType.upgrade and is reapplied to the inventory each
 * time the icon list is built. Cards that are not ready for upgrade are dimmed, cannot be
 * selected, and open a detail pop-up when tapped. A selectable card becomes
 * Game.runtimeData.monsterUpgradeTarget, the material list is reset, and the view switches back.
 */
using UnityEngine;
using System.Collections.Generic;

// Power up: picks the card to power up (Game.runtimeData.monsterUpgradeTarget), then back to the power-up view.
public class Inventory_UpgradeSelectionSingle_View : Inventory_Selection_View {
	public Inventory_UpgradeSelectionSingle_View () : base () {
		_availableSortType = new List<SortType> () {
			SortType.RARITY,
			SortType.NEW_GET,
			SortType.FAVOUR,
			SortType.ATTRIBUTE,
			SortType.HP,
			SortType.ATTACK,
			SortType.RECOVER
		};
	}

	/// <summary>
	/// The field is static, so the scroll position outlives each instance of this view and is
	/// shared by all of them.
	/// </summary>
	static float _storedPosition = 0;
	public override void SetStoredPosition (float i) {
		_storedPosition = i;
	}

	public override float GetStoredPosition () {
		return _storedPosition;
	}

	SortType _sortType {
		get {
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.upgrade;
			// A stored value that is not in _availableSortType falls back to the first entry,
			// RARITY, so the title bar never shows a sort this view does not offer.
			return _availableSortType.Contains (sortType) ? sortType : _availableSortType [0];
		}
		set {
			Game.runtimeData.currentSortingType.upgrade = (int)value;
		}
	}
	List<SortType> _availableSortType;

	protected override bool _ShowFilter () { return true; }
	protected override List<SortType> _GetAvailableSortType () { return _availableSortType; }
	protected override SortType _GetCurrentSortType () { return _sortType; }
	protected override void _SetAvailableSortType (SortType sortType) { _sortType = sortType; }

	public override void Setup (View.ViewData data = null) {
		base.Setup (data);
		_titleName = Locale.t ("LABEL_TC_106");
		Game.runtimeData.selectionGridView = new SelectionGridView (false);
		_scrollAreaRect = new Rect (15, 260, 625, 490);
	}

	protected override List<DataCardIcon> _CreateDataCardList () {
		List<DataCardIcon> list = new List<DataCardIcon> ();
		titleBar.SetButtonTitle (Common.GetSortingTypeName (_sortType));
		// The sort runs on every rebuild before the filtered inventory is read, so each rebuild
		// applies the current _sortType for the level-up purpose.
		Game.SortInventory (_sortType, SortCardsFor.LEVEL_UP, false);
		foreach (Card card in Game.GetFilteredInventory ()) {
			list.Add (new DataCardIcon (card));
		}
		return list;
	}

	// A card at its max level and skill level has nothing to gain
	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab) {
		base.OnItemInit (data, prefab);
		// Only inventory-card icons are dimmed and locked. Other icon types keep what
		// base.OnItemInit set.
		if (data.type == DataCardIcon.Type.INVENTORY_CARD) {
			prefab.Transparent (!data.card.readyForUpgrade);
			prefab.canSelect = data.card.readyForUpgrade;
		}
	}

	/// <summary>
	/// Left empty because this picker takes a single card, so multi selection does nothing here.
	/// </summary>
	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
	}

	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
		// A card that cannot be selected still answers a tap, with its detail pop-up and an empty
		// follow-up action.
		if (!prefab.canSelect) {
			CardViewController.PopUp (data.card, prefab, () => {});
			return;
		}
		Game.runtimeData.monsterUpgradeTarget = data.card;
		// The reset runs each time a new target is set, before switching to the view that loads
		// Game.runtimeData.monsterUpgradeChildrens.
		Game.ResetMonsterUpgradeChildren ();
		ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE);
	}

	/// <summary>
	/// Back returns to the same view as a selection but leaves the target and materials as they
	/// were.
	/// </summary>
	public override void BackPressed () {
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE);
	}
}
