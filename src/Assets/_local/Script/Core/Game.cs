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
	private static SortCardsFor _sortInventoryPurpose;

	//Friends
	private static SortType _sortFriendsType = SortType.NONE;

	//Helpers
	private static SortType _sortHelpersType = SortType.NONE;

	public static Database database = new Database();
	public static RuntimeData runtimeData = new RuntimeData();

	private static bool _DailyUpdateAvailable = false;

	static Game _instance;
	public static Game instance
	{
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

	#region --------== EVENTS ==--------

	public event System.Action onListenerInitialized;

	public event System.Action onUserInfoUpdated;

	public event System.Action onIAPItemPurchased;

	public event System.Action<int> onIAPItemPurchaseFailed;

	public event System.Action onIAPItemPurchaseCanceled;

	public event System.Action<string, Dictionary<string, string>> onSocialAuthSuccess;

	public event System.Action onSocialAuthFailed;
	#endregion

	private void InitEvents()
	{
		Watchdog.LogError("InitEvent Start!!!");

		this.onUserInfoUpdated = delegate(){
			Watchdog.Log("Game.onUserInfoUpdated");
		};
		this.ResetUIEvents();
		Game.AttachIAPEvents();
		this.AttachUIEvents();

		if( this.onListenerInitialized != null)
		{
			this.onListenerInitialized();

			this.onListenerInitialized = delegate(){
				Watchdog.Log("Game.onListenerInitialized");
			};
		}
	}

	public static void NetworkWaiting()
	{
		Watchdog.Log("** Network Waiting **");
		PresetDialog.Create.Network_Loading().Show();
	}


	public static void NetworkCompleted(URLRequest request = null)
	{
		Watchdog.Log("** Network Completed **");

		if(Game.runtimeData.enterGameplayLoadingFlag)
			return;

		if(request == null || !request.Slient)
		{
			if(PopUpDialog.instance != null && PopUpDialog.instance.title != null)
				PopUpDialog.instance.Hide();
		}
	}


	public static void NetworkFailed(URLRequest request)
	{
		Watchdog.Log("** Network Failed **");

		if(request.AllowRetry)
		{
			if(request.RetryShowLoading)
				NetworkWaiting();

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
		if(!Core.isReady)
			return;

		PresetDialog.Create.Network_Unavailable(() => {
			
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

	/// <summary>
	/// Gets the filtered friend.
	/// </summary>
	/// <returns>The filtered friend.</returns>
	public static List<Helper> GetFilteredFriend()
	{
		InventoryFilter.FilterType filters = InventoryFilter.GetFilters();
		if(filters == InventoryFilter.FilterType.None)
			return runtimeData.sortedFriend;

		List<Element.ID> filterElements = _GetFilterElements(filters);
		List<Monster.RacialType> filterRaces = _GetFilterRaces(filters);

		if(filterElements.Count == 0 && filterRaces.Count == 0)
			return runtimeData.sortedFriend;

		if(filterElements.Count > 0 && filterRaces.Count == 0)
			return runtimeData.sortedFriend.Where(item => filterElements.Contains(item.helperCard.element)).ToList();

		if(filterElements.Count == 0 && filterRaces.Count > 0)
			return runtimeData.sortedFriend.Where(item => filterRaces.Contains(item.helperCard.type)).ToList();

		return runtimeData.sortedFriend.Where(item => filterElements.Contains(item.helperCard.element) && filterRaces.Contains(item.helperCard.type)).ToList();
	}

	#endregion

	#region --------== [SortType.INVENTORY] HELPER ==--------

	/// <summary>
	/// Gets the filtered helper.
	/// </summary>
	/// <returns>The filtered helper.</returns>
	public static List<Helper> GetFilteredHelper()
	{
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

	/// <summary>
	/// Gets the filtered inventory.
	/// </summary>
	/// <returns>The filtered inventory.</returns>
	public static List<Card> GetFilteredInventory()
	{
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

	static bool _ContainsFlag(InventoryFilter.FilterType source, InventoryFilter.FilterType keyword)
	{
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
		TencentManager.TC_ResetIAPEvent();
		TencentManager.TC_ResetLoginEvent();
		TencentManager.TC_ResetSocilaEvent();

		Game.ResetIAPReceiverEvents();
	}

	public static void AttachIAPEvents()
	{
		TencentManager.TC_ResetIAPEvent();
		TencentManager.TC_ResetLoginEvent();
		TencentManager.TC_ResetSocilaEvent();

		TencentManager.TC_PurchaseSuccessEvent += delegate(TencentPurchase purchase) 
		{
			Watchdog.Log("TencentManager : Purchase Success Detail is " + purchase);
			Game.runtimeData.IAP_LastTransaction = purchase;
			Game.ResetIAPReceiverEvents();
		};

		TencentManager.TC_PurchaseCancelEvent += delegate() 
		{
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
		checkInstall = TencentManager.isTCApplicationInstall(runtimeData.registrationType);
        
		if (checkInstall == 0)
		{
            TencentManager.TC_PurchaseFailEvent += delegate (int getFail) { Debug.Log("InAppPurchase_Tencent::purchase getFail"); _PurchaseFail(delegate { var getData = TencentManager.GetInstance().TC_GetLoginData();
							SyncUserInfo(onCancel, false, true, getData); }, getFail); Game.ResetIAPReceiverEvents(); } ;
			TencentManager.TC_PurchaseCancelEvent += delegate { onCancel(); var getData = TencentManager.GetInstance().TC_GetLoginData(); SyncUserInfo(onSuccess, false, true, getData); Game.ResetIAPReceiverEvents(); } ;
            TencentManager.TC_PurchaseSuccessEvent += delegate (TencentPurchase getSuccessMsg) { Watchdog.Log("inapppurchase_tencent call purchase success event!");
							var getData = TencentManager.GetInstance().TC_GetLoginData(); SyncUserInfo(delegate {
								    Game.RunAction(onSuccess); }, false, true, getData, true); Game.ResetIAPReceiverEvents(); };

			TencentLoginData getPay = TencentManager.GetInstance().TC_GetPayToken(TencentManager.STATE_CREATE_ORDER);
            TencentManager.option = option;
            TencentManager.cancelAction = onCancel;
            TencentManager.successAction = onSuccess;
            TencentManager.failAction = onFailed;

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
