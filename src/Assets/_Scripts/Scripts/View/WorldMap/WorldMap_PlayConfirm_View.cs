/*
 * Confirms the team and helper before a floor starts, then launches gameplay. On entry it lays out
 * five team-slot icons and one helper icon from the GameObject pool in
 * Game.runtimeData.teamCardsPool, using indices 0–4 for slots and 5 for the helper, and hooks the
 * five room tabs to SwitchTeamRoom. SwitchTeamRoom selects a room, and LoadDeck then fills the
 * slots, the leader and helper skill texts and the cost display. The right button checks the team
 * and either shows what is wrong or starts the floor. The panel slides between startPositionX and
 * targetPositionX on enter and exit.
 */
using UnityEngine;
using TOS;
using System.Linq;

public class WorldMap_PlayConfirm_View : View
{
	public GameObject playConfirmUI_GO;
	private float posX;
	public float startPositionX;
	public float targetPositionX;
	public Transform teamRoot;
	public GridViewDataCardIcon helperItem;
	
	public TapButton[] teamRooms;
	
	/// <summary>
	/// Five slot icons borrowed from the shared pool and re-parented to teamRoot on each entry.
	/// </summary>
	GridViewDataCardIcon[] teamItems = new GridViewDataCardIcon[5];
	/// <summary>
	/// -1 means no room has been shown yet; SwitchTeamRoom uses this to skip the click sound on the
	/// first switch.
	/// </summary>
	int _currentTeamIndex = -1;

	public tk2dSprite spriteTexture;
	string _tab1SpriteName = "tab_1";
	string _tab2SpriteName = "tab_2";
	string _tab3SpriteName = "tab_3";
	string _tab4SpriteName = "tab_4";
	string _tab5SpriteName = "tab_5";
	/// <summary>
	/// Sprite ids of tab_1 to tab_5, resolved on each entry; ChangeTab indexes this by room.
	/// </summary>
	int[] _tab_IDs = new int[5];
	
	public TextContent mySkillName;
	public TextContent mySkillDesc;
	public TextContent friendSkillName;
	public TextContent friendSkillDesc;
	
	public GameObject p_Chain;
	
	public TextContent maxCost_TC;
	public TextContent currentCost_TC;
	

	public override void Setup( View.ViewData data = null )
	{
		base.Setup( data );
		_titleName = Locale.t( "MENU_20" );
		_rightBtnName = Locale.t( "MENU_21" );
	}

	/// <summary>
	/// Pooled icons go to MoveViewToCacheObjectsArea before this view goes away, because the pool
	/// in Game.runtimeData is reused on the next entry.
	/// </summary>
	public void OnDestroy()
	{
        foreach(var item in teamItems)
        {
            if(item != null)
            {
                ViewController.MoveViewToCacheObjectsArea(item);
            }
        }
		
		if ( helperItem != null )
			ViewController.MoveViewToCacheObjectsArea(helperItem);
	}

	public override bool ShouldEnterScene()
	{
		if ( Game.runtimeData.user.inventory.isFull ) {
			new InventoryRequire(() => {
				ViewController.SwitchView( viewIdentifier );
			});
			return false;
		}
		
		// On cost-limited floors the left menu button is shown with the floor's maximum team cost;
		// on other floors it is hidden.
		if ( Game.runtimeData.currentFloor.isLimitedCost ) {
			maxCost_TC.Text = Game.runtimeData.currentFloor.maxTeamCost.ToString();
			menuBtn_L.gameObject.SetActive(true);
		}
		else {
			menuBtn_L.gameObject.SetActive(false);
		}
		
		teamRooms[0].onTap += () => {
			SwitchTeamRoom(0);
		};
		teamRooms[1].onTap += () => {
			SwitchTeamRoom(1);
		};
		teamRooms[2].onTap += () => {
			SwitchTeamRoom(2);
		};
		teamRooms[3].onTap += () => {
			SwitchTeamRoom(3);
		};
		teamRooms[4].onTap += () => {
			SwitchTeamRoom(4);
		};
		
		posX = 0f;
		for ( int i = 0; i < 5; i++ ) {
			// The pool only grows until it holds five entries; existing entries are reused and
			// reset to an empty icon.
			if ( Game.runtimeData.teamCardsPool.Count < 5 ){
				Game.runtimeData.teamCardsPool.Add(Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject);
			}
			
			teamItems[i] = Game.runtimeData.teamCardsPool[i].GetComponent<GridViewDataCardIcon>();
			teamItems[i].transform.parent = teamRoot;
			teamItems[i].transform.localPosition = new Vector3( posX, 0, 0 );
			teamItems[i].Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			// Slots sit 105 apart, so after the loop posX is 525, and SwitchTeamRoom places the
			// helper icon at x 529.
			posX += 105f;
		}
		// A sixth pooled icon, at index 5, is kept for the helper.
		if ( Game.runtimeData.teamCardsPool.Count < 6 ){
			Game.runtimeData.teamCardsPool.Add(Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject);
		}
		_tab_IDs[0] = spriteTexture.GetSpriteIdByName(_tab1SpriteName);
		_tab_IDs[1] = spriteTexture.GetSpriteIdByName(_tab2SpriteName);
		_tab_IDs[2] = spriteTexture.GetSpriteIdByName(_tab3SpriteName);
		_tab_IDs[3] = spriteTexture.GetSpriteIdByName(_tab4SpriteName);
		_tab_IDs[4] = spriteTexture.GetSpriteIdByName(_tab5SpriteName);
		
		mySkillName.Text = string.Empty;
		mySkillDesc.Text = string.Empty;
		friendSkillName.Text = string.Empty;
		friendSkillDesc.Text = string.Empty;
		
		// Rooms from user.teamRoom up to 4 are locked and get a chain; e.g. teamRoom 3 puts chains
		// on tabs 3 and 4.
		for ( int i = Game.runtimeData.user.teamRoom; i < 5; i++ ) {
			GameObject go = Instantiate( p_Chain ) as GameObject;
			go.transform.parent = teamRooms[i].transform;
			go.transform.localPosition = Vector3.zero + new Vector3( 60, 5, -10 );
		}
		
		// Reset so the first SwitchTeamRoom plays no sound.
		_currentTeamIndex = -1;
		SwitchTeamRoom(Game.runtimeData.currentTeamIndex);

		return base.ShouldEnterScene();
	}
	
	public override float OnEnter()
	{
		// Snaps the panel to startPositionX and slides it to targetPositionX over 0.2 s.
		playConfirmUI_GO.transform.localPosition = new Vector3(startPositionX, playConfirmUI_GO.transform.localPosition.y, playConfirmUI_GO.transform.localPosition.z);
		iTween.MoveTo(playConfirmUI_GO, iTween.Hash("x", targetPositionX, "islocal", true, "time", 0.2f));
		
		return base.OnEnter();
	}
	
	public override void OnEnterDidFinish()
	{
		if ( Game.tutorialMode )
		{
			SetupTutorial();
		}
		
		
		base.OnEnterDidFinish();
	}
	
	public override float OnExit()
	{
		// Stops any unfinished entry slide and snaps to targetPositionX so the exit slide covers
		// the full distance; returning 0.2 matches the tween time.
		iTween.Stop(playConfirmUI_GO);
		playConfirmUI_GO.transform.localPosition = new Vector3(targetPositionX, playConfirmUI_GO.transform.localPosition.y, playConfirmUI_GO.transform.localPosition.z);
		iTween.MoveTo(playConfirmUI_GO, iTween.Hash("x", startPositionX, "islocal", true, "time", 0.2f));
		base.OnExit();
		return 0.2f;
	}
	
	public void SwitchTeamRoom( int index )
	{
		// A tap on a room at or above user.teamRoom plays the block sound and changes nothing.
		if ( index < Game.runtimeData.user.teamRoom )   //該房間有開啟
		{
			if ( _currentTeamIndex != -1 ) {   //剛進來的時候不要發音效
				AudioController.sfx.Play( SfxId.MENUOPTION_CLICK );
			}
			
			Game.SetCurrentTeamIndex(index);
			_currentTeamIndex = index;
            
            LoadDeck(Game.runtimeData.currentTeamIndex);
            
            // The helper icon sits after the last slot and shows the selected helper's card with
            // level and CD text.
            helperItem = Game.runtimeData.teamCardsPool[5].GetComponent<GridViewDataCardIcon>();
            helperItem.transform.parent = teamRoot;
            helperItem.transform.localPosition = new Vector3(posX + 4, -30, 0);
            DataCardIcon data = new DataCardIcon(Game.runtimeData.currentSelectedHelper.helperCard);
            data.SetInitAction((DataCardIcon tdata, GridViewDataCardIcon prefab) => {
				prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
				prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
			});
			
			_SetHelperSkill(Game.runtimeData.currentSelectedHelper.helperCard);
			
            helperItem.Init(data);
            
            ChangeTab(index);
		}
		else {
			AudioController.sfx.Play( SfxId.MENUITEM_BLOCK );
		}
	}
	
	/// <summary>
	/// Slots are filled from Game.runtimeData.currentTeam, in the order its cards collection yields
	/// values. A slot with a null card, or past the card count so that ToArray()[i] throws, is
	/// shown empty with tap and hover off; e.g. a team of 3 cards leaves slots 3 and 4 empty. With
	/// no cards the loop is skipped.
	/// </summary>
	private void LoadDeck(int teamIndex)
	{
        Team team = Game.runtimeData.currentTeam;
        
        if (team.cards.Count > 0)
        {
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    if (team.cards.Values.ToArray()[i] != null)
                    {
                        DataCardIcon data = new DataCardIcon(team.cards.Values.ToArray()[i]);
		                data.SetInitAction((DataCardIcon tdata, GridViewDataCardIcon prefab) => {
			                prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
			                prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
		                });
		                teamItems[i].Init(data);
                        teamItems[i].enable = true;
                        teamItems[i].enableHover = true;
                    }
                    else
                    {
                        DataCardIcon data = new DataCardIcon(DataCardIcon.Type.NONE, 0);
                        teamItems[i].Init(data);
                        teamItems[i].enable = false;
                        teamItems[i].enableHover = false;
                    }
                }
                catch
                {
                    DataCardIcon data = new DataCardIcon(DataCardIcon.Type.NONE, 0);
                    teamItems[i].Init(data);
                    teamItems[i].enable = false;
                    teamItems[i].enableHover = false;
                }
            }
        }
		_SetLeaderSkill(Game.runtimeData.currentTeam.leaderCard);
		
		
		_SetHelperSkill(Game.runtimeData.currentSelectedHelper.helperCard);
		
		// On cost-limited floors the current cost turns red when it exceeds the floor maximum,
		// e.g. 42 against a limit of 40.
		if ( Game.runtimeData.currentFloor.isLimitedCost ) {
			currentCost_TC.Text = Game.runtimeData.currentTeam.totalCost.ToString();
			if ( Game.runtimeData.currentTeam.totalCost > Game.runtimeData.currentFloor.maxTeamCost ) {
				currentCost_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
			}
			else {				
				currentCost_TC.removeSharedMaterial();
			}
		}
		
	}
	
	public void ChangeTab (int i)
	{
		try
		{
			// An index outside the five tabs throws and falls back to tab_1.
			spriteTexture.spriteId = _tab_IDs[i];
		}
		catch
		{
			spriteTexture.spriteId = _tab_IDs[0];
		}
	}
	
	public override void BackPressed()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_HELPER_SELECTION);
		AudioController.sfx.Play( SfxId.BACK_PRESS );
		base.BackPressed();
	}
	
	public override void RightPressed()
	{
		// Checks run in order and the first failure wins: no leader, over the floor's cost limit,
		// then over the user's teamSize; only a team that passes all three starts the floor.
		if ( Game.runtimeData.currentTeam.leaderCard == null ) {
			new DialogBuilder(Locale.t("DIALOG_58")).Show();
		}
		else if ( Game.runtimeData.currentFloor.isLimitedCost && Game.runtimeData.currentTeam.totalCost > Game.runtimeData.currentFloor.maxTeamCost ) {
			new DialogBuilder()
			.SetTitle(Locale.t("DIALOG_216"))
			.SetMessage(Locale.t("DIALOG_217", "@num", Game.runtimeData.currentFloor.maxTeamCost))
			.AddButton(Locale.t("LABEL_OK"))
			.Show();
		}
		else if ( Game.runtimeData.currentTeam.totalCost > Game.runtimeData.user.teamSize ) {
			PresetDialog.Create.PlayConfirm_Out_Of_Team_Cost(() => {
				ViewController.SwitchView(ViewIndex.TEAM_TAB_TEAM);
			}).Show();   //标签换成w team tab
		}
		else {
			ViewController.SwitchView( () => { 
				// Clearing onTap stops further taps on the right button from starting entry again.
				menuBtn_R.onTap = null;
				Game.runtimeData.enterGameplayLoadingFlag = true;
				Game.NetworkWaiting();
				// The first tutorial gameplay starts at once, with no sync request.
				if ( Game.tutorialMode && TutorialController.currentStep == TutorialController.Step.PHASE1_GAMEPLAY ) {   //如果是初始新手教程的话
					// Resetting the helper list's stored scroll position makes the next visit to
					// helper selection start at the top.
					WorldMap_HelperSelection_View._storedPosition = 0.0f;
					Core.gamePlayDataReady = true;
					Core.GamePlayEnter();
				}
				else {
                    // Gameplay data stays marked not ready until the EnterCurrentFloor callback
                    // sets it; GamePlayEnter is called right after EnterCurrentFloor without
                    // waiting for that callback.
                    Core.gamePlayDataReady = false;
					TencentLoginData data = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_ENTER_CURRENT_FLOOR);
					if (data != null)
					{
						Game.EnterCurrentFloor(()=>{
							WorldMap_HelperSelection_View._storedPosition = 0.0f;
							Core.gamePlayDataReady = true;
						}, data);
						Core.GamePlayEnter();
					}
					else
					{
						// When no sync data comes back, GamePlayEnter is stored in successAction
						// and the token is refreshed.
						TencentManager.successAction = () =>{
							Core.GamePlayEnter();
						};
						TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_ENTER_CURRENT_FLOOR);
					}
				}

			});

		}
		
		base.RightPressed();
	}
	
	void _SetLeaderSkill (Card card)
	{
		if ( card != null && card.leaderSkill != null ) {			
			mySkillName.Text = Locale.t("LABEL_15_1", "@name", card.leaderSkill.name);
			mySkillDesc.Text = card.leaderSkill.description;
		}
		else {
			mySkillName.Text = string.Empty;
			mySkillDesc.Text = string.Empty;
		}
	}
	
	void _SetHelperSkill (Card card)
	{
		// An anonymous helper (anonymous == 1) shows its skill name, if it has one, but DIALOG_76
		// in place of the description, both in the red material.
		if (Game.runtimeData.currentSelectedHelper.anonymous == 1) {
            friendSkillName.Text = ( card != null && card.leaderSkill != null ) ? Locale.t("LABEL_15_1", "@name", card.leaderSkill.name) : string.Empty;
			friendSkillDesc.Text = Locale.t("DIALOG_76");
			friendSkillName.SetSharedMaterial(PresetAnimation.redBeatText_M);
			friendSkillDesc.SetSharedMaterial(PresetAnimation.redBeatText_M);
        }
        else if ( card != null && card.leaderSkill != null ) {
			friendSkillName.removeSharedMaterial();
			friendSkillDesc.removeSharedMaterial();
            friendSkillName.Text = Locale.t("LABEL_15_1", "@name", card.leaderSkill.name);
			friendSkillDesc.Text = card.leaderSkill.description;
		}
		else {
			friendSkillName.Text = string.Empty;
			friendSkillDesc.Text = string.Empty;
		}
	}

	/// <summary>
	/// This view's tutorial only ever sets Arrow.instance, so only that arrow is killed here.
	/// </summary>
	public override bool ShouldExitScene()
	{
		// 不關掉箭頭庫存就會爆了
		if( Arrow.instance != null )
			Arrow.instance.Kill();

		return base.ShouldExitScene();
	}


	public override void SetupTutorial()
	{
		switch(TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE2_PLAY_CONFIRM:
		case TutorialController.Step.PHASE6_CONFIRM_FLOOR:
			// Both steps mask the same rectangle and point a down arrow at it; the arrow's x of
			// 535 is 430 + 210 / 2, the rectangle's horizontal midpoint.
			Common.CreateGameMenuMask(new Rect(430, 747, 210, 85));
			onSwitchingView += () => {
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;			
			};
			Arrow.instance = Arrow.Create( MenuLayer.dialogLayer_T.position + new Vector3(535, -747, -200) ,Arrow.direction.DOWN);
			Arrow.instance.PlayAnimation();
			TutorialController.Continue();
			break;
		}
	}
}
