/*
 * Feed picker for the power-up. Setup seeds a five-slot selection from
 * Game.runtimeData.monsterUpgradeChildrens, using -1 for an empty slot, so coming back shows the
 * earlier picks. The list leaves out the card being powered up. _InitItemState numbers each
 * selected card by its slot and fades free cards once every slot is full. Each tap redraws all
 * visible items, because that state depends on the whole selection. OK turns the ids back into a
 * five-card array for Game.SetMonsterUpgradeChildren, and both OK and back return to the power-up
 * view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Power up: picks up to five cards to feed (Game.runtimeData.monsterUpgradeChildrens), then back to the power-up view.
// A card in a team, the helper card and the card powered up cannot be fed.
public class Inventory_UpgradeSelectionMulti_View : Inventory_Selection_View {
	public Inventory_UpgradeSelectionMulti_View () : base () {
		_availableSortType = new List<SortType> () {
			SortType.RECOMMAND_MERGE,
			SortType.MERGE_EXP,
			SortType.RARITY,
			SortType.NEW_GET,
			SortType.ATTRIBUTE
		};
	}

	/// <summary>
	/// Static and separate from the sell picker's, so this picker's scroll position survives
	/// leaving and reopening it.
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
			// Falls back to RECOMMAND_MERGE when the stored upgrade sort type is not one of this
			// screen's.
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
		_titleName = Locale.t ("MENU_19");
		_rightBtnName = Locale.t ("LABEL_OK");

		int[] ids = Game.runtimeData.monsterUpgradeChildrens.Select (card => card == null ? -1 : card.cardId).ToArray ();
		// The limit of five matches the five-slot childrens array that RightPressed builds.
		Game.runtimeData.selectionGridView = new SelectionGridView (true, 5, true, ids);
		_scrollAreaRect = new Rect (15, 260, 625, 490);
	}

	public override void WillEnter () {
		if (Game.tutorialMode) SetupTutorial ();
		base.WillEnter ();
	}

	protected override List<DataCardIcon> _CreateDataCardList () {
		List<DataCardIcon> list = new List<DataCardIcon> ();
		titleBar.SetButtonTitle (Common.GetSortingTypeName (_sortType));
		Game.SortInventory (_sortType, SortCardsFor.LEVEL_UP, false);
		foreach (Card card in Game.GetFilteredInventory ()) {
			// The card being powered up is left out, so it cannot be picked to feed itself.
			if (card.cardId != Game.runtimeData.monsterUpgradeTargetId) {
				list.Add (new DataCardIcon (card));
			}
		}
		return list;
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab) {
		base.OnItemInit (data, prefab);
		_InitItemState (data, prefab);
	}

	void _InitItemState (DataCardIcon data, GridViewDataCardIcon prefab) {
		if (data.type != DataCardIcon.Type.INVENTORY_CARD) return;
		// The card's slot in the selection, or -1 when it is not selected. It is shown 1-based, so
		// the card in slot 0 reads "1".
		int index = Common.GetIndexOf (Game.runtimeData.selectionGridView.selectedIds, data.card.cardId);
		prefab.addOn.selected_GO.SetActive (index >= 0);
		prefab.addOn.topText_TC.gameObject.SetActive (index >= 0);
		prefab.addOn.midText_TC.gameObject.SetActive (data.card.inUse);
		if (index >= 0) {
			prefab.addOn.topText_TC.Text = (index + 1).ToString ();
			prefab.Dim (true);
			// Selected cards stay selectable even when every slot is full.
			prefab.canSelect = true;
		} else if (data.card.inUse) {
			prefab.addOn.midText_TC.SetColorText (Locale.t (data.card.isHelper ? "LABEL_150" : "LABEL_83"), new Color (1f, 1f, 0f, 1f));
			prefab.Dim (true);
			prefab.canSelect = false;
		} else {
			prefab.Dim (false);
			// Once all five slots are picked, free cards turn transparent and unselectable. A tap
			// on one then opens its popup instead.
			prefab.Transparent (Game.runtimeData.selectionGridView.isSelectedAll);
			prefab.canSelect = !Game.runtimeData.selectionGridView.isSelectedAll;
		}
	}

	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
		if (data.type != DataCardIcon.Type.INVENTORY_CARD) return;
		if (!prefab.canSelect) {
			CardViewController.PopUp (data.card, prefab, () => {});
			return;
		}
		// Every visible item is redrawn, because slot numbers and the full/not-full state can
		// change for all of them after one tap.
		foreach (var each in gridPrefab.GetAvailableItems ()) {
			_InitItemState ((DataCardIcon)each.Key, (GridViewDataCardIcon)each.Value);
		}
		if (Game.tutorialMode) SetupTutorial ();
	}

	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
	}

	public override void RightPressed () {
		Card[] childrens = new Card[5];
		int[] ids = Game.runtimeData.selectionGridView.selectedIds;
		// ids fills childrens slot by slot. Ids of 0 or less, such as the -1 from Setup, become
		// null slots.
		for (int i = 0; i < ids.Length; i++) {
			childrens [i] = ids [i] > 0 ? Game.runtimeData.user.inventory.GetCard (ids [i]) : null;
		}
		Game.SetMonsterUpgradeChildren (childrens);
		ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE);
	}

	public override void BackPressed () {
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		// Back does not call SetMonsterUpgradeChildren, so picks made here are not kept.
		ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE);
	}

	// The power-up lesson's picker: the first card (the newest, the floor's drop), then, once it is picked, OK.
	public override void SetupTutorial () {
		// The first step points at the first grid cell and advances the lesson. The second removes
		// the earlier arrow, if any, and points at OK.
		switch (TutorialController.currentStep) {
			case TutorialController.Step.PHASE3_UPGRADE_SELECTION_MULTI:
				PointAt (new Rect (25, 260, 100, 100), new Vector3 (75, -360, -200), Arrow.direction.UP);
				TutorialController.Continue ();
				break;
			case TutorialController.Step.PHASE3_CONFIRM_ADD_MULTI_MONSTER:
				if (Arrow.instance != null) Arrow.instance.Kill ();
				PointAt (new Rect (430, 747, 210, 85), new Vector3 (535, -747, -200), Arrow.direction.DOWN);
				TutorialController.Continue ();
				break;
		}
	}
}
