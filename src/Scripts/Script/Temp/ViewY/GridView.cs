/*
 * Base screen for grid lists. It wires the title bar's sort prompt and go-top button to its
 * GridPrefab, and when a grid exists, returns the grid's slide durations on entering and leaving.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GridView : View {

	protected GridPrefab gridPrefab;
	private int _lastTopTime = 0;
	
	public abstract void OnItemTapped(object data, GridOption gridOption);
	
	protected abstract void _RefreshList();
	protected abstract bool _ShowFilter();
	
	public override void SetupTitleBar() {
		base.SetupTitleBar();
		titleBar.haveButton = true;
		titleBar.SetButtonIcon(MenuTitleBar.ButtonType.LIST);
		
		titleBar.SetButtonAction( () => {
			// The prompt's callback rebuilds the list through the subclass's _RefreshList.
			SortingOptions.Prompt(_ShowFilter(), () => {	_RefreshList();	}, null);
		});

		var sortingOption = _CreateSortingOptions();
		foreach (var option in sortingOption) {		// for all kinds of sorting, force the list back to top
			option.action += () => {
				gridPrefab.ForceTop();
			};
		}

		SortingOptions.Setup(sortingOption);
	}
	
	protected virtual List<SortingOptions.Option> _CreateSortingOptions() {
		var result = new List<SortingOptions.Option>();
		return result;
	}
	
	public override void WillEnter() {
		if (gridPrefab != null) {
			titleBar.SetGoTopAction( () => {
				// A tap whose timestamp is less than one unit after the previous tap's goes to the
				// bottom instead; the time is stored after either branch.
				if (_lastTopTime + 1 > Common.getTimeStamp()) {
					_lastTopTime = 0;
					gridPrefab.goBot();
				}
				else {
					gridPrefab.goTop();
				}
				_lastTopTime = Common.getTimeStamp();
			});
			gridPrefab.onItemTapped += OnItemTapped;
		}
		base.WillEnter();
	}
	
	public override float OnEnter() {
		if (gridPrefab == null) {
			return base.OnEnter();
		}
		else {
			base.OnEnter();
			// The base transition still runs, but the grid's 0.2 s slide length is returned.
			return gridPrefab.OnEnter();
		}
	}
	
	public override float OnExit() {
		if (gridPrefab == null) {
			return base.OnExit();
		}
		else {
			base.OnExit();
			return gridPrefab.OnExit();
		}
	}
	
	protected virtual ListViewAdapter CreateGridViewBasicAdapter(List<Card> cardList) {
		var adapter = new ListViewAdapter();
		return adapter;
	}
}
