/*
 * Shows a long vertical list with a few reused item objects: Setup makes enough template copies to
 * fill the canvas plus one, and as itemsContainer scrolls, _PositionChange moves the object that
 * left one edge to the other edge and rebinds it to the next adapter index. _itemList works as a
 * ring, _firstItemIndex and _lastItemIndex point at the top and bottom objects, and _currentCursor
 * holds the adapter index of the top one. Finger events from the drag layer feed an iScroll whose
 * callback calls _PositionChange, and scrolling stays enabled only when the last visible item
 * reaches past the scroll area's bottom.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ListPrefab : iMonoBehaviour
{
	/// <summary>
	/// Raised after the item's own tap action, with its data and option component; taps are ignored
	/// while the scroll is moving.
	/// </summary>
	public Action< object, ScrollMenuOption > onItemTapped = null;
	/// <summary>
	/// Receives itemsContainer's local y on every _PositionChange call that has items; Create sets
	/// it and _PositionChange calls it without a null check.
	/// </summary>
	protected Action< float > _OnPositionChange = null;
	protected iScroll _iScroll = null;
	protected GameObject _itemTemplatePrefab = null;
	
	//Size define
	public Rect dragDetectionLayerRect { set{ _dragDetectionLayerRect = value; } }
	public Rect scrollAreaRect { set{ _scrollAreaRect = value; } }
	public Rect canvasAreaRect { set{ _canvasAreaRect = value; } }
	/// <summary>
	/// Rects are in local units with y measured downwards; the public setters must be used before
	/// Setup, which turns each rect into a position and collider.
	/// </summary>
	protected Rect _dragDetectionLayerRect = new Rect( 0, 0, 640, 960 );
	protected Rect _scrollAreaRect = new Rect( 0, 220, 640, 540 );
	protected Rect _canvasAreaRect = new Rect( 0, 100, 640, 780 );
	protected float _canvasAreaHeight = 0f;
	protected float _itemsContainerHeight = 0f;
	/// <summary>
	/// _itemHeight comes from the template's BoxCollider; _itemShowCount is how many item objects
	/// are in use, never more than the adapter count at Setup.
	/// </summary>
	protected float _itemHeight = 0f;
	protected int _itemShowCount = 0;
	/// <summary>
	/// These two are positions in _itemList, not adapter indices; _currentCursor is the adapter
	/// index bound to the object at _firstItemIndex.
	/// </summary>
	protected int _firstItemIndex = 0;
	protected int _lastItemIndex = 0;
	protected int _currentCursor = 0;
	/// <summary>
	/// Set when a pass of _PositionChange moved an object, which triggers another pass.
	/// </summary>
	protected bool _isIndexChanged = false;
	
	//Object
	protected ListViewAdapter _adapter = new ListViewAdapter();
	public GameObject dragDetectionLayer;
	public GameObject scrollArea;
	public GameObject canvasArea;
	public GameObject itemsContainer;
	protected List<GameObject> _itemList = new List<GameObject>();
	/// <summary>
	/// Objects overlapping the canvas area, rebuilt by each _PositionChange; used for enter and
	/// exit animations and for the scroll test.
	/// </summary>
	protected List<GameObject> _seenItemList = new List<GameObject>();

	/// <summary>
	/// Instantiates the global ListPrefab under t at its local origin.
	/// </summary>
	public static ListPrefab Create(Transform t, Action< float > OnPositionChange)
	{
		ListPrefab ret = (Instantiate(Core.globalPrefab.ListPrefab) as GameObject).GetComponent<ListPrefab>();
		ret.transform.parent = t;
		ret.transform.localPosition = new Vector3(0, 0, 0);
		ret._OnPositionChange = OnPositionChange;
		return ret;
	}

	public void Setup(ListViewAdapter adapter, GameObject itemTemplate, float restoredPosition, Action<List<GameObject>> onComplete = null)
	{
		_itemTemplatePrefab = itemTemplate;
		_adapter = adapter;
		_SetObjectColliderPosition(dragDetectionLayer, _dragDetectionLayerRect, -50);
		_SetObjectColliderPosition(scrollArea, _scrollAreaRect, 0);
		_SetObjectColliderPosition(canvasArea, _canvasAreaRect, -10);
		
		_itemHeight = itemTemplate.GetComponent<BoxCollider>().size.y;
		_canvasAreaHeight = canvasArea.collider.bounds.size.y;
		// For example a 780-high canvas with 100-high items gives ceil(7.8) + 1 = 9 objects, the
		// extra one covering a partly shown row while scrolling; with only 5 adapter entries the
		// count drops to 5.
		_itemShowCount = (int)Mathf.Ceil(_canvasAreaHeight / _itemHeight) + 1;
		
		if (_itemShowCount > _adapter.Count)
		{
			_itemShowCount = _adapter.Count;
		}
		
		//instantiate items at different position
		_itemList = new List<GameObject>();
		for (int i = 0; i < _itemShowCount; i++)
		{
			GameObject newItem = (Instantiate(itemTemplate) as GameObject);
			newItem.transform.parent = itemsContainer.transform;
			// Objects are stacked downward from y 0, one item height apart.
			newItem.transform.localPosition = new Vector3(0, i*-_itemHeight, 0);
			_itemList.Add(newItem);
		}
		// onComplete receives the fresh objects before any data is bound to them.
		if (onComplete != null)
		{
			onComplete(_itemList);
		}
		
		// Binds adapter entries from 0 upward to the objects in ring order, hiding objects past
		// the end of the data.
		_SetupAllData(0);//send data to first line object
		_firstItemIndex = 0;
		_lastItemIndex = _itemShowCount - 1;
		_currentCursor = 0;
		
		// restoredPosition is a local y for itemsContainer, such as a value earlier passed to the
		// position callback, so the list reopens where it was.
		_CheckScrolling(restoredPosition);
	}
	
	/// <summary>
	/// Rebuilds the iScroll for a content height of item height times adapter count, then keeps it
	/// only if the last visible item extends below the scroll area, so short lists do not scroll.
	/// The restored position is applied only when some item is visible, and the scroll bar is set
	/// up only when scrolling stays enabled.
	/// </summary>
	private void _CheckScrolling(float restoredPosition)
	{
		// Runs first so _seenItemList reflects the current layout before the scroll test.
		_PositionChange();
		
		_iScroll = new iScroll(
			itemsContainer,
			_itemHeight*_adapter.Count,
			_scrollAreaRect.height,
			delegate(){
				_PositionChange();
			}
		);
		
		bool isScroll = false;
		if (_seenItemList.Count > 0)
		{
			// World-space test: the bottom edge of the last visible item lies below the bottom
			// edge of the scroll area.
			if ((_seenItemList[_seenItemList.Count-1].transform.position.y-_itemHeight) < scrollArea.transform.position.y-_scrollAreaRect.height)
			{
				isScroll = true;
			}
			itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, restoredPosition, itemsContainer.transform.localPosition.z);
			_PositionChange();
			_iScroll.OnUpdate(true);
			if (isScroll)
			{
				ScrollBar.Setup( scrollArea, _itemHeight*_adapter.Count);
			}
			else
			{
				_iScroll = null;
			}
		}
		else
		{
			_iScroll = null;
		}
	}

	/// <summary>
	/// Swaps in a new adapter and, when it has more entries than objects, adds objects up to the
	/// same canvas-based limit as Setup; objects are never removed when the data shrinks, and
	/// surplus ones are hidden by _SetupAllData. Data is then rebound from the current cursor and
	/// scrolling is rebuilt at the current position.
	/// </summary>
	public virtual void Refresh(ListViewAdapter adapter)
	{
		_adapter = adapter;
		// _itemTemplatePrefab stays null until Setup, so before Setup no objects are added.
		if (_itemShowCount < _adapter.Count && _itemTemplatePrefab != null)
		{
			int showCount = Mathf.Min((int)Mathf.Ceil(_canvasAreaHeight / _itemHeight) + 1, _adapter.Count);
			for (int i = _itemList.Count; i < showCount; i++)
			{
				GameObject newItem = (Instantiate(_itemTemplatePrefab) as GameObject);
				newItem.transform.parent = itemsContainer.transform;
				newItem.transform.localPosition = new Vector3(0, i*-_itemHeight, 0);
				_itemList.Add(newItem);
			}
			if (showCount > _itemShowCount)
			{
				_itemShowCount = showCount;
				_lastItemIndex = _itemShowCount - 1;
			}
		}
		_SetupAllData(_currentCursor);
		_CheckScrolling(itemsContainer.transform.localPosition.y);
	}

	public virtual void Refresh()
	{
		Refresh(_adapter);
	}

	public virtual void RefreshDisplay()
	{
		_SetupAllData(_currentCursor);
	}

	/// <summary>
	/// Walks the ring from _firstItemIndex, giving consecutive adapter indices from startIndex and
	/// -1 past the data end. Example: 9 objects, _firstItemIndex 7 and startIndex 20 bind slots 7,
	/// 8, 0, 1 to 6 to indices 20 through 28.
	/// </summary>
	private void _SetupAllData(int startIndex)
	{
		for (int i = 0; i < _itemShowCount; i++)
		{
			int index = i + _firstItemIndex;
			if (index >= _itemList.Count)
			{
				index = 0 + (index%_itemShowCount);
			}
			if (startIndex < _adapter.Count)
			{
				_SetupItem(_itemList[index], startIndex);
			}
			else
			{
				_SetupItem(_itemList[index], -1);
			}
			startIndex++;
		}
	}
	
	//ScrollAreaLayout
	protected void _SetObjectColliderPosition(GameObject go, Rect rect, float z)
	{
		// Rect y grows downward while Unity's y grows upward, hence -rect.y and the negative
		// collider centre; rect (0,220,640,540) puts the object at (0,-220) with a 640x540
		// collider centred at (320,-270), hanging from the top-left corner.
		go.transform.localPosition = new Vector3(rect.x, -rect.y, z);
		BoxCollider collider = go.GetComponent<BoxCollider>();
		collider.size = new Vector3(rect.width, rect.height, 0);
		collider.center = new Vector3(rect.width/2, rect.height/-2, 0);
	}

	//ScrollEvents
	protected void _PositionChange(bool checkMoveDown = true, bool checkMoveUp = true)
	{
		if (_itemList.Count <= 0)
		{
			return;
		}
		_OnPositionChange(itemsContainer.transform.localPosition.y);
		
		//multi-instance
		_isIndexChanged = false;
		float posY = canvasArea.transform.position.y;
		if ((_itemList[_firstItemIndex].transform.position.y - posY) > _itemHeight)
		{
			// The bottom object already shows index _currentCursor + _itemShowCount - 1, so with
			// no further data nothing moves.
			if (_currentCursor + _itemShowCount < _adapter.Count && checkMoveDown)
			{
				_isIndexChanged = true;
				checkMoveUp = false;
				Vector3 newPos = _itemList[_lastItemIndex].transform.localPosition;
				newPos.y = newPos.y - _itemHeight;
				_itemList[_firstItemIndex].transform.localPosition = newPos;
				_firstItemIndex += 1;
				_lastItemIndex += 1;
				_AdjustIndex();
				GameObject tgo = _itemList[_lastItemIndex];
				// The delegate captures this local copy, so it keeps this row's index even after
				// _currentCursor changes.
				int _index = _currentCursor+_itemShowCount;
				tgo.GetComponent<ScrollMenuOption>().SetupAction(delegate(){
					_SetupItem(tgo, _index);
				});
				_currentCursor += 1;
			}
		}
		
		if (_itemList[_firstItemIndex].transform.position.y - posY < 0)
		{
			if (_currentCursor > 0 && checkMoveUp)
			{
				_isIndexChanged = true;
				checkMoveDown = false;
				Vector3 newPos = _itemList[_firstItemIndex].transform.localPosition;
				newPos.y = newPos.y + _itemHeight;
				_itemList[_lastItemIndex].transform.localPosition = newPos;
				_firstItemIndex -= 1;
				_lastItemIndex -= 1;
				_AdjustIndex();
				// The cursor is lowered before capturing, because the moved object now sits on top
				// and must show the new cursor index.
				_currentCursor -= 1;
				GameObject tgo = _itemList[_firstItemIndex];
				int _index = _currentCursor;
				tgo.GetComponent<ScrollMenuOption>().SetupAction(delegate(){
					_SetupItem(tgo, _index);
				});
			}
		}
		
		_seenItemList = new List<GameObject>();//refresh seenItemList
		for (int i=_firstItemIndex; i<_firstItemIndex+_itemShowCount; i++)
		{
			int index = i;
			if (index >= _itemList.Count)
			{
				index = 0 + (index%_itemShowCount);
			}
			if (_itemList[index].transform.position.y - posY < _itemHeight)
			{
				if (_itemList[index].transform.position.y - posY > -_canvasAreaHeight)
				{
					_seenItemList.Add(_itemList[index]);
				}
			}
		}
		if (_isIndexChanged)
		{
			_PositionChange(checkMoveDown, checkMoveUp);
		}
		else
		{
			foreach(GameObject go in _itemList)
			{
				go.SendMessage("RunSetup", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	//Item Setup
	protected void _SetupItem(GameObject go, int index)
	{
		ScrollMenuOption smo = go.GetComponent<ScrollMenuOption>();
		if (index < 0)
		{
			smo.CleanTap();
			smo.data = null;
			go.SetActive(false);
		}
		else if (smo != null)
		{
			go.SetActive(true);
			object data = _adapter.GetData(index);
			if (data == null) {return;}
			smo.data = data;
			smo.Init(data);
			smo.CleanTap();
		
			//bind event
			smo.onTap += delegate {
				if (_iScroll == null || _iScroll.moving == false)
				{
					Action tapAction = _adapter.GetAction(index);
					if (tapAction != null)
					{
						tapAction();
					}
					smo.Clicked();
					if(onItemTapped != null)
					{
						onItemTapped(_adapter.GetData(index), smo);
					}
				}
			};
		}
		else
		{
			smo.data = null;
		}
	}
	
	/// <summary>
	/// Wraps both ring positions into 0 to _itemList.Count - 1; moves change them by one step, so a
	/// single wrap in each direction is enough.
	/// </summary>
	protected void _AdjustIndex()
	{
		if (_firstItemIndex < 0)
		{
			_firstItemIndex = _itemList.Count - 1;
		}
		if (_firstItemIndex >= _itemList.Count)
		{
			_firstItemIndex = 0;
		}
		if (_lastItemIndex < 0)
		{
			_lastItemIndex = _itemList.Count - 1;
		}
		if (_lastItemIndex >= _itemList.Count)
		{
			_lastItemIndex = 0;
		}
	}
	
	/// <summary>
	/// Starts staggered enter animations on the visible items and returns how long to wait. Item k
	/// gets 0.2 + 0.04k as its second argument, and the wait is 0.2 plus 0.025 per item, so 8
	/// visible items give 0.4 seconds; with none visible it returns 0.
	/// </summary>
	public float OnEnter()
	{
		float MAGIC_NUM = 0.025f;
		float waitTime = 0f;
		if (_seenItemList.Count > 0)
		{
			int index = 0;
			foreach(GameObject go in _seenItemList)
			{
				ScrollMenuOption smo = go.GetComponent<ScrollMenuOption>();
				if (smo != null)
				{
					waitTime += MAGIC_NUM;
					smo.OnEnter(0, .2f+MAGIC_NUM*1.6f*index);
					index++;
				}
			}
			waitTime += .2f;
		}
		return waitTime;
	}
	
	/// <summary>
	/// Same staggering and wait time as OnEnter, after halting any scroll in progress.
	/// </summary>
	public float OnExit()
	{
		if (_iScroll != null)
		{
			_iScroll.Stop();
		}
		float MAGIC_NUM = 0.025f;
		float waitTime = 0f;
		if (_seenItemList.Count > 0)
		{
			int index = 0;
			foreach(GameObject go in _seenItemList)
			{
				ScrollMenuOption smo = go.GetComponent<ScrollMenuOption>();
				if (smo != null)
				{
					waitTime += MAGIC_NUM;
					smo.OnExit(0, .2f+MAGIC_NUM*1.6f*index);
					index++;
				}
			}
			waitTime += .2f;
		}
		return waitTime;
	}
	
	/* Event */
	
	protected void OnEnable()
	{
		// Presses are caught only on the drag layer, but release is global, so a finger lifted
		// outside the list still ends the drag.
		dragDetectionLayer.GetComponent<Button>().onFingerDown += _OnFingerDown;
		iTouch.onGlobalFingerUp += _OnFingerUp;
	}
	
	protected void OnDisable()
	{
		// The drag layer may already be destroyed when the object is torn down.
		if (dragDetectionLayer != null)
		{
			dragDetectionLayer.GetComponent<Button>().onFingerDown -= _OnFingerDown;
		}
		iTouch.onGlobalFingerUp -= _OnFingerUp;
	}
	
	private void Update()
	{
		if (_iScroll != null)
		{
			_iScroll.OnUpdate();
		}
	}
	
	protected void _OnFingerDown(Vector2 fingerPos)
	{
		if (_iScroll != null)
		{
			// Move events are subscribed only from a press until the next global release, and only
			// while scrolling is enabled.
			iTouch.onGlobalFingerMove += _OnFingerMove;
			_iScroll.OnFingerDown(SF.getRelativeVector(fingerPos));
		}
	}
	
	protected void _OnFingerMove(Vector2 fingerPos)
	{
		if (_iScroll != null)
		{
			_iScroll.OnFingerMove(SF.getRelativeVector(fingerPos));
		}
	}
	
	protected void _OnFingerUp()
	{
		if (_iScroll != null)
		{
			_iScroll.OnFingerUp();
		}
		iTouch.onGlobalFingerMove -= _OnFingerMove;
	}
	
	/// <summary>
	/// Tweens the container to y 0 over 0.4 seconds after halting any fling, recycling rows and
	/// moving the scroll bar each frame; when already at the top it returns without calling
	/// onComplete.
	/// </summary>
	public virtual void goTop(System.Action onComplete = null)
	{
		if (itemsContainer.transform.localPosition.y == 0)
		{
			return ;
		}
		if (_iScroll != null)
		{
			_iScroll.Stop();
		}
		iTween.Stop(itemsContainer);
		iTween.MoveTo(
			itemsContainer,
			iTween.Hash(
				"y", 0f,
				"time", 0.4f,
				"islocal", true,
				"onupdate", (Action<object>)delegate(object newVal) {
					_PositionChange();
					ScrollBar.MoveY(itemsContainer.transform.localPosition.y);
				},
				"oncomplete", (Action<object>)delegate(object newVal) {
					if (onComplete != null) {
						onComplete();
					}
				}
			)
		);
	}
	
	/// <summary>
	/// Runs only from the very top and only while scrolling is enabled, tweening to content height
	/// minus scroll area height; for example 30 items of 100 in a 540-high area end at y 2460.
	/// Otherwise nothing happens and onComplete is not called.
	/// </summary>
	public virtual void goBot(System.Action onComplete = null)
	{
		float y = _itemHeight*_adapter.Count;
		if (itemsContainer.transform.localPosition.y == 0 && _iScroll != null)
		{
			_iScroll.Stop();
			iTween.Stop(itemsContainer);
			iTween.MoveTo(
				itemsContainer,
				iTween.Hash(
					"y", y-_scrollAreaRect.height,
					"time", 0.4f,
					"islocal", true,
					"onupdate", (Action<object>)delegate(object newVal) {
						_PositionChange();
						ScrollBar.MoveY(itemsContainer.transform.localPosition.y);
					},
					"oncomplete", (Action<object>)delegate(object newVal) {
						if (onComplete != null) {
							onComplete();
						}
					}
				)
			);
		}
	}
	
	/// <summary>
	/// Jumps to the top without animation and does not stop a running tween or scroll.
	/// </summary>
	public void ForceTop()
	{
		if (itemsContainer.transform.localPosition.y != 0)
		{
			itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, 0, itemsContainer.transform.localPosition.z);
			_PositionChange();
			ScrollBar.MoveY(itemsContainer.transform.localPosition.y);
		}
	}
}
