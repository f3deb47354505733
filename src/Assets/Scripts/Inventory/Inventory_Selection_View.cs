/*
 * Card-picking screens share this code. SelectionGridView holds the selection state, and
 * Inventory_Selection_View turns taps into selections. The view reads the state from
 * Game.runtimeData.selectionGridView rather than from its own field, so it works on whatever
 * instance is stored there. In single-select mode a selectable card opens a Use/Detail popup whose
 * Use calls the subclass's _SingleSelected. In multi-select mode _SelectCard toggles the card's id
 * in a fixed-length slot array, then _MultiSelected is called. Subclasses supply the card list,
 * the allowed sorts and how a sort change is stored.
 */
using System.Collections.Generic;
using TOS;

/// <summary>
/// Selection slots: a fixed-length id array where values of zero or below mark empty slots, plus
/// the mode flags that decide how _SelectCard fills and clears them.
/// </summary>
public class SelectionGridView
{
    int _max;
    bool _isMultiSelect;
    bool _isShiftItems;
    /// <summary>
    /// Kept current by the selectedIds setter, so it is only accurate after the array is assigned,
    /// not after a bare element write.
    /// </summary>
    public bool isSelectedAll = false;
    int[] _selectedIds = new int[0];

    /// <summary>
    /// In multi-select mode the slot array has exactly max entries and the starting ids are fitted
    /// to it. With max 3, [4,5,6,7] becomes [4,5,6] and [4] becomes [4,0,0]. An array of exactly
    /// max length is used as the same array object. Single-select forces max 0 and an empty array,
    /// which makes isSelectedAll true.
    /// </summary>
    public SelectionGridView(bool isMultiSelect, int max = 0, bool isShiftItems = false, int[] selectedIds = null)
    {

        this.isMultiSelect = isMultiSelect;
        if (isMultiSelect)
        {
            this.max = max;
            this.isShiftItems = isShiftItems;
            this.selectedIds = new int[max];
            if (selectedIds != null)
            {
                if (selectedIds.Length == max)
                {
                    this.selectedIds = selectedIds;
                }
                else if (selectedIds.Length > max)
                {
                    for (int i = 0; i < max; i++)
                    {
                        this.selectedIds[i] = selectedIds[i];
                    }
                }
                else if(selectedIds.Length < max)
                {
                    for (int i = 0; i < selectedIds.Length; i++)
                    {
                        this.selectedIds[i] = selectedIds[i];
                    }
                }
            }
        }
        else
        {
            this.max = 0;
            this.selectedIds = new int[0];
            this.isShiftItems = false;
        }
    }

    /// <summary>
    /// Setting the array recounts ids above zero and sets isSelectedAll once the count reaches
    /// _max. Code that edits elements in place assigns the array back to itself to trigger this.
    /// </summary>
    public int[] selectedIds
    {
        get
        { 
            return _selectedIds; 
        }
        set
        { 
            _selectedIds = value; 
            int count = 0;
            foreach (var id in value)
            {
                if (id > 0)
                {
                    count++;
                }
            }
            if (count >= _max)
            {
                isSelectedAll = true;
            }
            else
            {
                isSelectedAll = false;
            }
        }
    }

    public int max
    {
        get
        {
            return _max;
        }
        set 
        {
            _max = value;
        }
    }

    public bool isMultiSelect
    {
        get{
             return _isMultiSelect;
        }
        set
        {
            _isMultiSelect = value;
        }
    }

    public bool isShiftItems
    {
        get
        {
            return _isShiftItems;
        }
        set
        {
            _isShiftItems = value;
        }
    }



}

/// <summary>
/// Subclasses implement the card list, the sort set and the single or multi selection reactions.
/// This base decides which of these a tap reaches.
/// </summary>
abstract public class Inventory_Selection_View : Inventory_BaseGrid_View
{
    protected Inventory_Selection_View() : base()
    {
    }

    abstract protected List<SortType> _GetAvailableSortType();
    abstract protected SortType _GetCurrentSortType();
    abstract protected void _SetAvailableSortType(SortType sortType);

    abstract protected void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab);
    abstract protected void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab);
    abstract protected List<DataCardIcon> _CreateDataCardList();
    

    public override List<DataCardIcon> CreateDataCardList()
    {
        return _CreateDataCardList();
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {   
            // Every icon is reset to enabled and selectable before it is labelled.
            prefab.enable = true;
            prefab.canSelect = true;
        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            prefab.addOn.BotText_TC.gameObject.SetActive(true);
            switch (_GetCurrentSortType())
            {
            case SortType.NEW_GET:
            case SortType.ATTRIBUTE:
            case SortType.FAVOUR:
            case SortType.RACE:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                break;
            case SortType.HP:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.HP);
                break;
            case SortType.ATTACK:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.ATTACK);
                break;
            case SortType.RECOVER:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.RECOVER);
                break;
            case SortType.SELL_COIN:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.SELL_COIN);

                break;
            case SortType.MERGE_EXP:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.MERGE_EXP);
                break;
            // RECOMMAND_MERGE shows the same merge-experience text as MERGE_EXP.
            case SortType.RECOMMAND_MERGE:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.MERGE_EXP);
                break;
            case SortType.RARITY:
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.RARITY);
                break;

            }

            
        }
        // Race display is checked for every icon type, not only cards, and is only ever switched
        // on here.
        if (_GetCurrentSortType() == SortType.RACE || _GetCurrentSortType() == SortType.MERGE_EXP ||InventoryFilter.IsFilteringRace())
        {
            prefab.ShowRace(true);
        }
    }

    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        
        // In single-select mode a selectable card opens the popup, and a non-selectable card goes
        // straight to _SingleSelected, as do HUNTER, ROBOT and every other type. In multi-select
        // mode the click sound plays only when _SelectCard changed the slots, and _MultiSelected
        // runs on every tap, whatever the icon type.
        if (!Game.runtimeData.selectionGridView.isMultiSelect)
        {
            switch (data.type)
            {
            case DataCardIcon.Type.INVENTORY_CARD:
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                if (prefab.canSelect)
                {
                    PopUpOverlay(data.card, data, prefab);
                }
                else
                {
                    _SingleSelected(data, prefab);
                }
                break;
            case DataCardIcon.Type.HUNTER:
            case DataCardIcon.Type.ROBOT:
            default:
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                _SingleSelected(data, prefab);
                break;
            }
        }
        else
        {
            switch (data.type)
            {
            case DataCardIcon.Type.INVENTORY_CARD:

                if (prefab.canSelect && this._SelectCard(data.card.cardId))
                {
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                }
                break;
            }
            _MultiSelected(data, prefab);
        }
    }

    /// <summary>
    /// Toggles cardId in the slots and reports whether anything changed. A card already present is
    /// cleared to -1. With isShiftItems, later entries move up one place: tapping 7 in [5,7,9,0]
    /// gives [5,9,0,-1]. Without shift the result is [5,-1,9,0]. A new card fills the first empty
    /// slot, so tapping 4 in [5,7,9,0] gives [5,7,9,4]. With no empty slot the method returns
    /// false.
    /// </summary>
    bool _SelectCard(int cardId)//return a bool if the selected card has changed, for SFX's sake
    {
        int emptyIndex = -1;
        int oldCardIndex = -1;

        for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i ++)
        {
            if (oldCardIndex == -1)
            {
                if (Game.runtimeData.selectionGridView.selectedIds[i] <= 0 && emptyIndex == -1)
                {
                    emptyIndex = i;
                }
                if (Game.runtimeData.selectionGridView.selectedIds[i] == cardId)
                {
                    Game.runtimeData.selectionGridView.selectedIds[i] = -1;
                    // Self-assignment runs the setter so that isSelectedAll is recomputed after
                    // the in-place edit.
                    Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;

                    oldCardIndex = i;
                    if (!Game.runtimeData.selectionGridView.isShiftItems)
                    {
                        return true;
                    }
                }
            }
            else if (Game.runtimeData.selectionGridView.isShiftItems)
            {
                Game.runtimeData.selectionGridView.selectedIds[oldCardIndex] = Game.runtimeData.selectionGridView.selectedIds[i];
                Game.runtimeData.selectionGridView.selectedIds[i] = -1;
                Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
                oldCardIndex ++;
            }
        }
        if (oldCardIndex != -1 && Game.runtimeData.selectionGridView.isShiftItems) return true;

        if (emptyIndex >= 0)
        {
            Game.runtimeData.selectionGridView.selectedIds[emptyIndex] = cardId;
            Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
            return true;
        }
        return false;
    }

    public void PopUpOverlay(Card card, DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Use is always offered. Detail is dropped only on the helper-selection view during the
        // tutorial.
        List<CardOptions_View.Option> arr = new List<CardOptions_View.Option>();
        // Use
        arr.Add(new CardOptions_View.Option(Locale.t("MENU_39"), () => { _SingleSelected(data, prefab); }, true));
        //detail
        if (!Game.tutorialMode || viewIdentifier != ViewIndex.INVENTORY_HELPERSELECTION)
            arr.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () => { CardViewController.PopUp(card, CardOptions_View.cardIcon, () => {}); }, false));

        CardOptions_View.Prompt(null, card, arr);
    }

    protected override List<SortingOptions.Option> _CreateSortingOptions()
    {
        List<SortingOptions.Option> options = new List<SortingOptions.Option>();
        foreach(var t in _GetAvailableSortType())
        {
            // Copied into a local so each lambda captures its own sort type.
            var tempSortType = t;
            options.Add(
                new SortingOptions.Option(
                    Common.GetSortingTypeName(tempSortType),
                    () => 
                    {
                        _SetAvailableSortType(tempSortType);
                        _RefreshList();
                    }
                )
            );
        }
        return options;
    }
}
