/*
 * Base for screens built on a ListPrefab: WillEnter hooks the title bar's go-top button and
 * forwards item taps to the subclass, and enter and exit timing come from the list's animations.
 * Subclasses must assign listPrefab before WillEnter.
 */
using UnityEngine;

public abstract class ListView : View {
	protected ListPrefab listPrefab = null;
  protected int _lastTopTime = 0;//record the time for last click

	public override void WillEnter()
	{
		if (listPrefab != null)
    {
			if (titleBar != null)
      {
				titleBar.SetGoTopAction(() => {
          // A second tap less than one getTimeStamp unit after the previous one counts as a double
          // tap and scrolls to the bottom instead.
          if (_lastTopTime + 1 > Common.getTimeStamp()) {
            //double click
            _lastTopTime = 0;
            listPrefab.goBot();
          } else {
            listPrefab.goTop();
          }
          _lastTopTime = Common.getTimeStamp();
				});
			}
			listPrefab.onItemTapped += OnItemTapped;
		}
		base.WillEnter();
	}

	public abstract void OnItemTapped(object data, ScrollMenuOption listOption);

	public override float OnEnter()
	{
		Watchdog.Log("OnEnter");
		if (listPrefab == null) { return base.OnEnter(); }
		base.OnEnter();
		return listPrefab.OnEnter();
	}
	
	public override float OnExit()
	{
		if (listPrefab == null) { return base.OnExit(); }
		base.OnExit();
		return listPrefab.OnExit();
	}
}
