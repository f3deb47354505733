/*
 * Picks a single card, or removal, for the team slot at userDeckCurrentIndex. The grid starts with
 * a REMOVE entry followed by the sorted, filtered inventory. OnItemInit blocks cards already in
 * the deck and cards whose size would push the team past teamSize, after counting the freed size
 * of the card being replaced. A selection writes straight into the team, marks it changed and
 * returns to the team tab, and any unexpected exit calls ResetTeam.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Team_SetSingleTeammate_View : Inventory_Selection_View
{
	/// <summary>
	/// Set by selecting or going back, so ShouldExitScene only calls ResetTeam on other exits.
	/// </summary>
	bool _expectedBack;

	public Team_SetSingleTeammate_View () : base()
	{
		// The same list as the multi-select view, and the sort setting under the team key is
		// shared with it.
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
	/// A stored sort that is not offered here reads back as RARITY, the first entry.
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
		_titleName = Locale.t("MENU_32"); //選定夥伴

		// The selection grid starts with no preselected ids, unlike the multi-select view.
		Game.runtimeData.selectionGridView = new SelectionGridView (false, 0, false, null);

		_scrollAreaRect = new Rect (15f, 260f, 625f, 490f);


	}

	public override void WillEnter ()
	{
		var titleSize = Object.Instantiate(Core.globalPrefab.MenuTitleBarSize) as GameObject;
		titleSize.transform.parent = titleBar.transform;
		titleSize.transform.localPosition = new Vector3(-250f,-85f,-30f);
		_titleSize = titleSize.GetComponent<MenuTitleBarSize>();
		// The label shows the team's current total cost against its limit.
		_titleSize.Setup(Game.runtimeData.user.currentTeam.totalCost +"/"+ Game.runtimeData.user.teamSize,"box");

		if (Game.tutorialMode) {
			SetupTutorial ();
		}

		base.WillEnter ();
	}

	public override bool ShouldExitScene(){
		ViewController.isSwitchTab = false;
		if (!_expectedBack) {
			Game.runtimeData.user.ResetTeam ();
		}
		return base.ShouldExitScene ();
	}

	protected override List<DataCardIcon> _CreateDataCardList ()
	{
		var list = new List<DataCardIcon> ();

		titleBar.SetButtonTitle (Common.GetSortingTypeName (_sortType));
		// The first grid entry is REMOVE, which clears the slot.
		list.Add (new DataCardIcon (DataCardIcon.Type.REMOVE,0));
		Game.SortInventory (_sortType, SortCardsFor.SET_TEAM, false);
		foreach (var card in Game.GetFilteredInventory()) {
			list.Add (new DataCardIcon (card));
		}

		return list;
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit (data, prefab);

		prefab.enable = true;
		prefab.canSelect = true;
		// The card already in the target slot frees its size when replaced. For example, teamSize
		// 50, total 45, a candidate of 10 and a slot holding 6 give 50-45-10+6=1, so the card is
		// allowed.
		var prevCard = Game.runtimeData.user.currentTeam.cards[Game.runtimeData.userDeckCurrentIndex];
		var prevCardSize = prevCard == null ? 0 : prevCard.size;

		if (data.type == DataCardIcon.Type.INVENTORY_CARD) {
			// Any card in the deck is blocked, including the one already in this slot.
			if (Game.runtimeData.user.currentTeam.IsInDeck (data.card.cardId)) {
				prefab.addOn.midText_TC.gameObject.SetActive (true);
				prefab.addOn.midText_TC.SetColorText(Locale.t ("LABEL_83"),new Color (1f,1f,0f,1f));
				prefab.Dim (true);
				prefab.canSelect = false;
			} else if (Game.runtimeData.user.teamSize - Game.runtimeData.user.currentTeam.totalCost - data.card.size + prevCardSize < 0){
				prefab.addOn.midText_TC.gameObject.SetActive (true);
				prefab.addOn.midText_TC.SetColorText(Locale.t ("LABEL_141"),new Color (1f,0.2f,0.2f,1f));
				prefab.Transparent (true);
				prefab.canSelect = false;
			} else {
				prefab.addOn.midText_TC.gameObject.SetActive (false);
				prefab.Dim (false);
				prefab.canSelect = true;
			}
		}
	}

	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	/// <summary>
	/// A blocked card only opens its popup and returns. A valid pick or REMOVE writes to the slot,
	/// then sets the flags and returns to the team tab.
	/// </summary>
	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		switch (data.type) {
		case DataCardIcon.Type.INVENTORY_CARD:
			if (!prefab.canSelect) {
				CardViewController.PopUp (data.card,prefab, () => {
				});
				return;
			}
			Game.runtimeData.user.currentTeam.cards [Game.runtimeData.userDeckCurrentIndex] = data.card;
			break;
		case DataCardIcon.Type.REMOVE:
			Game.runtimeData.user.currentTeam.cards [Game.runtimeData.userDeckCurrentIndex] = null;
			break;
		}
		_expectedBack = true;
		Game.runtimeData.teamChanged = true;
		ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM);
	}

	public override void BackPressed()
	{
		_expectedBack = true;
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.TEAM_TAB_TEAM);
	}

	/// <summary>
	/// Only the choose-helper step is handled here. Once the owl dialog is dismissed, it points an
	/// arrow, masks the target area and advances the tutorial.
	/// </summary>
	public override void SetupTutorial ()
	{
		switch (TutorialController.currentStep) {
		case TutorialController.Step.PHASE4_1_CHOOSE_HELPER:
			Owl.Create ();
			var builder = new DialogBuilder ();
			builder.SetTitle (Locale.t ("TUTORIAL_TC_31"));
			builder.AddButton (Locale.t ("LABEL_OK"), () => {
				Owl.instance.Kill ();
				if (Arrow.instance != null)
					Arrow.instance.Kill ();
				Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (195f, -360f, -200f), Arrow.direction.UP);
				Arrow.instance.PlayAnimation ();
				Common.CreateGameMenuMask (new Rect (145f, 260f, 100f, 100f), true);
				TutorialController.Continue ();
			}, noIcon: true);
			builder.Show(true);
			break;
		}
	}
}
