/*
 * Boots the menu side of the game and runs the flows between menus and gameplay. Config holds
 * static switches, limits and service keys that the rest of the game reads. Awake sets the static
 * instance first, because the static accessors (globalPrefab, viewPoolSize, DelayAction) read
 * through it. It then wires patcher events, sets up views and pre-builds the card icon pools.
 * Static flow methods chain callbacks through ViewController.SwitchView, MenuLayer overlay fades
 * and DialogBuilder. Each step runs the next only from its completion delegate, so the order of
 * dialogs and view switches is fixed by the nesting.
 */
using UnityEngine;
using ResourcesManager;
using System.Collections.Generic;
using System.Collections;
using OBDEZA;
using System;
using System.Linq;

public class Core : MonoBehaviour
{
	#region Config (Static)
	
	/// <summary>
	/// Static settings shared across the game. Most values are plain fields that other code may
	/// overwrite at runtime. The properties below derive from these fields or forward to
	/// Google.Analytics.
	/// </summary>
	public class Config
	{
		public const int saveFrequency = 15;
		#region game logic config
		public static bool enableAutoWin = false;			// auto win Gime play
		public static bool byBassEvolveChecking = false;	// skip evolutionary material checking
		public static bool bindAccountByLocalKey = true;	// avoid login loop
		
		public static string EditorLocale = "en";
		#endregion
		
		#region public config
		public static bool enableFacebookConnect	= false;	// self-enable key params
		public static bool enableTwitterConnect		= false;	// self-enable key params
		public static bool enableWeiboConnect		= false;	// self-enable key params
		public static bool enableEmailConnect		= false;	// email connection
		public static bool enableFeedPublishing		= false;
		
		public static bool disableLogoutButton 	= false;
		public static bool disablePurchaseButton = false;
		public static string disableLogoutButtonVersion 	= null;
		public static string disablePurchaseButtonVersion 	= null;
		
		public static float heartBeatInterval 			= 300;	//in seconds
		public static int rankingListRefreshTimeInMinute= 60;
		public static int friendListRefreshTimeInMinute	= 60;
		/// <summary>
		/// 60*60*24 = 86400 seconds, one day.
		/// </summary>
		public static float imIconCacheExpiry			= 60*60*24;
		
		public static bool isTestingPayment = false;
		
		// player debug flag
		public static readonly bool enableGameCenter = false;	// this swith off as well as the GameCenter plugin
		public static readonly bool enablePatch = false;		// patch switch
		
		public static bool enablePlayerDebug = false;
		#endregion
		
		#region PlayerPref init value
		
		/// <summary>
		/// Built once, when Config's static fields are first initialized, so every read in one run
		/// returns the same name. Random.Range(int, int) excludes its upper bound, so the suffix
		/// runs from 0 to 9998, e.g. "Adventurer4821".
		/// </summary>
		public static string registerName 	= "Adventurer" + UnityEngine.Random.Range(0, 9999);
		public static string changeName 	= "Change!";
		public static string searchID 		= "10004295";
		#endregion
		
		#region URLs and assets of resources
		public static string API_Base_URL	= string.Empty;
		
		public static string helpdeskUrl = string.Empty;
		public static string websiteUrl = string.Empty;
		public static string communityUrl = string.Empty;
		public static string heartbeatUrl = string.Empty;
		public static string heartbeatWXUrl = string.Empty;
		public static string heartbeatQQUrl = string.Empty;
		public static string weChatServerUrl = string.Empty;
		public static string qqServerUrl = string.Empty;
		
		public static int askNotificationPermissionAfterStage 		= 2;
		public static int showOwlOnSpecialZoneIfUnderLevel			= 20;
		public static int MAX_INVENTORY_CAPACITY 					= 500;
		public static int MAX_FRIEND_CAPACITY						= 250;
		public static int MAX_USER_LEVEL 							= 350;
		/// <summary>
		/// 1800 seconds is 30 minutes.
		/// </summary>
		public static int CARD_IS_NEW_PERIOD						= 1800;	// in seconds

		public static int UPGRADE_CARDBOUNS_COST					= 0;		
		public static int MAX_CARD_BONUS							= 0;
		public static int MAX_TIPS_INDEX							= 33;
		
		public static int MIN_AVAILABLE_DISK_SPACE 					= 200;		// in mb
		
		public static float UPGRADE_BONUS_SAME_TYPE					= 1.5f;
		public static float UPGRADE_BONUS_SAME_GROUP				= 1.5f;
		
		public static int MIN_EMAIL_PASSWORD_LENGTH					= 4;
		
		public static int MIN_RARE_WARNING							= 4;
		public static int WEBVIEW_CLOSE_BUTTON_DELAY				= 1;
		private static string _AdMob_PublisherId					= string.Empty;
		public static float nameLength								= 170.0f;
		#endregion
		
		#region Patch URLs
		public static string Patch_Server_URL		= "https://patch.example/tos-dev/android";
		public static string API_Config_Base_URL	= "https://config.example/";
		#endregion
		
		#region Debug only
		public static bool enableDebugConsle = false;
		#endregion
		
		/**
		 *  For byBass
		 */
		public static readonly bool byBassEditorLog = true;
		public static readonly bool enableTutorialMode = true;
		public static readonly bool enableRestoreGamePlay = true;

		public static string defaultLocale = "cn";
		/**
		 * Application Info
		 */
		public static string Application_Name = "神魔之塔";
				
		public static string privacyUrl = string.Empty;
		public static string helpdeskMail = string.Empty;
		
		public static string FB_AppId = string.Empty;
		
		public static string TW_ConsumerKey = string.Empty;
		public static string TW_ConsumerSecret = string.Empty;
		
		public static string WB_AppId = string.Empty;
		public static string WB_AppSecret = string.Empty;
		
		//Google Setting
		public static string Google_ConversionId = string.Empty;
		public static string Google_ConversionLabel = string.Empty;
		
		//Google backup setting
		public static string Google_ConversionId_Old = string.Empty;
		public static string Google_ConversionLabel_Old = string.Empty;
		
		public static string GooglePlay_SecretKey = string.Empty;
		
		/**
		 * InMobi ID for Android
		 */
		public static string InMobi_AppId = string.Empty;
		
		/**
		 * Tapjoy ID for Android
		 */
		public static string Tapjoy_AppId = string.Empty;
		public static string Tapjoy_Secret = string.Empty;
		
		/**
		 * GameCenter
		 */
		public static string GameCenter_Sufffix = "_CN";
		
		/**
		 * For project update checking
		 */
		public static int    REVISION    = 8536;
		public static double VERSION     = 1.21;
		public static int    HASH_VERSION = 11;
		public static int    TUTORIAL_VERSION = 2;
		
		/**
		 * For bundle
		 */
		public static string NAME_SPACE = "com.tencent.tmgp.zentatix.tos";
		
		/**
		 * For iOS Widget API
		 */
		public static int WIDGET_MINIMUN_VERSION = 9;
		
		/// <summary>
		/// The flag disables the button outright. Otherwise it is disabled only when the running
		/// VERSION is above the configured version. For example, with disableLogoutButtonVersion
		/// "1.2" the check is 1.21 &gt; 1.2, so this returns false. With "1.21" it returns true. A
		/// non-numeric string makes Double.Parse throw.
		/// </summary>
		public static bool isLogoutButtonEnabled()
		{
			if(disableLogoutButton)
				return false;
			
			if(!string.IsNullOrEmpty(disableLogoutButtonVersion) && VERSION > System.Double.Parse(disableLogoutButtonVersion))
				return false;
			
			return true;
		}
		
		
		/// <summary>
		/// True for any publisher id other than the empty string, which is the initial value.
		/// </summary>
		public static bool enableAdMobPublishing
		{
			get
			{
				return AdMob_PublisherId != string.Empty;
			}
		}
		
		public static string AdMob_PublisherId
		{
			get
			{
				return _AdMob_PublisherId;
			}
			
			// Every assignment is logged before it is stored.
			set
			{
				Watchdog.Log("AdMob Publisher ID set to - " + value);
				_AdMob_PublisherId = value;
			}
		}

		
		/// <summary>
		/// Derived from the tracking code held by Google.Analytics. This class keeps no copy of its
		/// own.
		/// </summary>
		public static bool enableAnalyticsTracking
		{
			get
			{
				return GA_trackingCode != string.Empty;
			}
		}
		
		/// <summary>
		/// Forwards straight to Google.Analytics.trackingCode in both directions.
		/// </summary>
		public static string GA_trackingCode
		{
			get
			{
				return Google.Analytics.trackingCode;
			}
			
			set
			{
				Google.Analytics.trackingCode = value;
			}
		}
		
		public static string GA_domain
		{
			get
			{
				return Google.Analytics.domain;
			}
			
			set
			{
				Google.Analytics.domain = value;
			}
		}
		
		/// <summary>
		/// Plain concatenation, so API_Base_URL must already end with a slash for the path to join
		/// correctly.
		/// </summary>
		public static string WB_Redirect_Uri
		{
			get
			{
				return API_Base_URL + "user/bind_weibo";
			}
		}
		
		/// <summary>
		/// Rebuilt on every read, so each call carries a fresh timestamp, e.g.
		/// "&lt;Patch_Server_URL&gt;/patchInfo.json?t=&lt;timestamp&gt;&amp;version=1.21".
		/// </summary>
		public static string Patch_Info_URL
		{
			get
			{
				return Config.Patch_Server_URL + "/patchInfo.json?t=" + Common.getTimeStamp() + "&version=" + Config.VERSION;
			}
		}
		
		public static class COLOR
		{
			public static Color CARD_BONUS = new Color(0.6862745f, 1f, 0.3921569f, 1f);
			
			public static Color TRANSPARENT = new Color(0, 0, 0, 0);
		}

		public static class AnimDuration
		{
			public const float INSTANT 		= 0.05f;
			public const float INTERVAL 	= 0.025f;
			public const float OBJECT_IN 	= 0.2f;
			public const float OBJECT_OUT 	= 0.2f;
			public const float VIEW_IN 		= 0.2f;
			public const float VIEW_OUT 	= 0.2f;
			public const float DATA_UPDATE 	= 0.4f;
			public const float AUDIO_FADE 	= 1f;
			public const float SWITCH_VIEW_DELAY = 0.075f;
			public const float FADE = 0.25f;
		}
		
		/// <summary>
		/// Scene names passed to Application.LoadLevel and LoadLevelAdditiveAsync; they must match
		/// the scene names in the build.
		/// </summary>
		public static class SceneName
		{
			public const string BOOTLOADER = "BootLoader";
			public const string CORE = "CoreScene";
			public const string GAMEPLAY_SCENE = "GamePlay";
		}
	}	
	#endregion
	
	#region Members
	public int debugTargetFPS 			= -1;
	public int productionTargetFPS 		= 35;
	public TextAsset loadingHtml		= null;		// for internal html generation

	/// <summary>
	/// Awake overwrites this with 10 or 20, so the inspector value only matters before Awake runs.
	/// </summary>
	public int _viewPoolSize 			= 10;

	/// <summary>
	/// Set true in Start, after every Awake in the scene has run.
	/// </summary>
	public static bool coreLoadComplete	= false;

	public static bool skipGamePlay 	= false;	// enable auto start in editor
	
	/// <summary>
	/// Cleared in Start and again each time gameplay entry consumes it. _WaitGamePlayReady polls it
	/// until something else sets it true.
	/// </summary>
	public static bool gamePlayDataReady = false;
	
	public ViewController viewController;
	public PresetAnimation presetAnimation;
	
	/// <summary>
	/// Assigned in Awake. Static accessors that dereference it without a check throw if they are
	/// called before that.
	/// </summary>
	static Core _instance = null;
	
	public static bool isReady
	{
		get
		{
			return _isReady;
		}
		
		set
		{
			_isReady = value;
		}
		
	}
	
	static bool _isReady = false;
	
	public MenuLayer menulayer;
	
	#region GlobalPrefab
	public GlobalPrefab importGlobalPrefab;
	
	#endregion

	#region RuntimeData
	public Game.RuntimeData runtimeData;
	#endregion

	private void _AutoRechargeStaminia()
	{
	}
	
	/// <summary>
	/// Reads through _instance with no null check, so it is only valid after Awake.
	/// </summary>
	public static int viewPoolSize
	{
		get
		{
			return _instance._viewPoolSize;
		}
	}

	/// <summary>
	/// Returns an empty string when Core has not run Awake yet or when no HTML asset was assigned.
	/// </summary>
	public static string GetLoadingHtml
	{
		get
		{
			if (isAvailable() == false || _instance.loadingHtml == null)
			{
				return string.Empty;
			}
			return _instance.loadingHtml.text;
		}
	}

	public static GlobalPrefab globalPrefab
	{
		get
		{
			return _instance.importGlobalPrefab;
		}
	}
	#endregion
	
	#region Public Methods (Static)

	public static bool isAvailable()
	{
		return _instance != null;
	}

	/// <summary>
	/// Uses an iTween value tween from 0 to 1 on Core's GameObject purely as a timer. The onupdate
	/// delegate does nothing, and oncomplete fires the action after delay seconds. With no Core
	/// instance the action runs immediately and synchronously, so callers must accept either
	/// timing.
	/// </summary>
	public static void DelayAction(float delay, System.Action onComplete)
	{
		if (_instance != null)
		{
			Hashtable ht = iTween.Hash(new object[] {
				"from", 0.0f,
				"to", 1.0f,
				"time", delay,
				"oncomplete", (System.Action<object>)delegate(object newVal)
				{
					if (onComplete != null)
						onComplete();
				},
				"onupdate", (System.Action<object>)delegate(object newVal)
				{
				}
			}
			);
			iTween.ValueTo(_instance.gameObject, ht);
		}
		else if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// A coroutine, so it does nothing unless passed to StartCoroutine. WaitForSeconds uses scaled
	/// time, so a Time.timeScale of 0 stalls it.
	/// </summary>
	public static IEnumerator WaitAndStartAction(float time, System.Action onComplete = null)
	{
		yield return new WaitForSeconds(time);
		
		if (onComplete != null)
			onComplete();
	}
	#endregion
	#region MonoBehaviour
	void Awake()
	{
		// Runs before _instance is set and before any other setup.
		Native.SystemInformation.OnApplicationStart();
		
		// Must come first, because the pool loop below reads globalPrefab, which goes through
		// _instance.
		_instance = this;
		
		BundleManager.Init();
		
		// the patcher's progress, errors and a full disk show in dialogs
		PatchManager.ResetEvents();
		PatchManager.onBegin += Game.UI.Patcher.ShowProgress;
		PatchManager.onProgressUpdate += Game.UI.Patcher.SetProgress;
		PatchManager.onComplete += Game.UI.Patcher.HideProgress;
		PatchManager.onError += Game.UI.Patcher.ShowError;
		PatchManager.onInsufficientDiskSpace += Game.UI.Patcher.ShowDiskFull;
		
		viewController.Setup();
		
		menulayer.Setup();
		
		// Replaces whatever the inspector set: 10 views on low-end devices, 20 otherwise.
		_viewPoolSize = Native.SystemInformation.IsLowEndDevice ? 10 : 20;
		
		// card icon cache pool
		{
			// Pre-instantiates 40 card icons, parks them in the cache area and names them
			// "CachedCardIcon - 0" through "CachedCardIcon - 39".
			List<GameObject> pool = new List<GameObject>();
			for (int i = 0; i < 40; i++)
			{
				GameObject card = Instantiate(globalPrefab.GridViewDataCardIcon) as GameObject;
				ViewController.MoveViewToCacheObjectsArea(card.GetComponent<GridViewDataCardIcon>());
				card.name = "CachedCardIcon - " + i.ToString();
				pool.Add(card);
			}
			// The inventory pool takes all 40 icons.
			Game.runtimeData.inventoryCardsPool = pool;
			
			// The team pool gets the first seven icons of the same list. These are shared objects,
			// not copies, and they are appended to whatever teamCardsPool already holds.
			Game.runtimeData.teamCardsPool.Add(pool[0]);
			Game.runtimeData.teamCardsPool.Add(pool[1]);
			Game.runtimeData.teamCardsPool.Add(pool[2]);
			Game.runtimeData.teamCardsPool.Add(pool[3]);
			Game.runtimeData.teamCardsPool.Add(pool[4]);
			Game.runtimeData.teamCardsPool.Add(pool[5]);
			Game.runtimeData.teamCardsPool.Add(pool[6]);
		}
		
		// The first listen happens 30 seconds after Awake, then every 10 seconds until
		// StopWaitingForRemoteNotification cancels it by the same method name.
		InvokeRepeating("WaitForRemoteNotification", 30f, 10f);
		
		Owl.CreateOnce();
		
		// Set last, so isReady only turns true once all setup above has finished.
		isReady = true;
	}
	
	void Start()
	{
		MenuLayer.Overlay(true);
		
		gamePlayDataReady = false;
		
		// Marks the core scene loaded. gamePlayDataReady is reset first so a stale true cannot
		// start gameplay early.
		coreLoadComplete = true;
		
		Game.InitTapjoy();
		Game.TapjoyConnect();
	}

	void Update()
	{
		if (Game.runtimeData != null)
		{
			if (Game.runtimeData.user != null)
			{
				_AutoRechargeStaminia();				
			}
		}
	}
	#endregion
	
	#region Methods (Static)
	/// <summary>
	/// Returns to the boot loader scene. restoreOnResume is cleared first and the gesture object is
	/// re-enabled before the load. LoadLevel replaces the current scene rather than adding to it.
	/// </summary>
	public static void Restart()
	{
		Game.restoreOnResume = false;
		
		if (FingerGestures.instance != null)
		{
			FingerGestures.instance.gameObject.SetActive(true);
		}
		Application.LoadLevel(Config.SceneName.BOOTLOADER);
	}
	#endregion
	
	#region Methods (Public)
	/// <summary>
	/// Acts only on resume (pause == false), after boot has finished and a user exists. The daily
	/// update check runs only when no view switch is in progress and the world map is showing, so
	/// it never interrupts a transition.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause == false && BootLoader.missionCompleted && Game.runtimeData.user != null)
		{
			Game.UserInfoUpdated();
			
			if (ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY && ViewController.currentViewIndex == ViewIndex.WORLDMAP_WORLD_MAP)
			{
				DailyUpdate(false);
			}
		}
	}
	
	/// <summary>
	/// Prepares for gameplay: it announces entry, removes the boot camera, resets loot and texture
	/// loading. It then loads the gameplay scene additively unless RestoreGameplay already reports
	/// ready. Both branches restart the 0.1 second poll; cancelling first keeps a repeated call
	/// from running two polls at once.
	/// </summary>
	public static void GamePlayEnter()
	{
		MNotificationController.Instance().PostNotification(MNotificationIndex.GamePlay_EnterGame);
		
		// clear preset
		{
			GameObject bootCam = GameObject.Find("BootCam");
			if (bootCam != null)
			{
				GameObject.Destroy(bootCam);
			}
		}

		// clear runtimedata
		Game.runtimeData.gamePlayLoot = new List<Loot>();
		
		TextureLoader.Reset();
		
		// ACTION: load scene
		if (RestoreGameplay.isReady == false)
		{
			Application.LoadLevelAdditiveAsync(Config.SceneName.GAMEPLAY_SCENE);
			_instance.CancelInvoke("_WaitGamePlayReady");
			_instance.InvokeRepeating("_WaitGamePlayReady", 0.0f, 0.1f);
		}
		else
		{
			_instance.CancelInvoke("_WaitGamePlayReady");
			_instance.InvokeRepeating("_WaitGamePlayReady", 0.0f, 0.1f);
		}
	}

	/// <summary>
	/// Polled every 0.1 seconds. It proceeds only when the scene side (RestoreGameplay.isReady) and
	/// the data side (gamePlayDataReady) are both ready.
	/// </summary>
	void _WaitGamePlayReady()
	{
		if (RestoreGameplay.isReady == true && gamePlayDataReady == true)
		{
			// Consumed here, so the next gameplay entry waits for data to be flagged ready again.
			gamePlayDataReady = false;
			
			// Cancelled before continuing, so _GamePlayEnter runs exactly once per entry.
			CancelInvoke("_WaitGamePlayReady");
			_GamePlayEnter();
		}
	}
	
	void _GamePlayEnter()
	{
		Game.UserInfoUpdated();
		
		// A fresh snapshot object is created for each gameplay entry.
		Game.runtimeData.dataBeforeGamePlay = new Game.RuntimeData.DataBeforeGamePlay();
		
		// Cancelling first keeps only one pending UI update. The actual switch happens 2 seconds
		// later.
		_instance.CancelInvoke("_GamePlayEnterUIUpdated");
		_instance.Invoke("_GamePlayEnterUIUpdated", 2.0f);
	}
	
	/// <summary>
	/// Moves the menu UI out, then fades the overlay in. While the screen is covered it unloads
	/// menu resources and starts the game. It then fades out and turns off the menu background and
	/// camera. Every step after WalkOutUI waits for the previous callback.
	/// </summary>
	void _GamePlayEnterUIUpdated()
	{
		MenuLayer.WalkOutUI(delegate(){
			Game.runtimeData.enterGameplayLoadingFlag = false;
			Game.NetworkCompleted();
			MenuLayer.OverlayFadeIn(delegate(){
				ViewController.waiting = false;
			
				ViewController.UnloadResources(true);
				
				RestoreGameplay.StartGame();
				
				MenuLayer.OverlayFadeOut();
				
				MenuLayer.DisableMenuBackground();
				
				MenuLayer.SetCamera(enabled: false);
			});
		});
	}
	
	public static void GamePlayVictory()
	{
		// Outside the first tutorial gameplay step, menu data updates are blocked. In that step
		// the tutorial advances and updates are allowed.
		if (TutorialController.currentStep != TutorialController.Step.PHASE1_GAMEPLAY)
		{
			MenuLayer.dataUpdateBlock = true;
		}
		else 
		{
			TutorialController.Continue();
			MenuLayer.dataUpdateBlock = false;
		}
		
		MenuLayer.SetCamera(enabled: false);
		
		ViewController.UnloadResources(true);
		
		MenuLayer.EnableMenuBackground();
		
		// Victory goes to the result view by default. The switch below reads currentStep after any
		// Continue call above, so it sees the step that call produced.
		ViewIndex viewIndex = ViewIndex.WORLDMAP_GAME_PLAY_RESULT;
		
		if (Game.tutorialMode == true)
		{
			switch (TutorialController.currentStep)
			{
				case TutorialController.Step.PHASE1_PLAY_RESULT:
				{
					// During the PHASE1_PLAY_RESULT tutorial step the result screen is skipped.
					// The flow goes to the world map and the helper list is cleared.
					viewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
					TutorialController.Continue();
					Game.runtimeData.helpers.Clear();
					break;
				}
			}
		}

		// The floor-clear flow needs a pay token. With one, the overlay covers a blank view
		// switch, re-enables the menu camera, fades out and then shows viewIndex. After that it
		// either just releases waiting (PHASE2_STORY) or sends ClearCurrentFloor with the token,
		// releasing waiting in its callback.
		var loginData = TencentManager.GetInstance().TC_GetPayToken(TencentManager.STATE_CLEAR_CURRENT_FLOOR);
		if(loginData != null)
		{
			MenuLayer.OverlayFadeIn(delegate(){
				ViewController.SwitchView(delegate(){
					MenuLayer.SetCamera(enabled: true);
					MenuLayer.OverlayFadeOut(delegate(){						
						ViewController.SwitchView(viewIndex, delegate(){
							if (TutorialController.currentStep == TutorialController.Step.PHASE2_STORY)
							{
								ViewController.waiting = false;
							}
							else
							{
								Game.ClearCurrentFloor(delegate(){
									ViewController.waiting = false;
								}, true, loginData);
							}
						});
					});
				});
			});
		}
		else
		{
			// Without a token, this method only requests a refresh tagged with
			// STATE_CLEAR_CURRENT_FLOOR; no view switch happens here.
			TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_CLEAR_CURRENT_FLOOR);
		}
	}
	
	public static void GamePlayDefeat()
	{
		Debug.Log("Enter Gameplay defat");
		Debug.Log("CUrrent state is " + TutorialController.currentStepIndex);
		// The target view comes from runtime data and may be redirected below once the overlay
		// covers the screen.
		ViewIndex gotoIndex = Game.runtimeData.afterGameplayView;
		
		MenuLayer.SetCamera(enabled: false);

		ViewController.UnloadResources(true);
		
		MenuLayer.EnableMenuBackground();
		
		MenuLayer.OverlayFadeIn(delegate(){
			ViewController.SwitchView(delegate(){
				MenuLayer.SetCamera(enabled: true);
				// From the world map: outside tutorial mode, a nonzero zone sends the player to
				// the stage view instead. In tutorial mode the step advances twice, otherwise
				// once.
				if (gotoIndex == ViewIndex.WORLDMAP_WORLD_MAP)
				{
					if (Game.tutorialMode == false)
					{
						if (Game.runtimeData.currentZone.zoneId != 0)
						{
							gotoIndex = ViewIndex.WORLDMAP_STAGE;
						}
					}
					else
					{
						TutorialController.Continue();
					}
					TutorialController.Continue();
				}
				ViewController.SwitchView(gotoIndex, delegate(){
					// openId stays empty when no login data exists. FailCurrentFloor still
					// receives it, but only outside tutorial mode.
					string openId = string.Empty;
					var loginData = TencentManager.GetInstance().TC_GetLoginData();
					if(loginData != null)
					{
						openId = loginData.openId;
					}
					if (Game.tutorialMode == false)
					{
						Game.FailCurrentFloor(openId);
					}
					
					AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId());
					
					// waiting is released only after the fade out and the UI entry have both
					// finished.
					MenuLayer.OverlayFadeOut(delegate(){
						MenuLayer.OnEnterUI(delegate(){
							ViewController.waiting = false;
						});
					});
				});
			});
		});
	}
	
	/// <summary>
	/// With no callback given, the chain ends on the world map. Dialogs run in a fixed order:
	/// personal, daily, lucky draw with stage, custom stage, seven-day reward. Each one opens only
	/// after the previous one closes or is skipped.
	/// </summary>
	public static void ShowAnnouncemnetAndMessage(System.Action onComplete = null, bool triggerByPreferenceView = false)
	{
		if (onComplete == null)
		{
			onComplete = delegate(){
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			};
		}

		if (triggerByPreferenceView
		    || Game.tutorialMode
		    || !Game.tutorialMode)
		{
			ViewController.SwitchView(delegate(){
				// show message
				ShowPersonalMessage(delegate(){
					ShowDailyMessage(delegate(){
						ShowLuckyDrawAndStageMessage(delegate(){
							PresetDialog.Create.ShowCustomStageMessage(Game.runtimeData.stageMessageCustom, delegate(){
								Game.SetSevenDaysRewardMessage(Game.getSevenDaysMessage, delegate() {
									// From the preference view the chain stops here. Otherwise the
									// reward and friend request prompts follow before onComplete.
									if (triggerByPreferenceView)
									{
										onComplete();
									}
									else
									{
										ShowReward(delegate(){
											ShowFriendRequest(onComplete);
										});
									}
								});
							});
						});
					});
				}, triggerByPreferenceView);
			});
		}
		else
		{
			onComplete();
		}
	}


	/// <summary>
	/// Expects mailPrivateMessage in the form "title|content", split at the first '|'. For example
	/// "Hi|Welcome|x" gives title "Hi" and content "Welcome|x". A message with no '|', an empty
	/// title or an empty content skips the dialog and continues at once.
	/// </summary>
	public static void ShowPersonalMessage(System.Action onComplete, bool triggerByPreferenceView)
	{
		if(triggerByPreferenceView)
		{
			onComplete();
		}
		else if(string.IsNullOrEmpty(MessageManager.GetInstance().mailPrivateMessage) == false)
		{
			string message = MessageManager.GetInstance().mailPrivateMessage;
			if(message.Contains("|") == false)
			{
				onComplete();
				return;
			}
			
			string title = message.Substring(0,message.IndexOf("|"));
			string content = message.Substring(message.IndexOf("|")+1);
			
			if(string.IsNullOrEmpty(title) || string.IsNullOrEmpty(content))
			{
				onComplete();
				return;
			}
			
			var builder = new DialogBuilder();
			builder.SetTitle(title);
			builder.SetMessage(content);
			builder.AddButton(Locale.t("LABEL_OK"), delegate(){
				Debug.Log("ShowPersonalMessage(Action onComplete)");
				// The chain continues only when the player presses OK.
				onComplete();
			});
			builder.Show();
		}
		else
		{
			onComplete();
		}
	}
	
	/// <summary>
	/// Shows an ad dialog when an ad URL exists. Outside the preference view it always shows;
	/// inside it, only when showFullScreenAdsAgain is set. Otherwise onComplete runs straight away.
	/// </summary>
	public static void ShowFullScreenAdsIfAvailable(System.Action onComplete, bool triggerByPreferenceView = false)
	{
		ViewController.SwitchView(delegate() {
			if(!string.IsNullOrEmpty(Game.runtimeData.fullScreenAdsUrl))
			{
				if(!triggerByPreferenceView ||
				   (triggerByPreferenceView && Game.runtimeData.showFullScreenAdsAgain))
				{
					DialogBuilder builder = new DialogBuilder();
					builder.SetTitle(Locale.t("DIALOG_24"));
					builder.SetScrollText(Common.ReplaceMessage(Game.runtimeData.fullScreenAdsText), true);
					builder.AddButton(Locale.t("MENU_77"), delegate(){
						var closeButtonDelay = Core.Config.WEBVIEW_CLOSE_BUTTON_DELAY;	// seconds
						var closeButtonGesture = 3;
						// onComplete is handed to OpenUrl rather than called here, so the chain
						// resumes from the web view side. The close button delay comes from
						// Config.WEBVIEW_CLOSE_BUTTON_DELAY.
						NativePlugins.OpenUrl(Game.runtimeData.fullScreenAdsUrl, onComplete, closeButtonDelay, closeButtonGesture);
					}, forceGoBack: true);

					// Only the preference view gets a second button that continues without opening
					// the URL.
					if(triggerByPreferenceView)
					{
						builder.AddButton(Locale.t("MENU_76"), onComplete);
					}
					builder.Show();
				}
				else
				{
					onComplete();
				}
			}
			else
			{
				onComplete();
			}
		});
	}
	
	/// <summary>
	/// Shows the dialog directly, without the SwitchView wrapper used by the sibling methods.
	/// </summary>
	public static void ShowDailyMessage(System.Action onComplete)
	{
		if (Game.runtimeData.dailyMessage != null)
		{
			DialogBuilder builder = new DialogBuilder();
			builder.SetTitle(Locale.t("DIALOG_24"));
			builder.SetScrollText(Common.ReplaceMessage(Game.runtimeData.dailyMessage), true);
			builder.AddButton(Locale.t("LABEL_OK"), onComplete);
			builder.Show();
		}	
		else
		{
			onComplete();
		}
	}
	
	/// <summary>
	/// Shown only when a lucky draw message exists. The stage message is appended after a newline
	/// in the same dialog, and OK continues the chain.
	/// </summary>
	public static void ShowLuckyDrawAndStageMessage(System.Action onComplete)
	{
		ViewController.SwitchView(delegate(){
			
			if (Game.runtimeData.luckyDrawMessage != null)
			{
				DialogBuilder builder = new DialogBuilder();
				builder.SetTitle(Locale.t("LABEL_TC_37"));
				builder.SetScrollText(Game.runtimeData.luckyDrawMessage + "\n" + Common.ReplaceMessage(Game.runtimeData.stageMessage), true);
				builder.AddButton(Locale.t("LABEL_OK"), onComplete);
				builder.Show();
			}	
			else
			{
				onComplete();
			}
		});
	}
	
	public static void ShowLuckyDrawMessage(System.Action onComplete)
	{
		ViewController.SwitchView(delegate(){
			
			if (Game.runtimeData.luckyDrawMessage != null)
			{
				DialogBuilder builder = new DialogBuilder();
				builder.SetTitle(Locale.t("DIALOG_147"));
				builder.SetScrollText(Game.runtimeData.luckyDrawMessage, true);
				builder.AddButton(Locale.t("LABEL_OK"), onComplete);
				builder.Show();
			}	
			else
			{
				onComplete();
			}
		});
	}
	
	public static void ShowStageMessage(System.Action onComplete)
	{
		ViewController.SwitchView(delegate(){
			if (Game.runtimeData.stageMessage != null)
			{
				DialogBuilder builder = new DialogBuilder();
				builder.SetTitle(Locale.t("DIALOG_152"));
				builder.SetScrollText(Common.ReplaceMessage(Game.runtimeData.stageMessage), true);
				builder.AddButton(Locale.t("LABEL_OK"), onComplete);
				builder.Show();
			}	
			else
			{
				onComplete();
			}
		});
	}

	public static void ShowFriendRequest(System.Action onComplete)
	{
		ViewController.SwitchView(delegate(){
			if (Game.runtimeData.user.newFriendRequest < 0)
			{
				DialogBuilder builder = new DialogBuilder();
				builder.SetTitle(Locale.t("DIALOG_145"));
				builder.AddSubView(MenuIcon.Create(MenuIcon.IconType.FRIEND_CONFIRM).gameObject);
				
				// This path opens the friend confirmation view and ends there; onComplete is
				// reached only through the second button. After the requests load, the counter is
				// zeroed and the user info update is broadcast.
				builder.AddButton(Locale.t("MENU_77"), delegate(){
					if (!MenuLayer.isShownUI)
						MenuLayer.OnEnterUI();
					ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDCONFIRM, delegate(){
						Game.GetFriendRequests(delegate(){
							ViewController.waiting = false;
							Game.runtimeData.user.newFriendRequest = 0;
							Game.UserInfoUpdated();
						});
					});
					
				}, forceGoBack: true);
				builder.AddButton(Locale.t("MENU_76"), onComplete);
				builder.Show();
			}	
			else
			{
				onComplete();
			}
		});
	}
	
	/// <summary>
	/// The prompt appears only when the whole userJson.user.dataArray.newFlag chain is present and
	/// any of the mission, reward or shop flags is nonzero. Otherwise, and on the second button,
	/// onComplete runs.
	/// </summary>
	public static void ShowReward(System.Action onComplete)
	{
		ViewController.SwitchView(delegate(){
			if (Game.runtimeData.userJson != null &&
				Game.runtimeData.userJson.user != null && 
				Game.runtimeData.userJson.user.dataArray != null && 
				Game.runtimeData.userJson.user.dataArray.newFlag != null)
			{
				if (Game.runtimeData.userJson.user.dataArray.newFlag.mission != 0 ||
					Game.runtimeData.userJson.user.dataArray.newFlag.reward != 0 ||
					Game.runtimeData.userJson.user.dataArray.newFlag.shop != 0)
				{
					DialogBuilder builder = new DialogBuilder();
					builder.SetTitle(Locale.t("DIALOG_146"));
					builder.AddSubView(MenuIcon.Create(MenuIcon.IconType.REWARD).gameObject);
					
					builder.AddButton(Locale.t("MENU_77"), delegate(){
						if (!MenuLayer.isShownUI)
							MenuLayer.OnEnterUI();
						ViewController.SwitchView(delegate() {
							// This path also ends the chain. Once the reward list loads, it resets
							// the new-reward count, records where the player came from and opens
							// the quest menu on the reward tab.
							Game.GetRewardList(delegate() {
								Game.runtimeData.rewardDisplayType = RewardDisplayType.BASIC;
								
								Game.runtimeData.user.newReward = 0;
								Game.runtimeData.gotoRewardFrom = ViewIndex.WORLDMAP_WORLD_MAP;
								Game.runtimeData.enterFromGiftBox = true;
								Game.UserInfoUpdated();
								Game.runtimeData.questType = QuestType.REWARD;
								ViewController.SwitchView(ViewIndex.QUEST_MENU);
							}, questType: QuestType.REWARD);
						});
					}, forceGoBack: true);
					builder.AddButton(Locale.t("MENU_76"), onComplete);
					builder.Show();
				}
				else
				{
					onComplete();
				}
			}
			else
			{
				onComplete();
			}
		});
	}
	
	/// <returns>true if the daily update flow have been started</returns>
	public static bool DailyUpdate(bool forceUpdate = false)
	{
		// Returns true whenever the flow starts, whichever install-check branch follows, and also
		// when checkInstall matches none of the three cases.
		if (forceUpdate || Game.DailyUpdateAvailable)
		{
			Game.NetworkWaiting();
			// Dereferences userJson.user, so both must be set before a daily update starts.
			Watchdog.Log("Daily update:: current registrationType is " + Game.runtimeData.registrationType.ToString() + "logintype is " + Game.runtimeData.userJson.user.loginType.ToString());
			DialogBuilder builder = new DialogBuilder();
			int checkInstall = 0;
			checkInstall = TencentManager.isTCApplicationInstall(Game.runtimeData.registrationType);
			switch(checkInstall)
			{
				// With login data, or with a non-empty current state, the server daily update
				// runs. Its callback clears the NEW_TO_ISLAND pref, ends the network wait and
				// starts the patcher, passing the dialog chain as its completion callback. The DLC
				// check is issued right after PatchManager.Start returns.
				case 0:
				    var loginData = TencentManager.GetInstance().TC_GetLoginData();
					if(loginData != null)
					{
						string token = loginData.openKey;
						Watchdog.Log("core receive token, Current unique key is " + Game.UniqueKey.ToString());
					
						Game.DailyUpdate(delegate(){
							PlayerPrefs.DeleteKey("NEW_TO_ISLAND");
							Game.NetworkCompleted();
							
							System.Action onComplete = delegate(){
								Game.runtimeData.showMessage = true;
								if (Game.runtimeData.showMessage)
								{
									PresetDialog.Create.Core_Daily_Update(delegate(){
										ShowAnnouncemnetAndMessage(delegate(){
											ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
										});
									}).Show();
								}
								else
								{
									ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
								}
							};
							
							// patch first then DLC
							PatchManager.Start(onComplete);
							DLCManager.CheckForUpdates();
						});
					}
				    else if (TencentManager.TC_CurrentState != string.Empty)
				    {
						Game.DailyUpdate(delegate(){
							PlayerPrefs.DeleteKey("NEW_TO_ISLAND");
							Game.NetworkCompleted();
							
							System.Action onComplete = delegate(){
								Game.runtimeData.showMessage = true;
								if (Game.runtimeData.showMessage)
								{
									PresetDialog.Create.Core_Daily_Update(delegate(){
										ShowAnnouncemnetAndMessage(delegate(){
											ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
										});
									}).Show();
								}
								else
								{
									ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
								}
							};
							
							// patch first then DLC
							PatchManager.Start(onComplete);
							DLCManager.CheckForUpdates();
						});
				    }
				    else
				    {
						// No login data and no current state: the network wait started above ends
						// and nothing else happens.
						Game.NetworkCompleted();
				    }
				    break;
				case 1:
				    Debug.Log("Core::Dailyupdate checkinsatll called");
				    builder.SetTitle(Locale.t("LABEL_TC_51"));
				    // OK only assigns onStandBy, so registration starts when the landing view
				    // later invokes that callback, not on the button press itself.
				    builder.AddButton(Locale.t("LABEL_OK"), delegate() {
						Landing_TouchScreenToStartView.onStandBy = delegate() {
							Landing_TouchScreenToStartView.StartWithRegister(delegate(){});
						};
					}, false);
				    builder.Show();
				    break;
				
				case 2:
				    builder.SetTitle(Locale.t("LABEL_TC_52"));
				    builder.AddButton(Locale.t("LABEL_OK"), delegate() {
						Landing_TouchScreenToStartView.onStandBy = delegate() {
							Landing_TouchScreenToStartView.StartWithRegister(delegate(){});
						};
					}, false);
				    builder.Show();
				    break;
			}
			return true; // return true if the daily update flow have been started
		}
		return false; // return false if not started
	}
	#endregion

	#region Methods (Private)

	/// <summary>
	/// Called by the InvokeRepeating set up in Awake. StopWaitingForRemoteNotification cancels it
	/// by this exact method name, so a rename must update both strings.
	/// </summary>
	void WaitForRemoteNotification()
	{
		Native.Notification.Listen();
	}
	
	void StopWaitingForRemoteNotification()
	{
		CancelInvoke("WaitForRemoteNotification");
	}
	#endregion
}
