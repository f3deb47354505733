using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Opens the views one at a time under its view container. A switch leaves the current view (its onSwitchingView,
// then ShouldExitScene, WillExit, OnExit, OnExitDidFinish), runs the caller's action until `waiting` is false,
// then enters the new one (Setup, ShouldEnterScene, WillEnter, OnEnter, OnEnterDidFinish). Left views wait
// in a pool (at most Core.viewPoolSize) to be entered again.
public class ViewController : MonoBehaviour
{
	public enum SwitchFlowStep
	{
		STAND_BY,
		SWITCHING,	// the current view's onSwitchingView runs until waiting is false
		EXITING,
		WAITING,	// the caller's action runs until waiting is false
		ENTERING
	}

	#region Static
	/// <summary>
	/// Set true before the current view's onSwitchingView and before the caller's action. Those
	/// clear it to let the switch go on.
	/// </summary>
	public static bool waiting = false;
	public static bool block = false;		// a switch is running
	public static bool isSwitchTab = false;	// the switch comes from a footer tab
	public static ViewIndex currentViewIndex = ViewIndex.None;
	public static SwitchFlowStep switchFlowStep = SwitchFlowStep.STAND_BY;

	public static MenuTitleBar titleBar;
	public static MenuTitleBarBackButton backBtn;
	public static MenuButton_Prefab menuBtn_Left;
	public static MenuButton_Prefab menuBtn_Right;

	static ViewController _instance;

	// The view class of each index; its prefab is Resources "Views/<class>" (else "Views/<index>"), or a bare object with the class
	static readonly Dictionary<ViewIndex, string> _viewClasses = new Dictionary<ViewIndex, string> {
		{ ViewIndex.LANDING_START, "Landing_TouchScreenToStartView" },
		{ ViewIndex.WORLDMAP_WORLD_MAP, "WorldMap_WorldMap_View" },
		{ ViewIndex.WORLDMAP_STAGE, "WorldMap_Stage_View" },
		{ ViewIndex.WORLDMAP_FLOOR, "WorldMap_Floor_View" },
		{ ViewIndex.WORLDMAP_HELPER_SELECTION, "WorldMap_HelperSelection_View" },
		{ ViewIndex.WORLDMAP_PLAY_CONFIRM, "WorldMap_PlayConfirm_View" },
		{ ViewIndex.WORLDMAP_GAME_PLAY_RESULT, "WorldMap_GamePlayResult_View" },
		{ ViewIndex.WORLDMAP_STORYLIST, "WorldMap_StoryList_View" },
		{ ViewIndex.PREFERENCES_MAINMENU, "Preferences_MainMenu_View" },
		{ ViewIndex.PREFERENCES_SETTING, "Preferences_Setting_View" },
		{ ViewIndex.PREFERENCES_GALLERY, "Preferences_Gallery_View" },
		{ ViewIndex.PREFERENCES_CHANGE_NAME, "Preferences_ChangeName_View" },
		{ ViewIndex.PREFERENCES_GAME_MANUAL, "Preferences_GameManual_View" },
		{ ViewIndex.PREFERENCES_CREDITS, "Preferences_Credits_View" },
		{ ViewIndex.PREFERENCES_PRIVACY_POLICY, "Preferences_PrivacyPolicy_View" },
		{ ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT, "Preferences_GameManualContent_View" },
		{ ViewIndex.PREFERENCES_GAME_MANUAL_SUB, "Preferences_GameManual_Sub_View" },
		{ ViewIndex.PREFERENCES_GAMECENTER, "Preferences_GameCenter_View" },
		{ ViewIndex.PREFERENCES_SOCIAL_BINDING, "Preferences_SocialBinding_View" },
		{ ViewIndex.PREFERENCES_CONTACT, "Preferences_Contact_View" },
		{ ViewIndex.PREFERENCES_CONTACT_CONTENT, "Preferences_ContactContent_View" },
		{ ViewIndex.PREFERENCES_EMAIL_BINDING, "Preferences_EMailBinding_View" },
		{ ViewIndex.SHOP_MENU, "Shop_Menu_View" },
		{ ViewIndex.SHOP_GACHA_MENU, "Shop_Gacha_Menu_View" },
		{ ViewIndex.SHOP_DIAMOND_MENU, "Shop_Diamond_Menu_View" },
		{ ViewIndex.SHOP_DRAWCARDS_RESULT, "Shop_DrawCardsResult_View" },
		{ ViewIndex.DRAWCARD_FRIEND_DRAW, "DrawCard_FriendDraw_View" },
		{ ViewIndex.INVENTORY_TAB_LIST, "Inventory_Inventory_View" },
		{ ViewIndex.INVENTORY_EVOLVE, "Inventory_Evolve_View" },
		{ ViewIndex.INVENTORY_HELPERSELECTION, "Inventory_HelperSelection_View" },
		{ ViewIndex.INVENTORY_UPGRADE_ANIM, "UpgradeAnimation_View" },
		{ ViewIndex.INVENTORY_UPGRADE, "Inventory_Upgrade_View" },
		{ ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW, "Inventory_UpgradeSelectionSingle_View" },
		{ ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW, "Inventory_UpgradeSelectionMulti_View" },
		{ ViewIndex.INVENTORY_UPGRADE_RESULT, "Inventory_UpgradeResult_View" },
		{ ViewIndex.INVENTORY_SELL, "Inventory_Sell_View" },
		{ ViewIndex.INVENTORY_EVOLVE_ANIM, "Inventory_EvolveAnimation_View" },
		{ ViewIndex.REGISTER_TYPESELECTION, "Register_Selection_View" },
		{ ViewIndex.REGISTER_PARTNERSELECTION, "Register_PartnerSelection_View" },
		{ ViewIndex.REGISTER_NAMEINPUT, "Register_NameInput_View" },
		{ ViewIndex.REGISTER_PARTNERCONFIRM, "Register_PartnerConfirm_View" },
		{ ViewIndex.REGISTER_EMAIL, "Register_EMailLogin_View" },
		{ ViewIndex.TEAM_TAB_TEAM, "Team_Team_View" },
		{ ViewIndex.TEAM_SELECTION_SINGLE, "Team_SetSingleTeammate_View" },
		{ ViewIndex.TEAM_SELECTION_MULTI, "Team_SetMultiTeammate_View" },
		{ ViewIndex.SOCIAL_REWARD, "Social_Reward_View" },
		{ ViewIndex.SOCIAL_MENU, "Social_Menu_View" },
		{ ViewIndex.SOCIAL_ID, "Social_ID_View" },
		{ ViewIndex.SOCIAL_FRIENDCONFIRM, "Social_FriendConfirm_View" },
		{ ViewIndex.SOCIAL_FRIENDLIST, "LeaderBoard" },	// the friend part of the leaderboard's view
		{ ViewIndex.EMPTY_VIEW, "Empty_View" },
		{ ViewIndex.ANNOUNCEMENT_VIEW, "Announcement_View" },
		{ ViewIndex.MESSAGE_VIEW, "Message_View" },
		{ ViewIndex.OVERLAY_GAMEPLAY_MAINMENU, "Overlay_GamePlay_MainMenu_View" },
		{ ViewIndex.OVERLAY_GAMEPLAY_REWARDS, "Overlay_GamePlay_Reward_View" },
		{ ViewIndex.OVERLAY_GAMEPLAY_SETTING, "Overlay_GamePlay_Setting_View" },
		{ ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU, "Overlay_GamePlay_DiamondMenu_View" },
		{ ViewIndex.OVERLAY_GAMEPLAY_TEAM_INFO, "Overlay_GamePlay_TeamInfo_View" },
		{ ViewIndex.GENERAL_BOXFULL, "General_BoxFull" },
		{ ViewIndex.GENERAL_DOWNLOADCONTENT, "General_DownloadContent_View" },
		{ ViewIndex.LEADER_BOARD, "LeaderBoard" },
		{ ViewIndex.LEADER_BOARD_INBOX, "LeaderBoardInBox" },
		{ ViewIndex.QUEST_MENU, "Quest_Menu_View" }
	};

	public static bool dialogBlock
	{
		get { return PopUpDialog.instance != null; }
	}

	public static Transform currentViewContainer
	{
		get { return _instance == null ? null : _instance._views_T; }
	}
	#endregion

	#region Members
	Transform _views_T;
	Transform _cacheObjectsArea_T;
	View _current;
	ViewIndex _target = ViewIndex.None;
	ViewIndex _lastEntered = ViewIndex.None;
	Action _onSwitching;
	Action _overlayCardOptionBackPress;
	bool _requested, _running, _backing;
	readonly Stack<ViewIndex> _history = new Stack<ViewIndex>();
	readonly Dictionary<ViewIndex, View> _pool = new Dictionary<ViewIndex, View>();
	readonly List<ViewIndex> _poolOrder = new List<ViewIndex>();
	#endregion

	#region Setup
	public void Setup()
	{
		_instance = this;
		// The statics outlive any instance, so a second Setup starts from a clean state.
		waiting = block = isSwitchTab = false;
		currentViewIndex = ViewIndex.None;
		switchFlowStep = SwitchFlowStep.STAND_BY;

		_views_T = new GameObject("Views").transform;
		_views_T.parent = transform;
		_views_T.localPosition = Vector3.zero;
		_cacheObjectsArea_T = new GameObject("CacheObjectsArea").transform;
		_cacheObjectsArea_T.parent = transform;
		// The cache area is inactive, so everything parked there is hidden.
		_cacheObjectsArea_T.gameObject.SetActive(false);

		titleBar = _CreateShared<MenuTitleBar>(Core.globalPrefab.MenuTitleBar);
		backBtn = _CreateShared<MenuTitleBarBackButton>(Core.globalPrefab.MenuBackButton);
		menuBtn_Left = _CreateShared<MenuButton_Prefab>(Core.globalPrefab.menuBtn_Left);
		menuBtn_Right = _CreateShared<MenuButton_Prefab>(Core.globalPrefab.menuBtn_Right);
		backBtn.Setup();

		// Removing before adding keeps Back registered once even if Setup runs again.
		Native.Input.onBackPressed -= Back;
		Native.Input.onBackPressed += Back;
	}

	// The title bar and menu buttons are shared: each view takes them in while it is on the screen, they wait in the cache area
	T _CreateShared<T>(GameObject prefab) where T : Component
	{
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = _cacheObjectsArea_T;
		return go.GetComponent<T>();
	}

	void _ReclaimShared()
	{
		titleBar.transform.parent = _cacheObjectsArea_T;
		backBtn.transform.parent = _cacheObjectsArea_T;
		menuBtn_Left.transform.parent = _cacheObjectsArea_T;
		menuBtn_Right.transform.parent = _cacheObjectsArea_T;
	}

	public static void ResetLeftButton()
	{
		// The tap looks up _current when it happens, so the button follows whichever view is
		// current.
		menuBtn_Left.onTap = () => { if (_instance._current != null) _instance._current.LeftPressed(); };
	}

	public static void ResetRightButton()
	{
		menuBtn_Right.onTap = () => { if (_instance._current != null) _instance._current.RightPressed(); };
	}
	#endregion

	#region Switching
	public static void SwitchView(ViewIndex viewIndex, Action onSwitching = null)
	{
		_instance._target = viewIndex;
		_instance._onSwitching = onSwitching;
		_instance._requested = true;
		// Only one flow coroutine runs. A later call only overwrites the target and action, and
		// the running loop picks up _requested.
		if (!_instance._running)
		{
			_instance._running = true;
			_instance.StartCoroutine(_instance._SwitchFlow());
		}
	}

	// Leaves the current view and runs onSwitching with no view to enter, unless a switch made meanwhile names one
	public static void SwitchView(Action onSwitching)
	{
		SwitchView(ViewIndex.None, onSwitching);
	}

	// The switch under way enters no view
	public static void DestoryNextView()
	{
		_instance._target = ViewIndex.None;
	}

	// A switch asked while one runs replaces where it goes and what it runs next
	IEnumerator _SwitchFlow()
	{
		block = true;
		try
		{
			while (_requested)
			{
				_requested = false;
				if (_current != null)
				{
					switchFlowStep = SwitchFlowStep.SWITCHING;
					waiting = true;
					_current.SwitchingView();
					while (waiting)
						yield return null;
					// A switch asked during onSwitchingView only replaces the target and action of
					// this round.
					_requested = false;
					if (!_current.ShouldExitScene())
						break;
					switchFlowStep = SwitchFlowStep.EXITING;
					_current.WillExit();
					// OnExit returns the seconds to wait before OnExitDidFinish.
					yield return new WaitForSeconds(_current.OnExit());
					_current.OnExitDidFinish();
					_Park(_current);
					_current = null;
					currentViewIndex = ViewIndex.None;
				}

				switchFlowStep = SwitchFlowStep.WAITING;
				do
				{
					_requested = false;
					Action onSwitching = _onSwitching;
					_onSwitching = null;
					waiting = true;
					if (onSwitching != null)
						onSwitching();
					else
						waiting = false;
					// A new request stops the wait, and its action runs at once instead of the one
					// still waiting.
					while (waiting && !_requested)
						yield return null;
				} while (_requested);

				if (_target == ViewIndex.None)
					continue;
				switchFlowStep = SwitchFlowStep.ENTERING;
				ViewIndex index = _target;
				View view = _Take(index);
				_current = view;
				currentViewIndex = index;
				view.Setup(null);
				// A view that refuses to enter is parked unseen, and the flow ends with no view
				// current.
				if (!view.ShouldEnterScene())
				{
					_Park(view);
					_current = null;
					currentViewIndex = ViewIndex.None;
					continue;
				}
				// Only views that really entered go into the history.
				_Remember(index);
				view.WillEnter();
				yield return new WaitForSeconds(view.OnEnter());
				view.OnEnterDidFinish();
			}
		}
		finally
		{
			// isSwitchTab and _backing are cleared here, so each applies to one switch only.
			switchFlowStep = SwitchFlowStep.STAND_BY;
			block = isSwitchTab = _backing = _running = false;
		}
	}

	// Back(): a dialog or the card options overlay takes it first; then the view's own BackPressed, else the view before
	public static void Back()
	{
		if (PopUpDialog.instance != null)
		{
			PopUpDialog.instance.BackPressed();
			return;
		}
		if (_instance._overlayCardOptionBackPress != null)
		{
			_instance._overlayCardOptionBackPress();
			return;
		}
		View view = _instance._current;
		// Back is ignored while a switch runs or when no view is current.
		if (block || view == null)
			return;
		// A view that overrides BackPressed handles Back itself. GetMethod with only a name finds
		// public methods only, so the override must be public.
		if (view.GetType().GetMethod("BackPressed").DeclaringType != typeof(View))
		{
			view.BackPressed();
		}
		else if (_instance._history.Count > 0)
		{
			// _backing stops _Remember from pushing the view being left, so going back does not
			// make the history grow.
			_instance._backing = true;
			SwitchView(_instance._history.Pop());
		}
	}

	public static void SetOverlayCardOptionBackPress(Action onBackPress)
	{
		_instance._overlayCardOptionBackPress = onBackPress;
	}

	// The history of views entered; a footer tab starts it again
	void _Remember(ViewIndex index)
	{
		if (isSwitchTab)
			_history.Clear();
		else if (!_backing && _lastEntered != ViewIndex.None && _lastEntered != index)
			_history.Push(_lastEntered);
		_backing = false;
		_lastEntered = index;
	}
	#endregion

	#region View pool
	View _Take(ViewIndex index)
	{
		View view;
		if (_pool.TryGetValue(index, out view))
		{
			// The views build their contents in Setup: a view left before is entered as a new one (the old one goes
			// at once: its OnDestroy must not take back later the shared card icons that the new one holds)
			_pool.Remove(index);
			_poolOrder.Remove(index);
			DestroyImmediate(view.gameObject);
		}
		string className;
		_viewClasses.TryGetValue(index, out className);
		UnityEngine.Object prefab = Resources.Load("Views/" + (className ?? index.ToString()));
		GameObject go = prefab == null ? new GameObject() : Instantiate(prefab) as GameObject;
		go.name = index.ToString();
		go.transform.parent = _views_T;
		go.transform.localPosition = Vector3.zero;
		view = go.GetComponent<View>();
		if (view == null)
			view = (View)go.AddComponent((className == null ? null : Type.GetType(className)) ?? typeof(Empty_View));
		view.viewIndex = view.viewIdentifier = index;
		return view;
	}

	void _Park(View view)
	{
		_ReclaimShared();
		// The card icons the views share (Game.runtimeData.teamCardsPool: multiTeamView_Prefab, PowerUpMenu_Prefab) wait in the cache area too
		foreach (GridViewDataCardIcon icon in view.GetComponentsInChildren<GridViewDataCardIcon>(true))
			if (Game.runtimeData.teamCardsPool.Contains(icon.gameObject))
				MoveViewToCacheObjectsArea(icon);
		view.gameObject.SetActive(false);
		// _poolOrder runs from the oldest parked view to the newest; parking a view again moves it
		// to the newest end.
		_pool[view.viewIndex] = view;
		_poolOrder.Remove(view.viewIndex);
		_poolOrder.Add(view.viewIndex);
		// Every park trims the pool back to its size.
		UnloadResources();
	}

	// Destroys the views waiting in the pool beyond its size, or all of them, with the textures they hold
	public static void UnloadResources(bool all = false)
	{
		if (_instance == null)
			return;
		List<ViewIndex> order = _instance._poolOrder;
		// With Core.viewPoolSize 3 and 5 parked views, the 2 oldest are destroyed.
		while (order.Count > (all ? 0 : Core.viewPoolSize))
		{
			View view = _instance._pool[order[0]];
			_instance._pool.Remove(order[0]);
			order.RemoveAt(0);
			if (view.texturesUnloadWhenDestory != null)
				foreach (Texture2D texture in view.texturesUnloadWhenDestory)
					Resources.UnloadAsset(texture);
			DestroyImmediate(view.gameObject);
		}
		// Only a full unload also asks Unity to free the assets nothing references any more.
		if (all)
			Resources.UnloadUnusedAssets();
	}
	#endregion

	#region Card icon cache
	public static void MoveViewToCacheObjectsArea(GridViewDataCardIcon icon)
	{
		if (_instance == null)
			return;
		icon.transform.parent = _instance._cacheObjectsArea_T;
		icon.transform.localPosition = Vector3.zero;
	}

	// A cached icon that the inventory's pool and the views' shared icons do not hold, else a new one
	public static GridViewDataCardIcon GetCachedDataCardIcon()
	{
		Transform cache = _instance._cacheObjectsArea_T;
		GridViewDataCardIcon icon = null;
		// The search stops at the first free icon.
		for (int i = 0; i < cache.childCount && icon == null; i++)
		{
			icon = cache.GetChild(i).GetComponent<GridViewDataCardIcon>();
			if (icon != null && (Game.runtimeData.inventoryCardsPool.Contains(icon.gameObject) || Game.runtimeData.teamCardsPool.Contains(icon.gameObject)))
				icon = null;
		}
		if (icon == null)
			icon = (Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject).GetComponent<GridViewDataCardIcon>();
		// Moving the icon out of the cache area keeps the next call from handing it out again.
		icon.transform.parent = _instance._views_T;
		return icon;
	}
	#endregion
}
