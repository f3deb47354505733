/*
 * Runs the persistent header and footer menu and exposes it through static methods backed by one
 * instance, which Setup registers. Start wires each footer button to SwitchTab and the helper card
 * icon to an options prompt. Init then subscribes to the game's user-info event, so the header,
 * footer, story-stage counters and helper icon refresh on every update. Other screens drive the
 * menu through static calls: overlay fades, camera and container toggles, footer blocking, and
 * walk-in/walk-out animations that also set isShownUI and enable or disable the footer buttons.
 * Many static members read _instance without a null check, so Setup must run first, including
 * before the calls Start makes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class MenuLayer : MonoBehaviour {
	/// <summary>
	/// Serializable, so Unity can assign the six button references together in the Inspector.
	/// </summary>
	[System.Serializable]
	public class MenuButtons
	{
		public Button WorldMap_Btn;
		public Button Team_Btn;
		public Button Inventory_Btn;
		public Button Shop_Btn;
		public Button Social_Btn;
		public Button Preferences_Btn;
	}
	public Transform _dialogLayer_T;
	public Transform _cardViewLayer_T;

	static MenuLayer _instance;
	/// <summary>
	/// Both properties return null instead of throwing while no instance is registered.
	/// </summary>
	public static Transform dialogLayer_T { get { return _instance == null ? null : _instance._dialogLayer_T; } }
	public static Transform cardViewLayer_T { get { return _instance == null ? null : _instance._cardViewLayer_T; } }

	public Camera interface_Camera;
	public Camera base_Camera;
	/// <summary>
	/// Holds the interface camera's frustum planes, filled lazily by getCameraPlanes and recomputed
	/// only while the array is null or empty.
	/// </summary>
	public Plane[] cameraPlanes;

	public MenuLayerHeader menuLayerHeader;
	public MenuLayerFooter menuLayerFooter;
	public MenuButtons menuButtons;
	public GameObject background_GO;
	public static GameObject TutorMask = null;
	/// <summary>
	/// Holds the background Transform, looked up on first access and reused afterwards.
	/// </summary>
	Transform _cachedBackground_T;
	Transform _background_T
	{
		get
		{
			if( _cachedBackground_T == null )
				_cachedBackground_T = background_GO.GetComponent<Transform>();
			return _cachedBackground_T;
		}
	}

	public static GameObject go;

	/// <summary>
	/// These hold the helper card last seen by the user-info handler and start at 0. The first
	/// update with a real helper card (say card 12, monster 305) therefore differs and plays the
	/// shine.
	/// </summary>
	int _currentHelperMonterId = 0;
	int _currentHelpCardId = 0;
	CardIcon _helperCardIcon = null;

	public GameObject menulayerContainer;
	public GameObject helperBindLock_GO;
	public Transform rollingMessage_T;
	/// <summary>
	/// Stays null until ShowRollingMessage creates it; once it is set, later calls create no second
	/// ticker.
	/// </summary>
	RollingMessager _rollingMessager;

	// The news ticker under the header, with the server's rolling messages; RollingMessage shows it on the world map only.
	public static void ShowRollingMessage()
	{
		List<MessageObject> messages = MessageManager.GetInstance().rollingMessageList;
		// Exits without creating anything when there is no instance, a ticker already exists, or
		// there are no messages, so repeated calls produce at most one ticker.
		if (_instance == null || _instance._rollingMessager != null || messages.Count == 0)
			return;
		_instance._rollingMessager = new RollingMessager(messages, 640, new Vector3(-80f, 0f, 0f));
		_instance._rollingMessager.SetParent(_instance.rollingMessage_T);
		_instance._rollingMessager.SetLocalPosition(Vector3.zero);
		_instance._rollingMessager.AnimationInOut(RollingMessager.DISPLAY_STATE.HEADER_IN);
	}

	public static void SetMenuLayerActive(bool on)
	{
		if( _instance != null )
		{
			_instance.menulayerContainer.SetActive(on); 
		}
	}

	public static MenuLayer GetInstance()
	{
		return _instance;
	}


	#region INTERFACE ALPHA FADE
	/// <summary>
	/// When true, ReloadUserInfo returns at once and skips both the header/footer refresh and the
	/// story-stage recount.
	/// </summary>
	public static bool dataUpdateBlock = false;
	/// <summary>
	/// Holds the footer's current blocked state, written by _BlockFooter. BlockFooter compares
	/// against it so that only a real change starts a tween.
	/// </summary>
	public static bool footerBlock = false;
	public GameObject tweening_GO;
	/// <summary>
	/// Each entry must carry a Badge component, because _BlockFooter calls Darken on every one
	/// during its tween.
	/// </summary>
	public GameObject[] badges;
	public tk2dSprite footerOverlay_Sprite;
	public tk2dSprite overlay_Sprite;
	bool _isMenuOverlaying = false;
	public static bool isMenuOverlaying {
		get { 
			if (_instance == null) {
				return false;
			}
			return _instance._isMenuOverlaying; }
	}
	/// <summary>
	/// Tweens alpha from 1 to 0 over 0.2 s whatever the current alpha is. An exception from
	/// onComplete is logged and not rethrown, so Overlay(false) still runs and deactivates the
	/// sprite.
	/// </summary>
	public static void OverlayFadeOut(System.Action onComplete = null) {
		iTween.ValueTo(_instance.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", .2f,
			"onupdate", (System.Action<object>) ((newVal) => {
				_instance.overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (System.Action<object>) ((newVal) => {
				try {
					if (onComplete != null) {
						onComplete();
					}
				} catch(System.Exception e) {
					Watchdog.Log ("!!!!!!!!!!!!Overlay FadeOut Exception!!!!!!!!!!!!");
					Watchdog.Log (e.ToString() + "\n" + e.StackTrace);
				}
				Overlay (false);
			})
		));
	}
	/// <summary>
	/// Activates the sprite before the tween so the fade is visible. _isMenuOverlaying becomes true
	/// only after onComplete has run.
	/// </summary>
	public static void OverlayFadeIn(System.Action onComplete = null) {
		_instance.overlay_Sprite.gameObject.SetActive(true);
		iTween.ValueTo(_instance.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", .2f,
			"onupdate", (System.Action<object>) ((newVal) => {
				_instance.overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (System.Action<object>) ((newVal) => {
				if (onComplete != null) {
					onComplete();
				}
				Overlay (true);
			})
		));
	}
	/// <summary>
	/// Snaps alpha straight to 1 or 0. Only the false branch changes the active state, so
	/// Overlay(true) does not reactivate the sprite; OverlayFadeIn does that.
	/// </summary>
	public static void Overlay(bool isOverlay) {
		_instance._isMenuOverlaying = isOverlay;
		_instance.overlay_Sprite.color = isOverlay ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0f);
		if (!isOverlay) {
			_instance.overlay_Sprite.gameObject.SetActive(false);
		}
	}
	#endregion

	public void Setup()
	{
		_instance = this;
		_instance._CleanButtonHover ();
		go = gameObject;

		// dialogLayer_T reads _instance, so this check depends on the assignment at the top of
		// Setup coming first.
		if( PopUpDialog.instance != null )
			PopUpDialog.instance.transform.position = dialogLayer_T.position + new Vector3 (320, -480, 0);

		menuLayerHeader.Setup ();
	}

	/// <summary>
	/// Keeps x and y and sets z to 5010; EnableMenuBackground sets it back to 5000, so the pair
	/// moves the background 10 units in depth.
	/// </summary>
	public static void DisableMenuBackground()
	{
		_instance._background_T.localPosition = new Vector3(_instance._background_T.localPosition.x, _instance._background_T.localPosition.y, 5010);
	}

	public static void EnableMenuBackground()
	{
		_instance._background_T.localPosition = new Vector3(_instance._background_T.localPosition.x, _instance._background_T.localPosition.y, 5000);
	}

	public static MenuLayerHeader GetHeader()
	{
		return _instance.menuLayerHeader;
	}
	public static MenuLayerFooter GetFooter()
	{
		return _instance.menuLayerFooter;
	}

	public static void KillTutorMask()
	{
		if (TutorMask != null)
			Destroy (TutorMask);
	}

	/// <summary>
	/// Each call adds two more handlers to onUserInfoUpdated. Start calls it last, after
	/// _helperCardIcon exists, because the second handler calls Init and PlayAnimationShinning on
	/// that icon.
	/// </summary>
	public void Init()
	{
		Game.getInstance ().onUserInfoUpdated += ReloadUserInfo;
		Game.getInstance ().onUserInfoUpdated += () => {
			// User information goes to the native plugin only for a positive uid, so a uid of 0 is
			// never passed on.
			if( Game.runtimeData.user.uid > 0 )
			{
				// Gives the whole seconds from the Unix epoch to the last stamina recharge; a
				// recharge exactly one day after the epoch gives 86400.
				int rechargeSec = (int) (Game.runtimeData.user.lastStaminaRecharge - new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
				NativePlugins.StoreUserInformation(Game.runtimeData.user.uid.ToString() ,  
				                                   Game.runtimeData.user.name , 
				                                   Game.runtimeData.user.helperCard.monsterId , 
				                                   Game.runtimeData.user.currentStamina , 
				                                   Game.runtimeData.user.maxStamina ,
				                                   Common.getTimeStamp() , 
				                                   rechargeSec ,
				                                   Game.runtimeData.user.timeZone );


			}
			// The shine plays only when the card id or the monster id differs from the previous
			// update. The ids are overwritten below so that the next update compares against this
			// one.
			if(_currentHelpCardId != Game.runtimeData.user.helperCard.cardId || _currentHelperMonterId != Game.runtimeData.user.helperCard.monsterId){
				_helperCardIcon.PlayAnimationShinning();
			}
			_helperCardIcon.Init(Game.runtimeData.user.helperCard);
			_currentHelperMonterId = Game.runtimeData.user.helperCard.monsterId;
			_currentHelpCardId = Game.runtimeData.user.helperCard.cardId;
			helperBindLock_GO.SetActive(Game.Config.isHelperBindLeader);
		};
	}

	// Use this for initialization
	public void Start ()
	{
	

	
		DisableMenuBackground ();
		ForceOutUI ();
	
		menuButtons.Team_Btn.onTap += () =>
		{
			SwitchTab(ViewIndex.TEAM_TAB_TEAM);

			//if there is change in team , teamChanged will determined on dispose of Team_Tab_TeamSelection_View.cs
			//Because there may be some operation on team (such as bind leader) , we wiil reload data and UI. it cost too much time.
			//To avoid continuously operation , we do not call update data and UI if teamChanged is false
			if (ViewController.currentViewIndex != ViewIndex.TEAM_TAB_TEAM)
			{
				Game.runtimeData.teamChanged = false;
			}
		};
		
		menuButtons.Inventory_Btn.onTap += () =>
		{
			// Sort type 14 forces the switch even when the inventory list is already showing.
			// First it restores inventory_previous, unless that value is 99.
			if(Game.runtimeData.currentSortingType.inventory == 14 ){
				if(Game.runtimeData.currentSortingType.inventory_previous != 99){
					Game.runtimeData.currentSortingType.inventory = Game.runtimeData.currentSortingType.inventory_previous;
				}
				SwitchTab(ViewIndex.INVENTORY_TAB_LIST,true);
			}else{
				SwitchTab(ViewIndex.INVENTORY_TAB_LIST);
			}
		};
		
		menuButtons.WorldMap_Btn.onTap += () =>
		{
			SwitchTab(ViewIndex.WORLDMAP_WORLD_MAP);
		};

		menuButtons.Shop_Btn.onTap += () =>
		{
			SwitchTab(ViewIndex.SHOP_MENU);
		};

		menuButtons.Social_Btn.onTap += () =>
		{
			SwitchTab(ViewIndex.SOCIAL_MENU);
		};

		menuButtons.Preferences_Btn.onTap += () => {
			SwitchTab(ViewIndex.PREFERENCES_MAINMENU);
		};

		// The icon is created without a card; the user-info handler added in Init fills it in.
		_helperCardIcon = CardIcon.Create(null, menuLayerHeader.helperContainer_T);
		_helperCardIcon.onTap += () => {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();
			// The helper-selection option is offered only when that view is not already showing,
			// while the details option is added every time.
			if( ViewController.currentViewIndex != ViewIndex.INVENTORY_HELPERSELECTION )
			{
				options.Add(
					new CardOptions_View.Option(
						Locale.t("MENU_45"),
						() =>
						{
							ViewController.isSwitchTab = true;
							ViewController.SwitchView(ViewIndex.INVENTORY_HELPERSELECTION);
							
						},true
					)
				);
			}
			options.Add(
				new CardOptions_View.Option(
					Locale.t("MENU_40"),
					() =>
					{
						CardViewController.PopUp(Game.runtimeData.user.helperCard, CardOptions_View.cardIcon, () => {});
					}
				)
			);
			
			CardOptions_View.Prompt(Game.runtimeData.user, Game.runtimeData.user.helperCard, options);
		};


		Init ();
	}

	void _HelperBindLeader()
	{
			PresetDialog.Create.Bind_Helper_Leader (() => {
				Game.Config.isHelperBindLeader = !Game.Config.isHelperBindLeader;
				Game.UserInfoUpdated ();
			}, () => {
				_helperCardIcon.Tap();
			}).Show ();
	}

	/// <summary>
	/// Goes through _instance rather than this, so it works only after Setup has assigned it.
	/// PREFERENCE has no hover renderer here.
	/// </summary>
	void _CleanButtonHover() {
		_instance.menuLayerFooter.teamHover_R.enabled = false;
		_instance.menuLayerFooter.inventoryHover_R.enabled = false;
		_instance.menuLayerFooter.shopHover_R.enabled = false;
		_instance.menuLayerFooter.socialHover_R.enabled = false;
		_instance.menuLayerFooter.ballTankHover_R.enabled = false;
	}

	/// <summary>
	/// Clears every highlight, then lights one. WORLDMAP lights ballTankHover_R, and PREFERENCE
	/// matches no case, so it lights nothing.
	/// </summary>
	public static void ButtonHover(FooterButton.Identifier identifier) {
		_instance._CleanButtonHover();
		switch (identifier) {
		case FooterButton.Identifier.INVENTORY:
			_instance.menuLayerFooter.inventoryHover_R.enabled = true;
			break;
		case FooterButton.Identifier.TEAM:
			_instance.menuLayerFooter.teamHover_R.enabled = true;
			break;
		case FooterButton.Identifier.SHOP:
			_instance.menuLayerFooter.shopHover_R.enabled = true;
			break;
		case FooterButton.Identifier.SOCIAL:
			_instance.menuLayerFooter.socialHover_R.enabled = true;
			break;
		case FooterButton.Identifier.WORLDMAP:
			_instance.menuLayerFooter.ballTankHover_R.enabled = true;
			break;
		}
	}

	/// <summary>
	/// The identifier is ignored: leaving any footer button clears every highlight.
	/// </summary>
	public static void ButtonLeave(FooterButton.Identifier identifier) {
		_instance._CleanButtonHover();
	}

	void ReloadUserInfo()
	{
		if (dataUpdateBlock) {
			return;
		}

		// A failure in any header or footer setter is logged, and the rest of the block is
		// skipped. ReloadStoryStageInfo still runs afterwards.
		try {
			//Set cached value
			menuLayerHeader.SetTitle		( Game.runtimeData.user.name );
			menuLayerHeader.SetDiamond		( Game.runtimeData.user.diamond );
			menuLayerHeader.SetGold			( Game.runtimeData.user.coin , true );
			menuLayerHeader.SetLevel		( Game.runtimeData.user.level);
			menuLayerHeader.SetExpBar		( Game.runtimeData.user.currentLevelMaxExp , Game.runtimeData.user.currentLevelExp);
			menuLayerFooter.SetStamina		(Game.runtimeData.user.maxStamina , Game.runtimeData.user.currentStamina);
			menuLayerFooter.SetStaminaTimer	();
			menuLayerFooter.ReloadBadge ();
			
		} catch (System.Exception e) {
			
			Watchdog.Log ("*******UI UserInfoUpdate Exception*******");
			Watchdog.Log (e.ToString() + "\n" + e.StackTrace);
			
		}

		//Set static bool value for menu.
		ReloadStoryStageInfo();
	}

	/// <summary>
	/// Recounts cleared story floors from zero on every call; with three story floors, two of them
	/// cleared, the count ends at 2. The two isPlayedAny flags are only ever set true here, never
	/// reset to false.
	/// </summary>
	void ReloadStoryStageInfo()
	{
		Game.runtimeData.clearedStoryStageCount = 0;
		foreach( Floor floor in Game.database.floors.Values )
		{
			//Set up story stage clear status
			if( !Game.runtimeData.isPlayedAnyStoryStage && floor.stage.zone.isStoryZone && floor.isPlayed )
				Game.runtimeData.isPlayedAnyStoryStage = true;
			if( !Game.runtimeData.isPlayedAnyStoryChallenge && floor.stage.zone.isStoryZone && floor.isChallengeFloor && floor.isPlayed )
				Game.runtimeData.isPlayedAnyStoryChallenge = true;
			//Count clear floors.
			if (floor.stage.zone.isStoryZone && floor.isCleared) {
				Game.runtimeData.clearedStoryStageCount++;
			}
		}
	}

	/// <summary>
	/// The click sound plays even when nothing switches. A switch happens when the current view is
	/// neither 0 nor the target, or when forceSwitch is set, so tapping the tab already showing
	/// does nothing.
	/// </summary>
	void SwitchTab(ViewIndex viewIndex, bool forceSwitch = false)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

		if((ViewController.currentViewIndex != 0 && ViewController.currentViewIndex != viewIndex) || forceSwitch )
		{
			ViewController.isSwitchTab = true;
			ViewController.SwitchView(viewIndex);
		}
	}

	/// <summary>
	/// Unlike SwitchTab, this always switches and plays no sound.
	/// </summary>
	public static void BackToWorldMap()
	{
		ViewController.isSwitchTab = true;
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	/// <summary>
	/// Also sets the menu container's active state, so turning the interface camera off deactivates
	/// the whole container as well.
	/// </summary>
	public static void SetCamera(bool enabled)
	{
		if (_instance != null) {
			_instance.interface_Camera.enabled = enabled;
			SetMenuLayerActive(enabled);
		}
	}
	public static void SetBaseCamera(bool on)
	{
		if (_instance != null) {
			_instance.base_Camera.enabled = on;
		}
	}

	public static GameObject GetBaseCamera()
	{
		if(_instance == null)
			return null;
		return _instance.base_Camera.gameObject;
	}

	/// <summary>
	/// Falls back to Camera.main while no instance is registered.
	/// </summary>
	public static Camera getCamera()
	{
		if(_instance == null)
			return Camera.main;
		return _instance.interface_Camera;
	}

	/// <summary>
	/// The frustum is computed once and reused, so later movement of the interface camera is not
	/// reflected until the array is emptied.
	/// </summary>
	public static Plane[] getCameraPlanes()
	{
		if( _instance.interface_Camera == null )
			return null;
		
		if( _instance.cameraPlanes == null || _instance.cameraPlanes.Length == 0 )
		{
			_instance.cameraPlanes = GeometryUtility.CalculateFrustumPlanes(MenuLayer.getCamera());
		}
		
		return _instance.cameraPlanes;
	}

	/// <summary>
	/// Acts only on a state change; blocking an already blocked footer, or unblocking an open one,
	/// does nothing.
	/// </summary>
	public static void BlockFooter(bool isBlock) {
		if (isBlock && !footerBlock) {
			_instance._BlockFooter(isBlock);
		}
		if (!isBlock && footerBlock) {
			_instance._BlockFooter(isBlock);
		}
	}
	public void _BlockFooter(bool isBlock) {
		footerBlock = isBlock;
		// Stopping any running tween first lets a reversed request replace it instead of two
		// tweens writing alpha at once. Enabling the renderer up front makes the fade-in visible.
		iTween.Stop(tweening_GO);
		footerOverlay_Sprite.renderer.enabled = true;
		iTween.ValueTo(this.tweening_GO, iTween.Hash(
			"from", isBlock ? 0f : 1f,
			"to", isBlock ? 1f : 0f,
			"time", .2f,
			"onupdate", (System.Action<object>) ((newVal) => {
				// Overlay alpha is scaled by 0.7. At newVal 0.5 the alpha is 0.35, and when
				// blocking, badges are darkened to 1 - 0.5 * 0.5 = 0.75; when unblocking, they are
				// set to 1 on every update.
				footerOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal * .7f);
				float darkPercentage = 1;
				if (isBlock) {
					darkPercentage = 1 - (float)newVal * .5f;
				}
				foreach (GameObject item in badges) {
					item.GetComponent<Badge>().Darken(darkPercentage);
				}
			}),
			"oncomplete", (System.Action<object>) ((newVal) => {
				// The renderer is hidden only when alpha is exactly 0, which is the unblock
				// direction.
				if (footerOverlay_Sprite.color.a == 0) {
					footerOverlay_Sprite.renderer.enabled = false;
				}

				//Disable Footer Buttons
				menuButtons.WorldMap_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Inventory_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Shop_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Social_Btn.gameObject.SetActive(!isBlock);
				menuButtons.Team_Btn.gameObject.SetActive(!isBlock);
			})
		));
	}
	#region FORCE UI ANIMATION

	public static bool isShownUI = false;

	/// <summary>
	/// Starts both exit animations and returns a fixed 0.5 s, which _WalkOutUI waits before calling
	/// onComplete.
	/// </summary>
	public static float WalkOutUI()
	{
		WalkOutFooter();
		WalkOutHeader();
		isShownUI = false;
		return 0.5f;
	}
	IEnumerator _WalkOutUI(System.Action onComplete)
	{
		yield return new WaitForSeconds(WalkOutUI());
		onComplete();
		// isShownUI is set again after onComplete. An onComplete that walks the UI back in would
		// therefore finish with isShownUI false.
		isShownUI = false;
	}
	public static void WalkOutUI(System.Action onComplete)
	{
		// When the header is inactive in the hierarchy, no animation starts and onComplete runs
		// immediately in the same call.
		if (GetHeader ().gameObject.activeInHierarchy) {
			_instance.StartCoroutine(_instance._WalkOutUI(onComplete));
		}
		else
		{
			onComplete();
		}
	}

	public static float OnEnterUI()
	{
		isShownUI = true;
		WalkInHeader();
		WalkInFooter();
		return 0.5f;
	}
	/// <summary>
	/// Sets isShownUI, then OnEnterUI() inside the coroutine sets it again and starts the
	/// animations; onComplete runs 0.5 s later.
	/// </summary>
	public static void OnEnterUI(System.Action onComplete)
	{
		isShownUI = true;
		_instance.StartCoroutine(_instance._OnEnterUI(onComplete));
	}
	IEnumerator _OnEnterUI(System.Action onComplete)
	{
		yield return new WaitForSeconds(OnEnterUI());
		onComplete();
	}

	/// <summary>
	/// Both header and footer exits disable every menu button, so either one alone stops footer
	/// taps.
	/// </summary>
	public static float WalkOutHeader()
	{
		_instance.menuLayerHeader.OnExit();
		_instance._DisableButton();
		isShownUI = false;
		return 0.5f;
	}

	public static float WalkOutFooter()
	{
		_instance.menuLayerFooter.OnExit();
		_instance._DisableButton();
		isShownUI = false;
		return 0.5f;
	}

	/// <summary>
	/// Enables the buttons at once, while WalkInFooter enables them only after its wait. In
	/// OnEnterUI they are therefore usable before the footer finishes entering.
	/// </summary>
	public static float WalkInHeader()
	{
		isShownUI = true;
		_instance.menuLayerHeader.OnEnter();
		_instance._EnableButton();
		return 0.5f;
	}
	public static float WalkInFooter(System.Action onComplete = null)
	{
		isShownUI = true;
		_instance.StartCoroutine(_instance._WalkInFooter(onComplete));
		return 0.5f;
	}
	IEnumerator _WalkInFooter(System.Action onComplete)
	{
		// WalkInFooter has already returned 0.5 by now. Buttons and onComplete wait for the
		// duration that menuLayerFooter.OnEnter returns, which can differ from 0.5.
		yield return new WaitForSeconds(menuLayerFooter.OnEnter());
		_EnableButton();
		if (onComplete != null) {
			onComplete();
		}
	}

	/// <summary>
	/// No animation: the header and footer jump into place and the buttons change straight away.
	/// </summary>
	public static void ForceInUI()
	{
		isShownUI = true;
		_instance.menuLayerFooter.ForceIn();
		_instance.menuLayerHeader.ForceIn();
		_instance._EnableButton();
	}

	public static void ForceOutUI()
	{
		isShownUI = false;
		_instance.menuLayerFooter.ForceOut();
		_instance.menuLayerHeader.ForceOut();
		_instance._DisableButton();
	}

	/// <summary>
	/// Sets each Button's enable flag, which is separate from the GameObject active state that
	/// _BlockFooter changes. Preferences_Btn is included here, though _BlockFooter leaves it
	/// untouched.
	/// </summary>
	void _DisableButton(){
		menuButtons.Team_Btn.enable = false;
		menuButtons.Inventory_Btn.enable = false;
		menuButtons.WorldMap_Btn.enable = false;
		menuButtons.Shop_Btn.enable = false;
		menuButtons.Social_Btn.enable = false;
		menuButtons.Preferences_Btn.enable = false;
	}

	void _EnableButton(){
		menuButtons.Team_Btn.enable = true;
		menuButtons.Inventory_Btn.enable = true;
		menuButtons.WorldMap_Btn.enable = true;
		menuButtons.Shop_Btn.enable = true;
		menuButtons.Social_Btn.enable = true;
		menuButtons.Preferences_Btn.enable = true;
	}

	#endregion

}
