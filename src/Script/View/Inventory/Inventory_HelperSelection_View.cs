/*
 * Helper-card picker built on the selection grid. It offers a fixed list of sort types and keeps
 * the chosen type as an int in runtime data. It sorts and filters the inventory into icons and
 * dims the card that is already the helper. Picking a card switches to the world map while
 * Game.SetHelperCard runs. A subtitle under the title bar shows current and max inventory size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Inventory_HelperSelection_View : Inventory_Selection_View {
    public Inventory_HelperSelection_View () : base () {
        // Allowed sort types; the first entry, RARITY, is the fallback when the stored type is not
        // in this list.
        List<SortType> list = new List<SortType> ();
        list.Add (SortType.RARITY);
        list.Add (SortType.NEW_GET);
        list.Add (SortType.FAVOUR);
        list.Add (SortType.ATTRIBUTE);
        list.Add (SortType.HP);
        list.Add (SortType.ATTACK);
        list.Add (SortType.RECOVER);

        _availableSortType = list;
    }

    /// <summary>
    /// Static, so the scroll position outlives each instance until ResetStoredPosition sets it back
    /// to 0.
    /// </summary>
    private static float _storedPosition = 0;
    public override void SetStoredPosition (float i) { 
        _storedPosition = i;
    }
    
    public override float GetStoredPosition () { 
        return _storedPosition; 
    }
    
    public static void ResetStoredPosition () {
        _storedPosition = 0;
    }

    private SortType _sortType {
        get {
            // The stored int is cast to SortType; if that value is not one of the seven allowed
            // types, RARITY is returned instead.
            SortType sortType = (SortType) Game.runtimeData.currentSortingType.helper;
            return _availableSortType.Contains (sortType) ? 
                sortType :
                _availableSortType [0];
        }
        set {
            Game.runtimeData.currentSortingType.helper = (int)value;
        }
    }
    protected override bool _ShowFilter () { 
        return ( true );
    }
    private List<SortType>		_availableSortType;

	protected override List<SortType> _GetAvailableSortType () { return _availableSortType; }
	protected override SortType _GetCurrentSortType () { return _sortType; }
	protected override void _SetAvailableSortType (SortType sortType) {
        _sortType = sortType;
	}
	
    public override void Setup (View.ViewData data = null) {
		base.Setup (data);

        _titleName = Locale.t("MENU_45"); 
        Game.runtimeData.selectionGridView = new SelectionGridView (false);

        // The grid area starts 50 lower and is 60 shorter than the base default of 210 and 550.
        _scrollAreaRect = new Rect (15, 260, 625, 490);
    }
    
    public override void WillEnter () {
        if (Game.tutorialMode) SetupTutorial ();
        // The subtitle is created before base.WillEnter, so _titleSize is set by the time the base
        // exit reparents it.
        SetUpSubTitle ();
		base.WillEnter ();
    }

    public override bool ShouldExitScene () {
        ViewController.isSwitchTab = false;
       
        return base.ShouldExitScene();
    }

    protected override List<DataCardIcon> _CreateDataCardList () {
        List<DataCardIcon> list = new List<DataCardIcon> ();

		// The title bar button shows the current sort name. The global inventory is then sorted
		// for helper selection, and the filtered result becomes the icon list.
		titleBar.SetButtonTitle (Common.GetSortingTypeName (this._sortType));
        Game.SortInventory (this._sortType, SortCardsFor.SET_HELPER, false);
        foreach (Card c in Game.GetFilteredInventory ()) {
            list.Add (new DataCardIcon (c));
        }
        
        return list; 
    }

    public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab) {
        base.OnItemInit (data, prefab);
        // The current helper is labelled, dimmed and disabled so it can't be picked again. Icons
        // come from a shared pool, so the else branch must undo all three.
        if (data.card.cardId == Game.runtimeData.user.helperCard.cardId) {
            prefab.addOn.midText_TC.gameObject.SetActive(true);
            prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1F, 1F, 0F, 1));
            prefab.Dim(true);
            prefab.enable = false;
        } else {
            prefab.addOn.midText_TC.gameObject.SetActive(false);
            prefab.Dim(false);
            prefab.enable = true;
        }
    }

    /// <summary>
    /// Multi-selection does nothing on this screen.
    /// </summary>
    protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
    }

    protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab) {
        // The helper is set while the view switches, and ViewController.waiting is cleared once
        // Game.SetHelperCard calls back.
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, () => {
            Game.SetHelperCard(data.card, () => {
                ViewController.waiting = false;
            });
        });
    }

    public override void SetupTutorial () {}
    
    public override void BackPressed () {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
    }
    
    
    public void SetUpSubTitle () {
        // A new subtitle object is created under the title bar on every WillEnter and placed at a
        // fixed offset.
        GameObject mt = (GameObject)(Instantiate(Core.globalPrefab.MenuTitleBarSize) as GameObject);
        mt.transform.parent = titleBar.transform;
        mt.transform.localPosition = new Vector3 (-250, -85, -30);
        _titleSize = mt.GetComponent<MenuTitleBarSize>();
        UpdateSubTitle ();
    }

    public void UpdateSubTitle () {
        // Shows capacity as current and max, e.g. "45/100".
        this._titleSize.Setup (Game.runtimeData.user.inventory.currentCapacity + "" + "/" + Game.runtimeData.user.inventory.maxCapacity, "box", false);
    }
}
