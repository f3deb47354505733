/*
 * Lists the player's helpers so one can be chosen before a floor. The list is sorted by a key the
 * user picks and drops rentals whose expiry check fails. Entering the screen builds a
 * ListViewAdapter through _RenewAdapter and hands it to a new list prefab. Picking a sort option
 * rebuilds the adapter and refreshes that list. The sort key is kept in Game.runtimeData and the
 * scroll offset in a static field, so both carry over between visits, and tapping a helper offers
 * to pick it and move on to the play-confirm view.
 */
using UnityEngine;
using TOS;
using System.Collections.Generic;

public class WorldMap_HelperSelection_View : ListView
{

	/// <summary>
	/// Static, so the scroll offset outlives this view instance; the list prefab writes it on each
	/// scroll and it is passed back in on the next entry.
	/// </summary>
	public static float _storedPosition = 0;
	
	/// <summary>
	/// Sort keys shown in the sort menu, in menu order; the first entry is also the fallback key.
	/// </summary>
	private List<SortType> _availableSortType;
	
	private ListViewAdapter adapter;
	
	public WorldMap_HelperSelection_View()
	{
		_availableSortType = new List<SortType>
		{
			SortType.RARITY,
			SortType.ATTRIBUTE,
			SortType.HP,
			SortType.ATTACK,
			SortType.RECOVER,
			SortType.USED_TIME
		};
		
		adapter = new ListViewAdapter();
	}
	
	/// <summary>
	/// Reads and writes the ally sort type shared in runtime data; any stored value not in
	/// _availableSortType reads back as RARITY.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			var sortType = (SortType)Game.runtimeData.currentSortingType.ally;
			return _availableSortType.Contains( sortType ) ? sortType : _availableSortType[0];
		}
		set
		{
			Game.runtimeData.currentSortingType.ally = (int)value;
		}
	}
	
	public static void ResetStoredPosition()
	{
		_storedPosition = 0.0f;
	}
	
	public override void Setup( View.ViewData data = null )
	{
		base.Setup( data );
		_titleName = Locale.t( "MENU_47" );
	}
	
	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, () =>
		{
			SortingOptions.Prompt(true, () =>
			{
				_RefreshList();
			},() =>
			{
			});
		});
	}
	
	public override bool ShouldEnterScene()
	{
		// With a full inventory the view refuses to enter and shows InventoryRequire, whose
		// callback switches back to this view.
		if ( Game.runtimeData.user.inventory.isFull ) {
			new InventoryRequire(() => {
				ViewController.SwitchView( viewIdentifier );
			});
			return false;
		}
		// The adapter has to exist before listPrefab.Setup, which takes it along with the stored
		// scroll position.
		_RenewAdapter();
		
		listPrefab = ListPrefab.Create( transform, (float position) =>
		{
			_storedPosition = position;
		} );
		
		listPrefab.Setup( adapter, Core.globalPrefab.ScrollMenuOptionHelper, _storedPosition );
		
		return base.ShouldEnterScene();
	}
	
	public override void OnEnterDidFinish()
	{
		if ( Game.tutorialMode ){
			SetupTutorial();
		}
		
		base.OnEnterDidFinish();
	}
	
	public override void BackPressed ()
	{
		ViewController.SwitchView( ViewIndex.WORLDMAP_FLOOR );
		AudioController.sfx.Play( SfxId.BACK_PRESS );
		base.BackPressed ();
	}
	
	public override void OnItemTapped( object data, ScrollMenuOption listOption )
	{
		AudioController.sfx.Play( SfxId.MENUOPTION_CLICK );
		var helper = ( (ScrollMenuOptionHelper.Content) data ).helper;
		var options = new List< CardOptions_View.Option>();

		options.Add( new CardOptions_View.Option( Locale.t( "MENU_39" ), () => { //番外挺身隊
			// Picking stores the helper as the current selection and moves to the play-confirm
			// view, which reads Game.runtimeData.currentSelectedHelper.
			Game.SetCurrentSelectedHelper( helper, false );
			ViewController.SwitchView( ViewIndex.WORLDMAP_PLAY_CONFIRM );
		}) );
		
		options.Add( new CardOptions_View.Option( Locale.t( "MENU_40" ), () => { //查看精靈
			CardViewController.PopUp( helper.helperCard, CardOptions_View.cardIcon, () => {});
		}, false) );
		
		CardOptions_View.Prompt( helper, helper.helperCard, options );
	}

	protected void _RefreshList()
	{
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh( adapter );
	}
	
	private void _RenewAdapter()
	{
		if ( Game.tutorialMode ){
			_sortType = SortType.ID;
		}
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

		Watchdog.Log("StartSorting  " + _sortType);
		Game.SortHelpers( _sortType );
		Watchdog.Log("SortingComplete");
		
		// A new adapter is made on each rebuild, and _RefreshList passes this new instance to
		// listPrefab.Refresh.
		adapter = new ListViewAdapter();
		foreach ( var elem in Game.GetFilteredHelper() )
		{
			// Keeps helpers whose rentalHelperExpireTime is 0, and otherwise only those for which
			// GetTimeLeftExpiredByTimestampUTC returns false.
			if ( elem.rentalHelperExpireTime == 0 || !Common.GetTimeLeftExpiredByTimestampUTC( elem.rentalHelperExpireTime ) )
				adapter.Add( new ScrollMenuOptionHelper.Content( elem, _sortType, ScrollMenuOptionHelper.Content.Type.HELPER ) );
		}
	}

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		var options = new List<SortingOptions.Option>();
		foreach (var _sortType in _availableSortType)
		{
			// 閉包需要
			var tempSortType = _sortType;
			// Inside the loop _sortType names the loop variable, so the callback writes
			// this._sortType to reach the property that saves the choice.
			options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () => {
				this._sortType = tempSortType;
                listPrefab.ForceTop();
				_RefreshList();
			}, 0));
		}
		return options;
	}

	public override bool ShouldExitScene()
	{
		// 佈署完武將後，如果離開畫面停止箭頭動畫
		if( Arrow.instance != null )
			Arrow.instance.Kill();
	
		if ( Arrow.instance2 != null )
			Arrow.instance2.Kill();

		return base.ShouldExitScene ();
	}
	
	public override void SetupTutorial()
	{
		Watchdog.Log("ViewIndex: " + viewIdentifier);
		Watchdog.Log("TutorialController.currentStep: "+TutorialController.currentStep);
		DialogBuilder db = new DialogBuilder();
		// PHASE2 and PHASE6 run the same flow: a dialog whose OK button swaps the owl for a mask
		// over the list and two animated arrows, and on leaving the mask is removed and
		// ViewController.waiting is cleared; other steps do nothing.
		switch(TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE2_SELECT_HELPER:
			Owl.Create(false);	
			db.SetTitle(Locale.t("TUTORIAL_TC_6"));
			db.AddButton(Locale.t("LABEL_OK"),() => {
				Owl.instance.Kill();
				Common.CreateGameMenuMask(new Rect(0, 230, 600, 360));
				//NOTE:為了新增SortingOptions，所以上箭頭及位置必須要調整
				Arrow.instance2 = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300,-590,-200) ,Arrow.direction.UP);
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300,-220,-200),Arrow.direction.DOWN);
				Arrow.instance.PlayAnimation();
				Arrow.instance2.PlayAnimation();
			});
			db.Show();
			onSwitchingView += () => {
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};
			
			// Continue runs as soon as the dialog is shown, not when OK is tapped.
			TutorialController.Continue();
			break;
		case TutorialController.Step.PHASE6_SELECT_HELPER:
			Owl.Create(false);
			db.SetTitle(Locale.t("TUTORIAL_TC_36"));
			db.AddButton(Locale.t("LABEL_OK"),() => {
				Owl.instance.Kill();
				Common.CreateGameMenuMask(new Rect(0, 230, 600, 360));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300,-220,-200),Arrow.direction.DOWN);
				//NOTE:為了新增SortingOptions，所以上箭頭及位置必須要調整
				Arrow.instance2 = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -590 ,-200),Arrow.direction.UP);
				Arrow.instance.PlayAnimation();
				Arrow.instance2.PlayAnimation();
			});
			db.Show();
			onSwitchingView += () => {
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};
			TutorialController.Continue();
			break;
		}
		
	}
	
}
