/*
 * Holds the game's shared static state (the `database`, the `runtimeData` and flags kept in
 * `PlayerPrefs`), the dialogs shown as network requests wait, fail or finish, the sorting and
 * filtering of cards, helpers and friends, and the in-app purchase flow. Lists are filled in two
 * steps: a `Sort…` call writes a sorted list into `runtimeData`, then the matching `GetFiltered…`
 * call reads it and narrows it by the flags from `InventoryFilter`. The lazily created singleton
 * wires its events in its constructor. Purchase callbacks are registered for one purchase and
 * cleared after it succeeds, fails or is cancelled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ResourcesManager;
using GameJSON;

public partial class Game
{
	public static List<int> SealStageID = new List<int>();
	public const int ALL_SEAL_COMPLETED_STAR = 94743509;

	private static List<GameDataRequest> gameDataList;
	private static NewLogin newLoginData;
	public static URLRequest getSevenDaysMessage;

	private static bool _printWatchdog = false;

	//Inventory
	private static SortType _sortInventoryType = SortType.NONE;
	/// <summary>
	/// Together with `_sortInventoryType` and `_sortInventorySource`, this forms the cache key
	/// `SortInventory` checks before it sorts again.
	/// </summary>
	private static SortCardsFor _sortInventoryPurpose;

	//Friends
	private static SortType _sortFriendsType = SortType.NONE;

	//Helpers
	private static SortType _sortHelpersType = SortType.NONE;

	public static Database database = new Database();
	public static RuntimeData runtimeData = new RuntimeData();

	private static bool _DailyUpdateAvailable = false;
	private static DateTime _lastDailyUpdateDate = DateTime.MinValue;

	/// <summary>
	/// Compared by reference, so a new `Inventory` object makes the cached order stale even when it
	/// holds the same cards.
	/// </summary>
	private static Inventory _sortInventorySource;

	// Kept in PlayerPrefs: a game closed during a battle finds them on its next start (BootLoader's restore flow).
	public static bool restoreOnResume
	{
		get { return PlayerPrefs.GetInt("GAME_RESTORE_ON_RESUME", 0) == 1; }
		set { PlayerPrefs.SetInt("GAME_RESTORE_ON_RESUME", value ? 1 : 0); }
	}
	public static bool floorDataReady
	{
		get { return PlayerPrefs.GetInt("GAME_FLOOR_DATA_READY", 0) == 1; }
		set { PlayerPrefs.SetInt("GAME_FLOOR_DATA_READY", value ? 1 : 0); }
	}
	public static string Session = string.Empty;

	/// <summary>
	/// True while the flag is set, or once the calendar day has changed since it was last cleared.
	/// Example: cleared on day D, it reads false for the rest of D and true again from D+1. Until
	/// the first clear, only the flag counts, because the date is still `MinValue`.
	/// </summary>
	public static bool DailyUpdateAvailable
	{
		get
		{
			return _DailyUpdateAvailable || (_lastDailyUpdateDate != DateTime.MinValue && Common.Now.Date != _lastDailyUpdateDate);
		}
		set
		{
			_DailyUpdateAvailable = value;
			// Setting it to true keeps the old date, so a later `false` is needed to start a new
			// day's window.
			if (!value)
				_lastDailyUpdateDate = Common.Now.Date;
		}
	}

	public static bool tutorialMode
	{
		get { return TutorialController.isTutorialMode; }
	}

	public static bool localUserExists
	{
		// Any positive stored value counts as an existing local user; the key is missing by
		// default, which reads as 0 and so false.
		get { return PlayerPrefs.GetInt("GAME_LOCAL_USER", 0) > 0; }
	}

	public static bool isFirstInstall
	{
		// Defaults to 1, so it reads true until something sets it false. Unlike `restoreOnResume`,
		// the setter calls `Save()` to write the value to disk at once.
		get { return PlayerPrefs.GetInt("GAME_FIRST_INSTALL", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("GAME_FIRST_INSTALL", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static string UniqueKey
	{
		// An empty string means no key has been stored yet.
		get { return PlayerPrefs.GetString("GAME_UNIQUE_KEY", string.Empty); }
		set
		{
			PlayerPrefs.SetString("GAME_UNIQUE_KEY", value);
			PlayerPrefs.Save();
		}
	}

	static Game _instance;
	public static Game instance
	{
		// Created on first access with no locking. Creation runs `InitEvents`, which also attaches
		// the purchase listeners, so the first read of `instance` has that side effect.
		get
		{
			if(_instance == null)
				_instance = new Game();

			return _instance;
		}
	}

	public Game()
	{
		this.InitEvents();
	}

	public static Game getInstance()
	{
		return instance;
	}

	// Starts the runtime state afresh (the BootLoader calls it on each boot or restart).
	public static void Rebuild()
	{
		// Fresh `Database` and `RuntimeData` objects are assigned, and any code holding the old
		// ones keeps reading the old state. Sorting state is reset afterwards, which drops the
		// inventory cache because its source reference no longer matches.
		database = new Database();
		runtimeData = new RuntimeData();
		ResetSorting();
	}

	/// <summary>
	/// Null-safe invoke helpers, so an optional callback can be passed straight through without a
	/// check at each call site.
	/// </summary>
	public static void RunAction(System.Action action)
	{
		if (action != null)
			action();
	}

	public static void RunAction<T>(System.Action<T> action, T arg)
	{
		if (action != null)
			action(arg);
	}

	public static void RunAction<T1, T2>(System.Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
			action(arg1, arg2);
	}

	public static void RunAction<T1, T2, T3>(System.Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
	{
		if (action != null)
			action(arg1, arg2, arg3);
	}

	#region --------== EVENTS ==--------

	public event System.Action onListenerInitialized;

	public event System.Action onUserInfoUpdated;

	public event System.Action onIAPItemPurchased;

	public event System.Action<int> onIAPItemPurchaseFailed;

	public event System.Action onIAPItemPurchaseCanceled;

	public event System.Action<string, Dictionary<string, string>> onSocialAuthSuccess;

	public event System.Action onSocialAuthFailed;
	#endregion

	/// <summary>
	/// The order matters here. `onUserInfoUpdated` is overwritten with a logging delegate, so
	/// `UserInfoUpdated` finds a handler from the start. The social events are cleared before the
	/// logging handlers are added, so they do not stack.
	/// </summary>
	private void InitEvents()
	{
		Watchdog.LogError("InitEvent Start!!!");

		this.onUserInfoUpdated = delegate(){
			Watchdog.Log("Game.onUserInfoUpdated");
		};
		this.ResetUIEvents();
		Game.AttachIAPEvents();
		this.AttachUIEvents();

		// After the handlers have been invoked, the event is replaced by a logging delegate, which
		// drops every earlier subscriber.
		if( this.onListenerInitialized != null)
		{
			this.onListenerInitialized();

			this.onListenerInitialized = delegate(){
				Watchdog.Log("Game.onListenerInitialized");
			};
		}
	}

	private void ResetUIEvents()
	{
		this.onSocialAuthSuccess = null;
		this.onSocialAuthFailed = null;
	}

	private void AttachUIEvents()
	{
		this.onSocialAuthSuccess += delegate(string loginMethod, Dictionary<string, string> param){
			Watchdog.Log("Game.onSocialAuthSuccess(" + loginMethod + ")");
		};
		this.onSocialAuthFailed += delegate(){
			Watchdog.Log("Game.onSocialAuthFailed");
		};
	}

	public static void NetworkWaiting()
	{
		Watchdog.Log("** Network Waiting **");
		PresetDialog.Create.Network_Loading().Show();
	}


	public static void NetworkCompleted(URLRequest request = null)
	{
		Watchdog.Log("** Network Completed **");

		// While gameplay is loading, the loading dialog is left up, even for non-silent requests.
		if(Game.runtimeData.enterGameplayLoadingFlag)
			return;

		// Silent requests never close the dialog. Other requests hide it only when a popup exists
		// and has a title.
		if(request == null || !request.Slient)
		{
			if(PopUpDialog.instance != null && PopUpDialog.instance.title != null)
				PopUpDialog.instance.Hide();
		}
	}


	public static void NetworkFailed(URLRequest request)
	{
		Watchdog.Log("** Network Failed **");

		// When the request does not allow a retry, nothing is shown and the request is dropped.
		if(request.AllowRetry)
		{
			if(request.RetryShowLoading)
				NetworkWaiting();

			// The timer waits for this delay before the failure dialog appears. The dialog's
			// button sends the same request again, and with `RetryShowTips` the hints dialog is
			// shown first.
			float delay = 10000;
			Timer.Create(delay, () => {
				PresetDialog.Create.Network_Failed(()=>{
					if(request.RetryShowTips)
					{
						ShowHints();
						request.Send();
					}
					else
					{
						request.Send();
					}

				}).Show();

			}).Run();
		}
	}


	public static void NetworkNotavailable(URLRequest request)
	{
		Watchdog.Log("** Network Not Available **");
		// Before the core is ready, the request is dropped and no dialog appears.
		if(!Core.isReady)
			return;

		PresetDialog.Create.Network_Unavailable(() => {
			
			// The retry button checks reachability again. If the device is still offline, the same
			// dialog is raised again for the same request instead of sending it.
			if(Application.internetReachability == NetworkReachability.NotReachable)
				Game.NetworkNotavailable(request);
			else
				request.Send();

		}).Show();
	}


	public static void ShowHints()
	{
		PresetDialog.Create.Game_Hints().Show();
	}


	public static void SetHintsButton(System.Action onButtonPressed)
	{
		Watchdog.Log("SetHintsButton");
		// Three cases. With no popup, the action runs at once. With a popup whose title is not the
		// `DIALOG_153` text, that popup is hidden first. With the `DIALOG_153` popup, the loading
		// image is swapped for a button that runs the action.
		if(PopUpDialog.instance == null)
		{
			onButtonPressed();
		}
		else if(PopUpDialog.instance.title != Locale.t("DIALOG_153"))
		{
			PopUpDialog.instance.Hide();
			onButtonPressed();
		}
		else
		{
			//travel to other scene during loading
			DialogBuilder.ReplaceLoadingImage(Locale.t("LABEL_151"), onButtonPressed);
			
			//finished loading, custom button action not be applied
			if(PopUpDialog.instance.replacedButton == null)
			{
				PopUpDialog.instance.Hide();
				onButtonPressed();
			}
		}
	}

	/// <summary>
	/// Called when user information updated.
	/// </summary>
	public static void UserInfoUpdated()
	{
		// Safe to call before any caller subscribes, because `InitEvents` always installs at least
		// the logging handler.
		if(Game.instance.onUserInfoUpdated != null)
		{
            Game.instance.onUserInfoUpdated();
        }
	}

	/// <summary>
	/// Gets the filtered inbox records.
	/// </summary>
	/// <returns>The filtered inbox records.</returns>
	/// <param name="records">Records.</param>
	/// <param name="messageType">Message type.</param>
	public static List<TCInboxRecord> GetFilteredInboxRecords(List<TCInboxRecord> records, TCInboxRecord.MessageType messageType)
	{
		// Returns a new list in the same order as `records`; a null `records` throws from LINQ.
		return records.Where (record => record.messageType == messageType).ToList ();
	}

	/// <summary>
	/// Gets the filtered rewards.
	/// </summary>
	/// <returns>The filtered rewards.</returns>
	/// <param name="rewards">Rewards.</param>
	/// <param name="rewardDisplayType">Reward display type.</param>
	public static List<Reward> GetFilteredRewards(List<Reward> rewards, RewardDisplayType rewardDisplayType = RewardDisplayType.NONE)
	{
		// Only `DIAMOND_REWARD` keeps the "paymentaccumulated" category. Any other value,
		// including the default `NONE`, keeps every other reward. The result is always a new list.
		if (rewardDisplayType == RewardDisplayType.DIAMOND_REWARD)
		{
			rewards = rewards.Where (reward => reward.category == "paymentaccumulated").ToList ();
		} 
		else
		{
			rewards = rewards.Where (reward => reward.category != "paymentaccumulated").ToList ();
		}
		
		return rewards;
	}

	#region --------== [SortType.PLAYER] FRIENDS ==--------

	public static void SortFriends(SortType sortType)
	{
		_sortFriendsType = sortType;
		// Stores the type and rebuilds `runtimeData.sortedFriend` from the user's friends.
		// `GetFilteredFriend` reads that list, so this must run first.
		runtimeData.sortedFriend = _SortHelpers(runtimeData.user.friends, sortType);
	}

	/// <summary>
	/// Gets the filtered friend.
	/// </summary>
	/// <returns>The filtered friend.</returns>
	public static List<Helper> GetFilteredFriend()
	{
		InventoryFilter.FilterType filters = InventoryFilter.GetFilters();
		// With no filters, or with filter bits that map to neither an element nor a race, the
		// stored sorted list itself is returned, not a copy. Changing it changes
		// `runtimeData.sortedFriend`.
		if(filters == InventoryFilter.FilterType.None)
			return runtimeData.sortedFriend;

		List<Element.ID> filterElements = _GetFilterElements(filters);
		List<Monster.RacialType> filterRaces = _GetFilterRaces(filters);

		if(filterElements.Count == 0 && filterRaces.Count == 0)
			return runtimeData.sortedFriend;

		// Elements match any listed element and races match any listed race. When both kinds are
		// set, a helper must match one of each. Example: Water|Fire|Dragon keeps water or fire
		// dragons only.
		if(filterElements.Count > 0 && filterRaces.Count == 0)
			return runtimeData.sortedFriend.Where(item => filterElements.Contains(item.helperCard.element)).ToList();

		if(filterElements.Count == 0 && filterRaces.Count > 0)
			return runtimeData.sortedFriend.Where(item => filterRaces.Contains(item.helperCard.type)).ToList();

		return runtimeData.sortedFriend.Where(item => filterElements.Contains(item.helperCard.element) && filterRaces.Contains(item.helperCard.type)).ToList();
	}

	#endregion

	#region --------== [SortType.INVENTORY] HELPER ==--------

	public static void SortHelpers(SortType sortType)
	{
		_sortHelpersType = sortType;
		// Same as `SortFriends`, but over `runtimeData.helpers`, and it fills
		// `runtimeData.sortedHelper` for `GetFilteredHelper`.
		runtimeData.sortedHelper = _SortHelpers(runtimeData.helpers, sortType);
	}

	/// <summary>
	/// Gets the filtered helper.
	/// </summary>
	/// <returns>The filtered helper.</returns>
	public static List<Helper> GetFilteredHelper()
	{
		// Uses the same filter rules as `GetFilteredFriend`, applied to the helper card of each
		// entry in `runtimeData.sortedHelper`.
		InventoryFilter.FilterType filters = InventoryFilter.GetFilters();
		if(filters == InventoryFilter.FilterType.None)
			return runtimeData.sortedHelper;

		List<Element.ID> filterElements = _GetFilterElements(filters);
		List<Monster.RacialType> filterRaces = _GetFilterRaces(filters);

		if(filterElements.Count == 0 && filterRaces.Count == 0)
			return runtimeData.sortedHelper;

		if(filterElements.Count > 0 && filterRaces.Count == 0)
			return runtimeData.sortedHelper.Where(item => filterElements.Contains(item.helperCard.element)).ToList();

		if(filterElements.Count == 0 && filterRaces.Count > 0)
			return runtimeData.sortedHelper.Where(item => filterRaces.Contains(item.helperCard.type)).ToList();

		return runtimeData.sortedHelper.Where(item => filterElements.Contains(item.helperCard.element) && filterRaces.Contains(item.helperCard.type)).ToList();
	}

	#endregion

	#region --------== [SortType.INVENTORY] INVENTORY ==--------

	// Sorts the user's cards into runtimeData.sortedInventory. With useCache the last order is kept
	// while the sort type, the purpose and the inventory (replaced on each user update) are unchanged.
	public static void SortInventory(SortType sortType, SortCardsFor purpose = SortCardsFor.INVENTORY, bool useCache = true)
	{
		Inventory inventory = runtimeData.user.inventory;
		// The count check also forces a re-sort when cards were added to or removed from the same
		// `Inventory` object. A change to a card's stats alone does not, so such a change needs
		// `useCache` set to false.
		if (useCache && sortType == _sortInventoryType && purpose == _sortInventoryPurpose
			&& inventory == _sortInventorySource && runtimeData.sortedInventory.Count == inventory.cards.Count)
			return;

		_sortInventoryType = sortType;
		_sortInventoryPurpose = purpose;
		_sortInventorySource = inventory;
		// Sorts a copy of the dictionary values, so the inventory's own collection is left
		// unchanged.
		List<Card> cards = inventory.cards.Values.ToList();
		cards.Sort((a, b) => _CompareCards(a, b, sortType));
		runtimeData.sortedInventory = cards;
	}

	/// <summary>
	/// Gets the filtered inventory.
	/// </summary>
	/// <returns>The filtered inventory.</returns>
	public static List<Card> GetFilteredInventory()
	{
		// Uses the same filter rules as the helper lists, applied to each card's own element and
		// type. It returns the stored list when nothing narrows it, so `SortInventory` must have
		// run first.
		InventoryFilter.FilterType filters = InventoryFilter.GetFilters();
		if(filters == InventoryFilter.FilterType.None)
			return runtimeData.sortedInventory;

		List<Element.ID> filterElements = _GetFilterElements(filters);
		List<Monster.RacialType> filterRaces = _GetFilterRaces(filters);

		if(filterElements.Count == 0 && filterRaces.Count == 0)
			return runtimeData.sortedInventory;

		if(filterElements.Count > 0 && filterRaces.Count == 0)
			return runtimeData.sortedInventory.Where(item => filterElements.Contains(item.element)).ToList();

		if(filterElements.Count == 0 && filterRaces.Count > 0)
			return runtimeData.sortedInventory.Where(item => filterRaces.Contains(item.type)).ToList();

		return runtimeData.sortedInventory.Where(item => filterElements.Contains(item.element) && filterRaces.Contains(item.type)).ToList();
	}

	#endregion

	#region --------== [INVENTORY] BOTH ==--------

	static List<Helper> _SortHelpers(List<Helper> helpers, SortType sortType)
	{
		// Sorts a copy, so the caller's list keeps its order.
		List<Helper> sorted = new List<Helper>(helpers);
		sorted.Sort((a, b) => {
			switch (sortType)
			{
				case SortType.LAST_ONLINE:
					// Most recent login and most used come first. Ties, and the `ID` sort, fall
					// back to ascending `uid`, so the order is the same on every call.
					return b.lastlogin != a.lastlogin ? b.lastlogin.CompareTo(a.lastlogin) : a.uid.CompareTo(b.uid);
				case SortType.USED_TIME:
					return b.used != a.used ? b.used.CompareTo(a.used) : a.uid.CompareTo(b.uid);
				case SortType.ID:
					return a.uid.CompareTo(b.uid);
				default:
					// Every other sort type compares the helpers' cards, and `uid` breaks the
					// remaining ties.
					int order = _CompareCards(a.helperCard, b.helperCard, sortType);
					return order != 0 ? order : a.uid.CompareTo(b.uid);
			}
		});
		return sorted;
	}

	// Card order of each sort type: the named value first (largest first for stats), then monster id, then card id.
	static int _CompareCards(Card a, Card b, SortType sortType)
	{
		int order = 0;
		switch (sortType)
		{
			// Comparing b to a puts larger values first. Example for `ATTACK`: a = 500 and b = 800
			// gives a positive result, so b (800) comes before a.
			case SortType.NEW_GET:		order = b.created.CompareTo(a.created); break;
			// Element, race, card id and `ID` are ascending, the opposite direction from the stat
			// sorts.
			case SortType.ATTRIBUTE:	order = ((int)a.element).CompareTo((int)b.element); break;
			case SortType.ATTACK:		order = b.attack.CompareTo(a.attack); break;
			case SortType.HP:			order = b.HP.CompareTo(a.HP); break;
			case SortType.RECOVER:		order = b.recover.CompareTo(a.recover); break;
			case SortType.PLUS:			order = b.bonus.CompareTo(a.bonus); break;
			case SortType.FAVOUR:		order = b.bookmark.CompareTo(a.bookmark); break;
			case SortType.RARITY:		order = ((int)b.rare).CompareTo((int)a.rare); break;
			case SortType.LEVEL:		order = b.level.CompareTo(a.level); break;
			case SortType.CARDID:
			case SortType.ID:			order = a.cardId.CompareTo(b.cardId); break;
			// `bool.CompareTo` ranks false below true, so here ready cards come first.
			case SortType.CANUPGRADE:	order = b.readyForUpgrade.CompareTo(a.readyForUpgrade); break;
			case SortType.CANEVOLVE:	order = b.readyForEvolution.CompareTo(a.readyForEvolution); break;
			case SortType.SELL_COIN:	order = b.sellCoin.CompareTo(a.sellCoin); break;
			case SortType.MERGE_EXP:	order = b.mergeExp.CompareTo(a.mergeExp); break;
			case SortType.RACE:			order = ((int)a.type).CompareTo((int)b.type); break;
			case SortType.IN_USED:		order = b.inUse.CompareTo(a.inUse); break;
			case SortType.RECOMMAND_MERGE:
				// This one runs in the other direction: false (neither in use nor bookmarked)
				// comes first, and then the higher merge experience. Example: a free card with 300
				// exp comes before a free card with 100 exp, and both come before a bookmarked
				// card.
				order = (a.inUse || a.bookmark).CompareTo(b.inUse || b.bookmark);
				if (order == 0) order = b.mergeExp.CompareTo(a.mergeExp);
				break;
		}
		// A sort type with no case leaves `order` at 0 and sorts purely by monster id, then card
		// id. Two different cards therefore only tie when both ids are equal.
		if (order == 0) order = a.monsterId.CompareTo(b.monsterId);
		return order != 0 ? order : a.cardId.CompareTo(b.cardId);
	}

	static bool _ContainsFlag(InventoryFilter.FilterType source, InventoryFilter.FilterType keyword)
	{
		// True only when every bit of `keyword` is set in `source`. For single-bit flags, this is
		// a plain membership test.
		return (source & keyword) == keyword;
	}

	/// <summary>
	/// Gets the element filters.
	/// </summary>
	/// <returns>The element filters.</returns>
	/// <param name="filterType">Filter type.</param>
	static List<Element.ID> _GetFilterElements(InventoryFilter.FilterType filterType)
	{
		List<Element.ID> elements = new List<Element.ID>();

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Water))
		    elements.Add(Element.ID.WATER);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Fire))
		    elements.Add(Element.ID.FIRE);

		// The filter names do not match the element names one to one: `Earth` maps to `GRASS` and
		// `Holy` to `LIGHT`.
		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Earth))
		    elements.Add(Element.ID.GRASS);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Holy))
		    elements.Add(Element.ID.LIGHT);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Dark))
		    elements.Add(Element.ID.DARK);

		return elements;
	}

	/// <summary>
	/// Gets the race filters.
	/// </summary>
	/// <returns>The race filters.</returns>
	/// <param name="filterType">Filter type.</param>
	static List<Monster.RacialType> _GetFilterRaces(InventoryFilter.FilterType filterType)
	{
		List<Monster.RacialType> races = new List<Monster.RacialType>();

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.God))
		    races.Add(Monster.RacialType.GOD);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Devil))
		    races.Add(Monster.RacialType.DEVIL);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Human))
		    races.Add(Monster.RacialType.HUMAN);

		// `Beast` maps to `MONSTER`. The `Upgrade`, `Evolve` and `Bonus` filters also go into this
		// list, so they are matched against the card's type just like races.
		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Beast))
		    races.Add(Monster.RacialType.MONSTER);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Dragon))
		    races.Add(Monster.RacialType.DRAGON);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Fariy))
		    races.Add(Monster.RacialType.FAIRY);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Upgrade))
		    races.Add(Monster.RacialType.UPGRADE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Evolve))
		    races.Add(Monster.RacialType.EVOLVE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Bonus))
			races.Add(Monster.RacialType.BONUS);

		return races;
	}

	#endregion

	#region --------== CUSTOM IAP BEHAVIOUR ==--------

	public static void ResetIAPEvents()
	{
		// Clears the purchase manager's purchase, login and social events and the receiver events,
		// and attaches nothing new.
		TencentManager.TC_ResetIAPEvent();
		TencentManager.TC_ResetLoginEvent();
		TencentManager.TC_ResetSocilaEvent();

		Game.ResetIAPReceiverEvents();
	}

	public static void AttachIAPEvents()
	{
		// The manager's events are cleared before the three handlers are added, so calling this
		// more than once does not leave duplicate handlers.
		TencentManager.TC_ResetIAPEvent();
		TencentManager.TC_ResetLoginEvent();
		TencentManager.TC_ResetSocilaEvent();

		TencentManager.TC_PurchaseSuccessEvent += delegate(TencentPurchase purchase) 
		{
			Watchdog.Log("TencentManager : Purchase Success Detail is " + purchase);
			// A success keeps the transaction in runtime data, then clears every receiver, so the
			// callbacks of the next purchase start from none.
			Game.runtimeData.IAP_LastTransaction = purchase;
			Game.ResetIAPReceiverEvents();
		};

		TencentManager.TC_PurchaseCancelEvent += delegate() 
		{
			// Runs the cancel receiver, if any, before the reset clears it.
			Game.RunAction(instance.onIAPItemPurchaseCanceled);
			Game.ResetIAPReceiverEvents();
		};

		TencentManager.TC_PurchaseFailEvent += delegate(int error) {
			Watchdog.Log("TencentManager : Purchase Failed (" + error + ")");
			Watchdog.Log("instance.onIAPItemPurchaseFailed : " + (instance.onIAPItemPurchaseFailed == null ? "null" : "not null"));
		};
	}

	public static void ResetIAPReceiverEvents()
	{
		// The three receivers and the manager's purchase event are all cleared together. Each
		// purchase's handlers therefore fire at most once and must be attached again for the next
		// purchase.
		instance.onIAPItemPurchased = null;
		instance.onIAPItemPurchaseFailed = null;
		instance.onIAPItemPurchaseCanceled = null;

        TencentManager.TC_ResetIAPEvent();
	}



	/// <summary>
	/// Asks for purchase options.
	/// </summary>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onFailed">On failed.</param>
	/// <param name="onPaymentNotAvailable">On payment not available.</param>
	public static void GetPurchaseOptions(System.Action onSuccess, System.Action onFailed, System.Action onPaymentNotAvailable)
	{
		API.Request("user/diamond/list", request => {
			RespondChecker.Validate<GameJSON.DiamondPurshaceOptions>(request, (respondCode, json) => {
				
				// Response code 1 builds the options and code 7 reports that payment is not
				// available. Every other code calls `onFailed`.
				switch(respondCode)
				{
					case 1:
						Game._BuildPurchaseOptions(json, onSuccess, onFailed);
						break;
					
					case 7:
						Watchdog.LogWarning("Payment not supported! (Blocked by server side)");
						Game.RunAction(onPaymentNotAvailable);
						break;
					
					default:
						Game.RunAction(onFailed);
						break;
				}
			});
		}, API.Mode.INSTANT);
	}


	/// <summary>
	/// Purchase the specified option, onSuccess, onCancel and onFailed.
	/// </summary>
	/// <param name="option">Option.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onCancel">On cancel.</param>
	/// <param name="onFailed">On failed.</param>
    public static void Purchase(PurchaseOption option, System.Action onSuccess, System.Action onCancel, System.Action<int> onFailed)
	{
		Watchdog.Log("*** Start waiting for Product Purchase Status ***");
		DialogBuilder dialog;
        int checkInstall = 0;
		// The purchase only goes ahead when this check returns 0. A result of 1 or 2 shows a
		// dialog with a different text, and any other value does nothing.
		checkInstall = TencentManager.isTCApplicationInstall(runtimeData.registrationType);
        
		if (checkInstall == 0)
		{
            // These handlers are added for this one purchase. Each one re-syncs the user info from
            // the current login data and then calls `ResetIAPReceiverEvents`, which removes the
            // handlers again.
            TencentManager.TC_PurchaseFailEvent += delegate (int getFail) { Debug.Log("InAppPurchase_Tencent::purchase getFail"); _PurchaseFail(delegate { var getData = TencentManager.GetInstance().TC_GetLoginData();
							SyncUserInfo(onCancel, false, true, getData); }, getFail); Game.ResetIAPReceiverEvents(); } ;
			TencentManager.TC_PurchaseCancelEvent += delegate { onCancel(); var getData = TencentManager.GetInstance().TC_GetLoginData(); SyncUserInfo(onSuccess, false, true, getData); Game.ResetIAPReceiverEvents(); } ;
            TencentManager.TC_PurchaseSuccessEvent += delegate (TencentPurchase getSuccessMsg) { Watchdog.Log("inapppurchase_tencent call purchase success event!");
							var getData = TencentManager.GetInstance().TC_GetLoginData(); SyncUserInfo(delegate {
								    Game.RunAction(onSuccess); }, false, true, getData, true); Game.ResetIAPReceiverEvents(); };

			TencentLoginData getPay = TencentManager.GetInstance().TC_GetPayToken(TencentManager.STATE_CREATE_ORDER);
            // The option and the callbacks are also kept on the manager as static fields, so its
            // own code can read them after a token refresh.
            TencentManager.option = option;
            TencentManager.cancelAction = onCancel;
            TencentManager.successAction = onSuccess;
            TencentManager.failAction = onFailed;

            // With a pay token, the order is sent at once. Without one, the token is refreshed
            // with the same order state instead.
            if (getPay != null)
            {
                TencentManager.TC_Purchase(option.diamonds, Game.runtimeData.user.level, Game.runtimeData.userJson.user.loginType, TencentManager.STATE_CREATE_ORDER);
			}
			else
			{
				TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.userJson.user.loginType, TencentManager.STATE_CREATE_ORDER);
			}

		}
        else if(checkInstall == 1)
        { 
            Debug.Log("InAppPurchase::Purchase checkinsatll called"); 
            dialog = new DialogBuilder();
            dialog.SetTitle(Locale.t("LABEL_TC_51")); 
            // Pressing OK only replaces `onStandBy` on the landing view with an empty delegate,
            // and no purchase is made.
            dialog.AddButton(Locale.t("LABEL_OK"), delegate {Landing_TouchScreenToStartView.onStandBy = delegate(){}; }); 
            dialog.Show();
        }
        else if(checkInstall == 2)
        { 
            dialog = new DialogBuilder();
            dialog.SetTitle(Locale.t("LABEL_TC_52")); 
            dialog.AddButton(Locale.t("LABEL_OK"), delegate {Landing_TouchScreenToStartView.onStandBy = delegate(){ }; }); 
            dialog.Show();
        }
	}

	#endregion
}
