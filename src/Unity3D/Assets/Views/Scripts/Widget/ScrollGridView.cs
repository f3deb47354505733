/*
 * An abstract view that lays out the GameObjects a subclass puts in _items as a grid inside a
 * container. It scrolls the container only when the list is taller than the canvas. buildView
 * measures the first item, places every item, and may create an iScroll that Update ticks each
 * frame. A finger-down on the drag button subscribes a global finger-move handler while scrolling
 * exists; the global finger-up forwards the release and unsubscribes it. OnEnter slides the
 * container in from the left and sets up the scroll bar, and OnExit empties the list and destroys
 * the placed items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public abstract class ScrollGridView : View
{
    private iScroll _iScroll;

    public FingerDownButton draggableDetection_Btn;
    public GameObject scrollMenuContainer_GO;
    public GameObject scrollMenuCanvas_GO;

    private Transform _cachedScrollMenuContainer_T;

    public int itemsPerRow;
    protected List<GameObject> _items;
    protected int _itemsCount = 0;
    protected int _availableRows;

    protected float _itemHeight;
    protected float _itemWidth;
    protected float _itemMargin;
    protected float _listHeight;

    private Transform _scrollMenuContainer_T
    {
        get
        {
            if (_cachedScrollMenuContainer_T == null)
            {
                _cachedScrollMenuContainer_T = scrollMenuContainer_GO.GetComponent<Transform>();
            }
            return _cachedScrollMenuContainer_T;
        }
    }

    public override void Setup(ViewData data = null)
    {
        // Dropping any previous scroller means no scrolling until buildView decides again.
        _iScroll = null;

        draggableDetection_Btn.onFingerDown += _OnFingerDown;
        iTouch.onGlobalFingerUp += _OnFingerUp;

        base.Setup(data);
    }

    private void Update()
    {
        if (_iScroll != null)
        {
            _iScroll.OnUpdate();
        }
    }

    public virtual void buildView()
    {
        foreach (Transform t in _scrollMenuContainer_T)
        {
            // Removes the items of an earlier build before placing the current ones.
            Destroy(t.gameObject);
        }
        _scrollMenuContainer_T.localPosition = new Vector3(0, 0, 50);

        _itemsCount = _items.Count;

        if (_itemsCount > 0 && itemsPerRow > 0)
        {
            // Every item is sized from the first one's collider, so the grid assumes equal sizes.
            _itemHeight = _items[0].collider.bounds.size.y;
            _itemWidth = _items[0].collider.bounds.size.x;
            // The margin is half the slack in each column, scaled to 80%. For example, a 600-wide
            // canvas with 4 per row and 100-wide items gives (150 - 100) / 2 = 25, then 20.
            _itemMargin = ((scrollMenuCanvas_GO.collider.bounds.size.x / itemsPerRow) - _itemWidth) / 2;
            _itemMargin *= 0.8f;

            _availableRows = (int)Mathf.Ceil(_itemsCount / itemsPerRow);
            // Each row takes its height plus both margins, and one extra row is added to the
            // total.
            _listHeight = (_availableRows + 1) * (_itemHeight + _itemMargin * 2);

            _PositioningItems(_items);
        }

        // A scroller is only set up when the list is taller than the canvas; otherwise the grid
        // stays fixed.
        if (_listHeight > scrollMenuCanvas_GO.collider.bounds.size.y)
        {
            _iScroll = new iScroll(scrollMenuContainer_GO, _listHeight, scrollMenuCanvas_GO.collider.bounds.size.y, delegate ()
            {
            });
        }
        else
        {
            _iScroll = null;
        }
    }

    private void _PositioningItems(List<GameObject> items, bool isAnimation = false)
    {
        Vector3 currentPos = Vector3.zero;

        int count = 0;
        foreach (GameObject item in _items)
        {
            count++;
            item.transform.parent = _scrollMenuContainer_T;
            // Each item sits one margin after the cursor, then the cursor skips its width and a
            // trailing margin.
            currentPos.x += _itemMargin;
            item.transform.localPosition = currentPos;
            currentPos.x += _itemWidth + _itemMargin;

            // Wraps when another item would reach the canvas edge. With canvas 600, width 100 and
            // margin 20, items go at 20, 160, 300 and 440, leaving x at 580; since 580 + 100 >=
            // 600, a new row starts one row-height lower.
            if (currentPos.x + _itemWidth >= scrollMenuCanvas_GO.collider.bounds.size.x)
            {
                currentPos.x = 0;
                currentPos.y -= (_itemHeight + _itemMargin * 2);
            }
        }
    }

    public void ReverseList()
    {
        _items.Reverse();
        _PositioningItems(_items, true);
    }

    public override float OnEnter()
    {
        // Uses the height computed in buildView, so buildView must have run before entering.
        ScrollBar.Setup(scrollMenuCanvas_GO, _listHeight);
        ScrollBar.MoveY(_scrollMenuContainer_T.localPosition.y);

        // Stopping earlier tweens keeps them from fighting over the position. The container then
        // starts at x -640 and moves to x 0 over 0.2 seconds.
        iTween.Stop(scrollMenuContainer_GO);
        _scrollMenuContainer_T.localPosition = new Vector3(-640, _scrollMenuContainer_T.localPosition.y, _scrollMenuContainer_T.localPosition.z);

        iTween.MoveTo(scrollMenuContainer_GO, iTween.Hash(
           "x", 0f,
           "islocal", true,
           "time", 0.2f
        ));

        return base.OnEnter();
    }

    public override float OnExit()
    {
        _items.Clear();

        foreach (Transform t in _scrollMenuContainer_T)
        {
            Destroy(t.gameObject);
        }
        
        return base.OnExit();
    }

    private void _OnFingerDown(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            // Movement is followed only while a scroller exists and a finger went down on the drag
            // button.
            iTouch.onGlobalFingerMove += _OnFingerMove;
            _iScroll.OnFingerDown(SF.getRelativeVector(fingerPos));
        }
    }

    private void _OnFingerMove(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerMove(SF.getRelativeVector(fingerPos));
        }
    }

    private void _OnFingerUp()
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerUp();
        }
        // Unsubscribes even when no scroller exists; removing a handler that was never added does
        // nothing.
        iTouch.onGlobalFingerMove -= _OnFingerMove;
    }
}
