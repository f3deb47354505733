/*
 * A pooled scrolling grid. Only enough rows to fill the canvas plus one are instantiated, and they
 * are used as a ring, rebound to other adapter rows as they leave one edge and reappear at the
 * other. Setup builds or reuses the pool and binds the first data. _CheckScrolling builds the
 * iScroll and the scroll bar. _PositionChange runs on every movement: it recycles rows, hands each
 * rebind to GridOption.SetupAction, and when nothing more moves, sends RunSetup to every item.
 * flushOut hands the pool back for a later Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class GridPrefab : ListPrefab {
	public System.Action<object, GridOption> onItemTapped;
	public float _itemWidth;
	public float _itemMargin;
	public float _canvasAreaWidth;
	public int _itemsPerRow;
	public int _rowsShowCount;

	/// <summary>
	/// _firstRowIndex and _lastRowIndex are ring positions in _itemList, from 0 to _rowsShowCount -
	/// 1, not data rows; the data row shown in the top ring row is _currentCursor.
	/// </summary>
	public int _firstRowIndex;
	public int _lastRowIndex;
	public int _itemRows;

	/// <summary>
	/// Maps each data object to the pooled GridOption holding it; rebuilt on each final pass of
	/// _PositionChange.
	/// </summary>
	Dictionary<object, GridOption> _seenItemDict;

	public GameObject firstItem;

	public static GridPrefab Create(Transform t, Action<float> OnPositionChange) {
		var obj = (GameObject.Instantiate(Core.globalPrefab.GridPrefab) as GameObject);
		var prefab = obj.GetComponent<GridPrefab>();
		prefab.transform.parent = t;
		prefab.transform.localPosition = new Vector3(0, 0, 0);
		prefab._OnPositionChange = OnPositionChange;

		prefab._canvasAreaRect = new Rect(15, 100, 610, 780);
		prefab._scrollAreaRect = new Rect(15, 210, 625, 550);

		return prefab;
	}
	
	public void Setup (ListViewAdapter adapter, GameObject itemTemplate, int itemsPerRow, float restoredPosition, List<GameObject> flushedTempletes = null) {
		if (flushedTempletes == null) flushedTempletes = new List<GameObject>();
		
		_itemTemplatePrefab = itemTemplate;
		_adapter = adapter;
		_itemsPerRow = itemsPerRow;
		
		// set up 3 collider
		_SetObjectColliderPosition(dragDetectionLayer, _dragDetectionLayerRect, -50);
		_SetObjectColliderPosition(scrollArea, _scrollAreaRect, 0);
		_SetObjectColliderPosition(canvasArea, _canvasAreaRect, -10);
		
		_canvasAreaHeight = canvasArea.collider.bounds.size.y;
		_canvasAreaWidth = canvasArea.collider.bounds.size.x;
		
		_itemHeight = itemTemplate.GetComponent<BoxCollider>().size.y;
		_itemWidth = itemTemplate.GetComponent<BoxCollider>().size.x;
		
		// The spare width is split into one margin per column, half on each side of an item; e.g.
		// width 600, 4 per row and item 120 give margin 30 and x positions 15, 165, 315, 465.
		_itemMargin = _canvasAreaWidth/_itemsPerRow - _itemWidth;
		// Integer division truncates before CeilToInt, so the remainder check adds the partial
		// row; e.g. 10 items at 3 per row give 3 + 1 = 4 rows.
		_itemRows = Mathf.CeilToInt(adapter.Count / _itemsPerRow);
		if (_adapter.Count % _itemsPerRow != 0) {
			_itemRows += 1;
		}
		// The extra row lets a partly scrolled row and the one after it both have items; e.g.
		// height 700 with 100 + 40 per row gives 5 + 1 = 6 rows.
		_rowsShowCount = Mathf.CeilToInt(_canvasAreaHeight / (_itemHeight + _itemMargin)) + 1;

		_itemShowCount = _rowsShowCount * _itemsPerRow;
		
		_itemList = new List<GameObject>();

		// Flushed items are reused only when their count exactly matches the pool size; otherwise
		// a fresh pool is instantiated and the flushed list is left untouched.
		if (flushedTempletes.Count != _rowsShowCount * _itemsPerRow) {
			for (int i = 0; i < _rowsShowCount; i++) {
				for (int j = 0; j < _itemsPerRow; j++) {
					
					var obj = (GameObject.Instantiate(itemTemplate) as GameObject);
					obj.transform.parent = itemsContainer.transform;
					obj.transform.localPosition = new Vector3(j * (_itemWidth + _itemMargin) + _itemMargin/2, -(i * (_itemHeight + _itemMargin)), 0);
					_itemList.Add(obj);
				}
			}
		}
		else {
			int i = 0; int j = 0;
			foreach (var t in flushedTempletes) {
				t.transform.parent = itemsContainer.transform;
				t.transform.localPosition = new Vector3(j * (_itemWidth + _itemMargin) + _itemMargin/2, -(i * (_itemHeight + _itemMargin)), 0);
				_itemList.Add(t);

				j += 1;
				if (j >= _itemsPerRow) {
					i += 1;
					j = 0;
				}
			}
		}

		_SetupAllData(0);
		
		_firstRowIndex = 0;
		_lastRowIndex = _rowsShowCount - 1;
		_currentCursor = 0;
		
		_CheckScrolling(restoredPosition);		
	}

	void _CheckScrolling(float restoredPosition) {
		// With an empty adapter there is no scroller, so taps act at once and goBot does nothing.
		if (_adapter.Count <= 0) {
			_iScroll = null;
			return;
		}

		_itemRows = Mathf.CeilToInt(_adapter.Count / _itemsPerRow);
		if (_adapter.Count % _itemsPerRow != 0) {
			_itemRows += 1;
		}
		
		// The container goes to y 0 and positions are processed first, so the ring starts from the
		// top before the iScroll is built and the restored offset is applied.
		itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, 0, itemsContainer.transform.localPosition.z);
		_PositionChange(true, true);
		
		_iScroll = new iScroll(itemsContainer, (_itemHeight + _itemMargin) * _itemRows, _scrollAreaRect.height, () => {
			_PositionChange();
		});
		
		bool enableScroll = false;
		// Scrolling is kept only when the content is taller than the scroll area; e.g. 4 rows of
		// 140 = 560 > 550 enables it.
		if ((_itemHeight + _itemMargin) * _itemRows > _scrollAreaRect.height) enableScroll = true;

		itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, restoredPosition, itemsContainer.transform.localPosition.z);
		_PositionChange(true, true);
		_iScroll.OnUpdate(true);
		
		if (!enableScroll) {
			_iScroll = null;
		}
		else {
			ScrollBar.Setup(scrollArea, (_itemHeight + _itemMargin) * _itemRows);
		}
		
	}

	public List<GameObject> flushOut() {
		var g = new List<GameObject>();
		foreach (var item in _itemList) {
			g.Add(item);
			// Each item's GridViewDataCardIcon goes to the view controller's cache area, and the
			// same objects are returned for a later Setup's flushedTempletes.
			ViewController.MoveViewToCacheObjectsArea(item.GetComponent<GridViewDataCardIcon>());
		}
		return g;
	}
	
	public override void Refresh(ListViewAdapter adapter) {
		_adapter = adapter;
		// Rebinding starts at the data index of the top row, and the current y is passed back in,
		// so the scroll position is kept.
		_SetupAllData(_currentCursor * _itemsPerRow);
		_CheckScrolling(itemsContainer.transform.localPosition.y);
	}
	public override void Refresh() {
		_SetupAllData(_currentCursor * _itemsPerRow);
		_CheckScrolling(itemsContainer.transform.localPosition.y);
	}
	
	void _SetupAllData(int startIndex) {
		// Walks the pool in ring order from _firstRowIndex, giving consecutive data indices; a row
		// past the pool wraps, e.g. ring row 7 of 6 becomes 1, and slots past adapter.Count get -1
		// and are hidden.
		for (int i = 0; i < _rowsShowCount; i++) {
			int j = i + _firstRowIndex;
			if (j * _itemsPerRow >= _itemList.Count) {
				j = 0 + j % _rowsShowCount;
			}
			
			for (int z = 0; z < _itemsPerRow; z++) {
				if (startIndex < _adapter.Count) {
					_SetupItem(_itemList[j * _itemsPerRow + z], startIndex);
				}
				else {
					_SetupItem(_itemList[j * _itemsPerRow + z], -1);
				}
				startIndex += 1;
			}
		}
	}
	
	protected void _PositionChange(bool checkMoveDown = true, bool checkMoveUp = true) {
		_OnPositionChange(itemsContainer.transform.localPosition.y);

		_isIndexChanged = false;

		var cameraY = canvasArea.transform.position.y;
		// Moving down: when the top ring row's centre is a full item height above the canvas and
		// data rows remain below, that row moves under the last one and is rebound to data row
		// _currentCursor + _rowsShowCount.
		var firstItemY = _itemList[_firstRowIndex * _itemsPerRow].transform.position.y; // item's position is the CENTER of the item
		
		// MOVE DOWN (check if scroll to the bottom)
		if (firstItemY - cameraY >= _itemHeight && _currentCursor + _rowsShowCount < _itemRows && checkMoveDown) {
			_isIndexChanged = true;
			// The opposite check is off for this pass and for the recursion it starts, so a
			// recycled row is not moved straight back.
			checkMoveUp = false;
			
			for (int j = 0; j < _itemsPerRow; j++) {
				var pos = _itemList[_lastRowIndex * _itemsPerRow + j].transform.localPosition;
				pos.y -= _itemHeight + _itemMargin;
				_itemList[_firstRowIndex * _itemsPerRow + j].transform.localPosition = pos;
				
				int currentIndex = (_currentCursor + _rowsShowCount) * _itemsPerRow + j;
				GameObject go = _itemList[_firstRowIndex * _itemsPerRow + j];
				if (currentIndex < _adapter.Count) {					
					// currentIndex and go are fresh for each column, so each closure rebinds its
					// own item when SetupAction's action runs.
					go.GetComponent<GridOption>().SetupAction(() => {_SetupItem(go, currentIndex);});
				}
				else {
					go.GetComponent<GridOption>().SetupAction(() => {_SetupItem(go, -1);});
				}
			}
			
			_firstRowIndex += 1;
			_lastRowIndex += 1;
			_AdjustIndex();			
			_currentCursor += 1;
		}
		
		// MOVE UP (check if scroll to top)
		var firstItemPos = _itemList[_firstRowIndex * _itemsPerRow].transform.position;
		// Moving up: when the top row plus one margin drops below the canvas top and the cursor is
		// above 0, the bottom ring row moves above the top one and is rebound to the data row
		// before the cursor.
		if (firstItemPos.y + _itemMargin - cameraY < 0 && _currentCursor > 0 && checkMoveUp) {
			_isIndexChanged = true;
			checkMoveDown = false;
			_currentCursor -= 1;
			
			for (int j = 0; j < _itemsPerRow; j++) {
				var pos = _itemList[_firstRowIndex * _itemsPerRow + j].transform.localPosition;
				pos.y += _itemHeight + _itemMargin;
				
				_itemList[_lastRowIndex * _itemsPerRow + j].transform.localPosition = pos;
				
				int currentIndex = _currentCursor * _itemsPerRow + j;
				GameObject go = _itemList[_lastRowIndex * _itemsPerRow + j];
				if (currentIndex < _adapter.Count) {					
					go.GetComponent<GridOption>().SetupAction(() => {_SetupItem(go, currentIndex);});
				}
				else {
					go.GetComponent<GridOption>().SetupAction(() => {_SetupItem(go, -1);});
				}
			}
			
			_firstRowIndex -= 1;
			_lastRowIndex -= 1;
			
			_AdjustIndex();
		}

		
		// Items count as seen when they have data and their centre lies between one item height
		// above the canvas top and the canvas height below it.
		_seenItemList = new List<GameObject>();
		_seenItemDict = new Dictionary<object, GridOption>();
		for (int i = _firstRowIndex; i < _firstRowIndex + _rowsShowCount; i++) {
			int index = i;
			if (index * _itemsPerRow >= _itemList.Count) {
				index = 0 + index % _rowsShowCount;
			}
			for (int j = 0; j < _itemsPerRow; j++) {
				GameObject go = _itemList[index * _itemsPerRow + j];
				if (go.transform.position.y - cameraY < _itemHeight && go.transform.position.y - cameraY > -_canvasAreaHeight) {
					var script = go.GetComponent<GridOption>();
					if (script.data != null) {
						_seenItemList.Add(go);
					}
				}
			}
		}
		firstItem = _itemList[_firstRowIndex * _itemsPerRow].gameObject;
		
		// While rows keep being recycled, it recurses so a fast scroll can move several rows in
		// one call; only the final pass sends RunSetup and fills the dictionary.
		if (_isIndexChanged) {
			_PositionChange(checkMoveDown, checkMoveUp);
		}
		else {
			foreach (var go in _itemList) {
				go.SendMessage("RunSetup", SendMessageOptions.DontRequireReceiver);
				var script =go.GetComponent<GridOption>(); 
				if (script.data != null) {
					// Dictionary.Add throws if two pooled items hold the same data object.
					_seenItemDict.Add(script.data, script);
				}
			}
		}
	}
	
	public Dictionary<object, GridOption> GetAvailableItems() {

		if (_seenItemDict != null) {
			return _seenItemDict;
		}
		return new Dictionary<object, GridOption>();
	}
	
	protected void _AdjustIndex() {
		// Wraps ring indices: -1 becomes _rowsShowCount - 1 and _rowsShowCount becomes 0.
		if (_firstRowIndex < 0) {
			_firstRowIndex = _rowsShowCount - 1;
		}
		if (_firstRowIndex >= _rowsShowCount) {
			_firstRowIndex = 0;
		}
		
		if (_lastRowIndex < 0) {
			_lastRowIndex = _rowsShowCount - 1;
		}
		if (_lastRowIndex >= _rowsShowCount) {
			_lastRowIndex = 0;
		}
	}
	
	/// <summary>
	/// Index -1 clears and hides an item; otherwise the item is shown, set up once, given the
	/// adapter's data and a fresh tap handler.
	/// </summary>
	protected void _SetupItem(GameObject go, int index) {
		var gridOption = go.GetComponent<GridOption>();
		
		if (gridOption != null) {
			gridOption.StorePosition();
			
			if (index >= 0) {
				gridOption.Show();

				if (!gridOption.isSetup) {
					gridOption.Setup();
					gridOption.isSetup = true;
				}
				
				gridOption.data = _adapter.GetData(index);
				gridOption.Init(_adapter.GetData(index));
				
				gridOption.CleanTap();
				gridOption.onTap += () => {
					// Taps run the adapter action and onItemTapped only when there is no scroller
					// or it isn't moving.
					if ( _iScroll == null || !_iScroll.moving) {
						_adapter.GetAction(index)();
						if (onItemTapped != null) onItemTapped(_adapter.GetData(index), gridOption);
					}
				};

			}
			else {
				gridOption.data = null;
				gridOption.Hide();
			}
		}
	}

	public float OnEnter() {
		// Slides the container in from x -660 to 0 over 0.2 s and returns that duration; OnExit
		// does the reverse.
		itemsContainer.transform.localPosition = new Vector3(-660, itemsContainer.transform.localPosition.y, itemsContainer.transform.localPosition.z);
		iTween.MoveTo(itemsContainer, iTween.Hash("x", 0f, "time", 0.2f, "islocal", true));
		
		return 0.2f;
	}

	public float OnExit() {
		itemsContainer.transform.localPosition = new Vector3(0, itemsContainer.transform.localPosition.y, itemsContainer.transform.localPosition.z);
		iTween.MoveTo(itemsContainer, iTween.Hash("x", -660f, "time", 0.2f, "islocal", true));
		
		return 0.2f;
	}

	public override void goTop(System.Action onComplete = null) {
		// When already at the top, it returns without calling onComplete.
		if (itemsContainer.transform.localPosition.y == 0)return;
		if (_iScroll != null) _iScroll.Stop();
		iTween.Stop(itemsContainer);
		iTween.MoveTo(itemsContainer, iTween.Hash("y", 0f, "time", 0.4f, "islocal", true, 
		                              "onupdate", (System.Action<object>)((newVal) => {
				_PositionChange(true, true);
				ScrollBar.MoveY(itemsContainer.transform.localPosition.y);
		}), "oncomplete", (System.Action<object>)((newVal) => {
				if (onComplete != null) onComplete();
		})) );
	}

	public override void goBot(System.Action onComplete = null) {
		float contentHeight = (_itemHeight + _itemMargin) * _itemRows;

		// Runs only when scrolling is enabled and the list is at the top; the target y is content
		// height minus scroll area height, e.g. 10 rows of 140 minus 550 gives 850.
		if (_iScroll == null || itemsContainer.transform.localPosition.y != 0)return;
		_iScroll.Stop();
		iTween.Stop(itemsContainer);
		iTween.MoveTo(itemsContainer, iTween.Hash("y", contentHeight - _scrollAreaRect.height, "time", 0.4f, "islocal", true,
		                                          "onupdate", (System.Action<object>)((newVal) => {
				_PositionChange(true, true);
				ScrollBar.MoveY(itemsContainer.transform.localPosition.y);
		}), "oncomplete", (System.Action<object>)((newVal) => {
				if (onComplete != null) onComplete();
		})) );

	}

	public void ForceTop () {
		if (itemsContainer.transform.localPosition.y != 0) {
			itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, 0, itemsContainer.transform.localPosition.z);
			_PositionChange(true, true);
			ScrollBar.MoveY(itemsContainer.transform.localPosition.y);
		}
	}
}
