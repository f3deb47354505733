/*
 * Builds the quest menu list with three entries (rewards, missions, shop). Each entry shows a
 * new-item marker taken from the user's runtime flags. On tap, an entry clears its flag, fetches
 * the reward list for its quest type through GetRewardList, and then switches to the social reward
 * view. The scroll position lives in a static field that outlasts any instance and is restored on
 * each Setup. In tutorial mode, ShouldEnterScene shows the reward-tab guide and OnItemTapped
 * dismisses it and advances the tutorial.
 */
using UnityEngine;
using TOS;

public class Quest_Menu_View  : ListView
{
	public Quest_Menu_View ()
	{
	}
	
	/// <summary>
	/// Shared by every instance. The list's scroll callback writes it and Setup reads it back, so
	/// reopening the menu returns to the last scroll offset until ResetStoredPosition sets it to 0.
	/// </summary>
	static float _storedPosition = 0;
	
	public override void WillEnter ()
	{
		base.WillEnter ();
	}
	
	public static void ResetStoredPosition ()
	{
		_storedPosition = 0f;
	}

	//------------<setUp>
	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		
		_titleName = Locale.t ("MENU_43");
		
		ListViewAdapter adapter = new ListViewAdapter ();

		//----------<Reword>---------
		Debug.Log("Current Game.runtimeData.user.newRewardIcon = " 
		          + Game.runtimeData.user.newRewardIcon
		          + " Game.runtimeData.user.newMissionIcon = " + Game.runtimeData.user.newMissionIcon
		          + "Game.runtimeData.user.newShopIcon = "  + Game.runtimeData.user.newShopIcon);
		//----------<RewardIcon>---------
		int userNewIconCount = 0;
		// The count passed to each entry is -100 when that entry's new flag is set and 0
		// otherwise. The mission and shop blocks below set both values explicitly, so the previous
		// entry's value never carries over.
		if(Game.runtimeData.user.newRewardIcon){userNewIconCount = -100;}
		adapter.Add (
		    new ScrollMenuOptionWithIcon.Content (
			Locale.t ("LABEL_58"), MenuIcon.IconType.REWARD, false, userNewIconCount),
			() => { // <-------Click Callback
			ViewController.SwitchView (() => {
				// The flag is cleared inside the switch callback before the fetch is started, not
				// in the fetch's completion callback.
				Game.runtimeData.user.newRewardIcon = false;
				GetRewardList (QuestType.REWARD, () => {
					// Stored before the switch, so the value is already set when SOCIAL_REWARD is
					// entered.
					Game.runtimeData.gotoRewardFrom = viewIdentifier;
					ViewController.SwitchView (ViewIndex.SOCIAL_REWARD);
				});
			});
		}
		);
		
		//----------<MissionIcon>---------
		if(Game.runtimeData.user.newMissionIcon){
			userNewIconCount=-100;
		}else{
			userNewIconCount=0;
		}
		
		adapter.Add (
			new ScrollMenuOptionWithIcon.Content (
				Locale.t ("LABEL_TC_108"), MenuIcon.IconType.REWARD_MISSION, false, userNewIconCount),
			() => { // <-------Click Callback
				ViewController.SwitchView (() => {
					Game.runtimeData.user.newMissionIcon = false;
					GetRewardList(QuestType.MISSION, () => {
						Game.runtimeData.gotoRewardFrom = viewIdentifier;
						ViewController.SwitchView(ViewIndex.SOCIAL_REWARD);
					});
				});
			}
			);
		
		//----------<ShopIcon>---------
		if(Game.runtimeData.user.newShopIcon){
			userNewIconCount = -100;
		}else{
			userNewIconCount = 0;
		}
		adapter.Add (
			new ScrollMenuOptionWithIcon.Content (
				Locale.t ("LABEL_TC_109"), MenuIcon.IconType.REWARD_SHOP, false, userNewIconCount),
			() => { // <-------Click Callback
				ViewController.SwitchView (() => {
					Game.runtimeData.user.newShopIcon = false;
					GetRewardList(QuestType.PROMOTION, () => {
						Game.runtimeData.gotoRewardFrom = viewIdentifier;
						ViewController.SwitchView(ViewIndex.SOCIAL_REWARD);
					});
				});

			}
			);

		listPrefab = ListPrefab.Create
		(
			transform,(float position) => _storedPosition = position
		);
		listPrefab.Setup (adapter, Core.globalPrefab.ScrollMenuOptionWithIcon
		                 ,_storedPosition, null);		
		
	}
	//-----<EndSetUp>

	public static void GetRewardList(QuestType questType, System.Action onComplete){
		// The quest type is stored in runtime data and is also passed as the last argument to
		// Game.GetRewardList.
		Game.runtimeData.questType = questType;
		Game.GetRewardList( () => {
			Watchdog.Log("GetRewardList Complete: shop_list");
			
			
			// clear new_reward number
			Game.runtimeData.user.newReward = 0;

			// set icong
			Game.runtimeData.rewardDisplayType = RewardDisplayType.BASIC;
			// UserInfoUpdated runs after the reward count is cleared and the display type reset,
			// so it sees both changes. The caller's onComplete runs last and is skipped when null.
			Game.UserInfoUpdated();
			
			if(onComplete!=null){
				onComplete();
			}
		},null,questType);
		
	}


	//----<Back Press>-----
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		
		// The gift-box flag is consumed here, so a later back press from this view goes to the
		// social menu instead.
		if (Game.runtimeData.enterFromGiftBox) {
			Game.runtimeData.enterFromGiftBox = false;
			ViewController.SwitchView (ViewIndex.WORLDMAP_WORLD_MAP);
		} else {
			ViewController.SwitchView (ViewIndex.SOCIAL_MENU);
		}
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		// Only the PHASE5_SELECT_REWARD_TAB step reacts to a tap, removing the mask and arrow made
		// by SetupTutorial before continuing the tutorial. The click sound and the temporary
		// button disable below run for every tap.
		if (Game.tutorialMode)
			if (TutorialController.currentStep == TutorialController.Step.PHASE5_SELECT_REWARD_TAB) {
				MenuLayer.KillTutorMask ();
				if (Arrow.instance != null)
				Arrow.instance.Kill ();
				// For reward tab
				TutorialController.Continue ();
			}
		
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
		StartCoroutine (PresetDialog.tempDisableButton (listOption));
	}

	public override bool ShouldEnterScene ()
	{	
		// The tutorial dialog is built before the base decision on entering the scene is returned.
		if (Game.tutorialMode) {
			SetupTutorial ();
		}
        
		return base.ShouldEnterScene ();
	}
	
	public override void SetupTutorial ()
	{
		DialogBuilder dialogBuilder;
		// Only one tutorial step is handled here; any other step shows nothing.
		switch (TutorialController.currentStep) {
		case TutorialController.Step.PHASE5_SELECT_REWARD_TAB:
		// For reward tab
			Owl.Create (false);
			dialogBuilder = new DialogBuilder ();
			dialogBuilder.SetTitle (Locale.t ("TUTORIAL_TC_35"));
			dialogBuilder.AddButton (Locale.t ("LABEL_OK"), () => {
				Owl.instance.Kill ();
				// Any existing arrow is killed before a new one is created pointing up at an
				// offset from the dialog layer. A menu mask is then laid over the area given by
				// the Rect.
				if (Arrow.instance != null)
				Arrow.instance.Kill ();
				// For reward tab
				Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (300, -330, -200), Arrow.direction.UP);
				Arrow.instance.PlayAnimation ();
				Common.CreateGameMenuMask (new Rect (0, 230, 600, 100));
			});
			dialogBuilder.Show (true);
			break;
		}
	}
}
