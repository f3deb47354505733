/*
 * Sell picker built on Inventory_Selection_View. The constructor fixes the sort types allowed
 * here. _CreateDataCardList sorts and filters the whole inventory into grid items, and
 * _InitItemState marks each item as selected, in use, or free. Tapping a card that is in use opens
 * its popup instead of selecting it. The sort choice and scroll position outlive the view: the
 * sort in Game.runtimeData, the scroll in a static field. OK gathers the selected cards and hands
 * them to Inventory_Inventory_View._SellCard. Back returns to the inventory tab list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Sell: picks cards, then the inventory's confirm-and-sell step (card/sell). A card in a team or the helper card cannot be sold.
public class Inventory_Sell_View : Inventory_Selection_View {
	public Inventory_Sell_View () : base () {
		_availableSortType = new List<SortType> () {
			SortType.SELL_COIN,
			SortType.RARITY,
			SortType.NEW_GET,
			SortType.FAVOUR,
			SortType.ATTRIBUTE
		};
	}

	/// <summary>
	/// Static, so the scroll position is kept between visits while the game runs.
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
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.sell;
			// A stored sort type that is not allowed on this screen falls back to the first in the
			// list, SELL_COIN.
			return _availableSortType.Contains (sortType) ? sortType : _availableSortType [0];
		}
		set {
			Game.runtimeData.currentSortingType.sell = (int)value;
		}
	}
	List<SortType> _availableSortType;

	protected override bool _ShowFilter () { return true; }
	protected override List<SortType> _GetAvailableSortType () { return _availableSortType; }
	protected override SortType _GetCurrentSortType () { return _sortType; }
	protected override void _SetAvailableSortType (SortType sortType) { _sortType = sortType; }

	public override void Setup (View.ViewData data = null) {
		base.Setup (data);
		_titleName = Locale.t ("MENU_17");
		_rightBtnName = Locale.t ("LABEL_OK");
		// The selection limit is the inventory's card count, so any number of cards can be picked.
		Game.runtimeData.selectionGridView = new SelectionGridView (true, Game.runtimeData.user.inventory.cards.Count, true);
		_scrollAreaRect = new Rect (15, 260, 625, 490);
	}

	protected override List<DataCardIcon> _CreateDataCardList () {
		List<DataCardIcon> list = new List<DataCardIcon> ();
		titleBar.SetButtonTitle (Common.GetSortingTypeName (_sortType));
		Game.SortInventory (_sortType, SortCardsFor.SELL, false);
		foreach (Card card in Game.GetFilteredInventory ()) {
			list.Add (new DataCardIcon (card));
		}
		return list;
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab) {
		base.OnItemInit (data, prefab);
		_InitItemState (data, prefab);
	}

	void _InitItemState (DataCardIcon data, GridViewDataCardIcon prefab) {
		if (data.type != DataCardIcon.Type.INVENTORY_CARD) return;
		bool selected = Game.runtimeData.selectionGridView.selectedIds.Contains (data.card.cardId);
		prefab.addOn.selected_GO.SetActive (selected);
		prefab.addOn.midText_TC.gameObject.SetActive (data.card.inUse);
		// The label tells a helper card apart from a card in a team.
		if (data.card.inUse) {
			prefab.addOn.midText_TC.SetColorText (Locale.t (data.card.isHelper ? "LABEL_150" : "LABEL_83"), new Color (1f, 1f, 0f, 1f));
		}
		// Dimmed when selected or in use. Cards in use also cannot be selected.
		prefab.Dim (selected || data.card.inUse);
		prefab.canSelect = !data.card.inUse;
	}

	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
		if (data.type != DataCardIcon.Type.INVENTORY_CARD) return;
		if (!prefab.canSelect) {
			CardViewController.PopUp (data.card, prefab, () => {});
			return;
		}
		// Only the tapped item is redrawn. Here, no other item's look depends on how many cards
		// are selected.
		_InitItemState (data, prefab);
	}

	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
	}

	public override void RightPressed () {
		// Ids of 0 or less are empty selection slots and are dropped. Nothing happens if no card
		// remains.
		List<Card> cards = Game.runtimeData.selectionGridView.selectedIds.Where (id => id > 0).Select (id => Game.runtimeData.user.inventory.GetCard (id)).ToList ();
		if (cards.Count > 0) {
			Inventory_Inventory_View._SellCard (cards, viewIdentifier);
		}
	}

	public override void BackPressed () {
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.INVENTORY_TAB_LIST);
	}
}
