/*
 * Lets the player pick up to five team cards at once from a sorted, filtered inventory grid. Setup
 * seeds a shared SelectionGridView with the current team's card ids, using -1 for an empty slot.
 * Each grid item is drawn from that selection and the running team cost. Every selection
 * recomputes the cost and redraws all visible items, since one pick changes what fits for the
 * rest. Confirming copies the selection into the team, and leaving by any route other than confirm
 * or back calls ResetTeam.
 */
using UnityEngine;
using TOS;
using System.Collections.Generic;
using System.Linq;

public class TeamTabButton_Prefab : MonoBehaviour {
	public int index = 0;
}

public class Team_SetMultiTeammate_View : Inventory_Selection_View
{
	public Team_SetMultiTeammate_View () : base()
	{
		// RARITY comes first, so it is the fallback sort.
		_availableSortType = new List<SortType> () {
			SortType.RARITY,
			SortType.NEW_GET,
			SortType.FAVOUR,
			SortType.ATTRIBUTE,
			SortType.HP,
			SortType.ATTACK,
			SortType.RECOVER
		};
		// Stays empty until Setup replaces it with the coloured over-cost label.
		overCost_Text = string.Empty;
	}

	/// <summary>
	/// Static, so the grid scroll position survives leaving and reopening this view, through the
	/// Get/Set overrides.
	/// </summary>
	static float _storedPosition = 0;
	public override void SetStoredPosition (float i)
	{
		_storedPosition = i;
	}
	public override float GetStoredPosition ()
	{
		return _storedPosition;
	}

	public static void ResetStoredPosition(){
		_storedPosition = 0f;
	}

	#region Commons
	/// <summary>
	/// The sort is stored as an int under the team key in runtime data, which the single-teammate
	/// view reads too. A stored value not in this list reads back as RARITY.
	/// </summary>
	SortType _sortType {
		get {
			var sortType = (SortType)Game.runtimeData.currentSortingType.team;
			return _availableSortType.Contains (sortType) ? sortType : _availableSortType [0];
		}
		set {
			Game.runtimeData.currentSortingType.team = (int)value;
		}
	}

	protected override bool _ShowFilter ()
	{
		return true;
	}

	protected override List<SortType> _GetAvailableSortType ()
	{
		return _availableSortType;
	}

	protected override SortType _GetCurrentSortType ()
	{
		return _sortType;
	}

	protected override void _SetAvailableSortType (SortType sortType)
	{
		_sortType = sortType;
	}
	#endregion

	List<SortType> _availableSortType;

	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		_titleName = Locale.t ("MENU_32"); //選定夥伴
		_rightBtnName = Locale.t ("LABEL_OK");

		// There are five slots, and an empty slot becomes -1. RightPressed turns negative ids back
		// into null cards.
		var ids = new int[5];
		for (int i = 0; i < 5; i++) {
			ids [i] = Game.runtimeData.user.currentTeam.cards [i] == null ? -1 : Game.runtimeData.user.currentTeam.cards [i].cardId;
		}

		Game.runtimeData.selectionGridView = new SelectionGridView (true, 5, false, ids);

		_scrollAreaRect = new Rect (15f, 260f, 625f, 490f);

		overCost_Text = Common.ColorText (Locale.t("LABEL_141"),new Color(1f,0.2f,0.2f,1f));
	}

	public override void WillEnter ()
	{
		var titleSize = Object.Instantiate(Core.globalPrefab.MenuTitleBarSize) as GameObject;
		titleSize.transform.parent = titleBar.transform;
		titleSize.transform.localPosition = new Vector3(-250f,-85f,-30f);
		_titleSize = titleSize.GetComponent<MenuTitleBarSize>();

		refreshTeamSize ();



		base.WillEnter ();
	}

	/// <summary>
	/// Sums the size of each selected id above zero. For example, sizes 10 and 12 with three empty
	/// slots give 22, shown as "22/" plus teamSize. _InitItemState reads totalCost, so this must
	/// run before items are redrawn.
	/// </summary>
	void refreshTeamSize(){
		totalCost = 0;
		for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
			if(Game.runtimeData.selectionGridView.selectedIds[i] > 0)
				totalCost += Game.runtimeData.user.inventory.GetCard(Game.runtimeData.selectionGridView.selectedIds[i]).size;
		}
		_titleSize.Setup(totalCost +"/"+ Game.runtimeData.user.teamSize,"teamIcon");
	}

	/// <summary>
	/// Set by confirm and back, so ShouldExitScene skips ResetTeam for those exits only.
	/// </summary>
	bool _expectedBack;
	public override bool ShouldExitScene(){
		ViewController.isSwitchTab = false;
		if (!_expectedBack) {
			Game.runtimeData.user.ResetTeam ();
		}
		return base.ShouldExitScene ();
	}

	string overCost_Text;
	int totalCost;

	protected override List<DataCardIcon> _CreateDataCardList ()
	{
		var list = new List<DataCardIcon> ();

		titleBar.SetButtonTitle (Common.GetSortingTypeName (_sortType));

		// The inventory is sorted for team setting before the filtered cards are read, and the
		// grid follows that order.
		Game.SortInventory (_sortType, SortCardsFor.SET_TEAM, false);
		foreach (var card in Game.GetFilteredInventory()) {
			list.Add (new DataCardIcon (card));
		}

		return list;
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit (data, prefab);
		_InitItemState (data, prefab);
	}

	/// <summary>
	/// Checks run in priority order. A selected card stays selectable so it can be deselected, and
	/// is labelled "L" at index 0 or else by its slot number, so index 2 shows "3". Next, a card
	/// that would exceed the limit is blocked: teamSize 50, cost 45, size 8 gives -3. Finally, all
	/// cards are blocked once every slot is filled.
	/// </summary>
	void _InitItemState (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		prefab.enable = true;
		prefab.canSelect = true;
		if (data.type == DataCardIcon.Type.INVENTORY_CARD) {
			if (Game.runtimeData.selectionGridView.selectedIds.Contains (data.card.cardId)) {
				prefab.addOn.midText_TC.gameObject.SetActive(false);
				var prefabIndex = Common.GetIndexOf (Game.runtimeData.selectionGridView.selectedIds,data.card.cardId);
				prefab.addOn.selected_GO.SetActive (true);
				prefab.addOn.topText_TC.gameObject.SetActive (true);
				prefab.addOn.topText_TC.Text = prefabIndex == 0 ? "L" : string.Empty + (prefabIndex + 1);
				prefab.Dim (true);
				prefab.canSelect = true;
			} else if (Game.runtimeData.user.teamSize - totalCost - data.card.size < 0){
				prefab.addOn.midText_TC.gameObject.SetActive (true);
				prefab.addOn.midText_TC.Text = overCost_Text;
				prefab.addOn.selected_GO.SetActive (false);
				prefab.addOn.topText_TC.gameObject.SetActive (false);
				prefab.Transparent (true);
				prefab.canSelect = false;
			} else if (Game.runtimeData.selectionGridView.isSelectedAll) {
				prefab.addOn.midText_TC.gameObject.SetActive (false);
				prefab.addOn.selected_GO.SetActive (false);
				prefab.addOn.topText_TC.gameObject.SetActive (false);
				prefab.Transparent (true);
				prefab.canSelect = false;
			} else {
				prefab.addOn.midText_TC.gameObject.SetActive (false);
				prefab.addOn.selected_GO.SetActive (false);
				prefab.addOn.topText_TC.gameObject.SetActive (false);
				prefab.Dim (false);
				prefab.canSelect = true;
			}
		}
	}

	/// <summary>
	/// A blocked card opens its detail popup instead of being picked. Otherwise every visible item
	/// is redrawn against the new cost and selection.
	/// </summary>
	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		switch (data.type) {
		case DataCardIcon.Type.INVENTORY_CARD:
			refreshTeamSize();
			if (!prefab.canSelect) {
				CardViewController.PopUp (data.card, prefab, () => {
				});
				return;
			}
			var TeamSlots = gridPrefab.GetAvailableItems ();
			foreach (var each in TeamSlots) {
				var _data = (DataCardIcon)each.Key;
				var _prefab = (GridViewDataCardIcon)each.Value;
				_InitItemState (_data, _prefab);
			}
			break;
		}

	}

	/// <summary>
	/// The selection is written into the team slot by slot, and a negative id clears its slot.
	/// Setting _expectedBack first keeps the exit from resetting the team.
	/// </summary>
	public override void RightPressed ()
	{
		_expectedBack = true;
		Game.runtimeData.teamChanged = true;
		for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
			if(Game.runtimeData.selectionGridView.selectedIds[i] >= 0)
				Game.runtimeData.user.currentTeam.cards [i] = Game.runtimeData.user.inventory.GetCard (Game.runtimeData.selectionGridView.selectedIds [i]);
			else
				Game.runtimeData.user.currentTeam.cards[i] = null;
		}
		ViewController.SwitchView (ViewIndex.TEAM_TAB_TEAM);
		base.RightPressed ();
	}

	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	/// <summary>
	/// Back writes nothing to the team. Only the selection changed here, and the flag keeps the
	/// exit from calling ResetTeam.
	/// </summary>
	public override void BackPressed()
	{
		_expectedBack = true;
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.TEAM_TAB_TEAM);
	}
}
