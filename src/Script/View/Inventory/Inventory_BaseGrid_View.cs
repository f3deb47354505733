/*
 * Abstract inventory grid screen that wires subclass-supplied card lists, icon setup, tap handling
 * and scroll-position storage into a GridPrefab. WillEnter builds a fresh adapter, creates the
 * grid at the stored scroll position, and takes its icons from the card icon pool kept in runtime
 * data. Each scroll change is written back through SetStoredPosition. On exit the grid's icons are
 * flushed back into that shared pool so the next grid screen can reuse them.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Inventory_BaseGrid_View : GridView {
    protected MenuTitleBarSize _titleSize;
    protected ListViewAdapter adapter = new ListViewAdapter ();
    protected Rect _scrollAreaRect = new Rect (15, 210, 625, 550);

    public abstract void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab); 
    public abstract void OnIconTapped (DataCardIcon data, GridViewDataCardIcon prefab);
    public abstract List<DataCardIcon> CreateDataCardList ();

    public abstract float GetStoredPosition ();
    public abstract void SetStoredPosition (float position);

    public override void WillEnter() {
        _RenewAdapter();
        // The grid reports every scroll change here, so reopening the screen restores the last
        // position passed to Setup below.
        gridPrefab = GridPrefab.Create(transform, position => {
            SetStoredPosition (position);
        });
        gridPrefab.scrollAreaRect = _scrollAreaRect;
        gridPrefab.Setup (
            adapter, 
            Core.globalPrefab.GridViewDataCardIcon, 
            5, 
            this.GetStoredPosition (), 
            Game.runtimeData.inventoryCardsPool
        );

        base.WillEnter();
    }
    
    public override float OnEnter(){
        return base.OnEnter();
    }

    public override void OnEnterDidFinish() {
        base.OnEnterDidFinish();
    }
    
    public override float OnExit() {
        return base.OnExit();
    }

    /// <summary>
    /// Tapped data must be a DataCardIcon and the option a GridViewDataCardIcon; anything else
    /// throws InvalidCastException.
    /// </summary>
    public override void OnItemTapped(object data, GridOption gridOption) {
        OnIconTapped ((DataCardIcon)data, (GridViewDataCardIcon)gridOption);
    }

    protected override void _RefreshList (){
        // Rebuilds the card list and refreshes the existing grid in place; this needs gridPrefab,
        // which only WillEnter creates.
        _RenewAdapter ();
        gridPrefab.Refresh (this.adapter);
    }

    private void _RenewAdapter () {
        // A new adapter is built each time, and every card gets OnItemInit as its init action so
        // subclasses can style each icon.
        adapter = new ListViewAdapter ();
        foreach (DataCardIcon dataCardIcon in this.CreateDataCardList ()) {
            DataCardIcon data = dataCardIcon;
            data.SetInitAction(this.OnItemInit);
            adapter.Add(data);
        }
    }

    public override void OnExitDidFinish() {
        if (gridPrefab != null) {
            // Hands the grid's icons back to runtime data, where the next WillEnter passes them to
            // Setup as the pool.
            Game.runtimeData.inventoryCardsPool = gridPrefab.flushOut ();
        }

        if (_titleSize != null) {
            // Moves the subtitle object from the title bar back under this view before the base
            // exit runs.
            this._titleSize.transform.parent = this.transform;
        }

        base.OnExitDidFinish ();
    }

}
