/*
 * Shows the player's claimable rewards as a sorted, scrollable list and claims the one that is
 * tapped after a confirmation dialog. ShouldEnterScene builds the list from
 * Game.runtimeData.rewards and records whether it held a single reward. A tap checks inventory and
 * stamina, then on OK claims the reward inside a view switch, either at once with sync data or
 * later through a callback stored before a token refresh. Both paths hand the result to the same
 * per-type dispatch, and that dispatch plays an animation and then leaves the view or reloads the
 * list. A static scroll offset carries the list position across these reloads until
 * ResetStoredPosition clears it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Social_Reward_View : ListView
{
	/// <summary>
	/// True when the list held exactly one reward on entry. After a claim it decides whether to
	/// leave the screen, since nothing is left, or to reload the list and come back.
	/// </summary>
	bool _lastReward;
	public Social_Reward_View() : base() {}

	/// <summary>
	/// Static, so the scroll offset outlives each view instance. The list callback keeps it
	/// current, and a reload after a claim restores the same place.
	/// </summary>
	static float _storedPosition = 0;

	public static void ResetStoredPosition () {
		_storedPosition = 0f;
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);

		// The diamond display type takes precedence over quest type. If questType matches none of
		// the three cases, _titleName keeps whatever base.Setup left in it.
		if (Game.runtimeData.rewardDisplayType == RewardDisplayType.DIAMOND_REWARD) {
			_titleName = Locale.t("LABEL_TC_35"); //獎勵禮物
		}
		else {
			switch (Game.runtimeData.questType) {
			case QuestType.MISSION:
				_titleName = Locale.t("LABEL_TC_108"); // 任務獎勵
				break;
			case QuestType.PROMOTION:
				_titleName = Locale.t("LABEL_TC_109"); // 活動獎勵
				break;
			case QuestType.REWARD:
				_titleName = Locale.t("MENU_43"); // 好友公會獎勵
				break;
			}
		}

	}

	public override bool ShouldEnterScene()
	{
		var rewards = Game.runtimeData.rewards;

		// With no rewards the view does not enter at all. Returning false blocks the scene, and
		// the dialog's only button goes to backView.
		if (rewards.Count <= 0){
			var builder = new DialogBuilder();
			builder.SetMessage(Locale.t("DIALOG_57"));
			builder.AddButton(Locale.t("LABEL_BACK"),()=>{
				ViewController.SwitchView(backView);
			});
			builder.Show();
			return false;
		}

		ListViewAdapter adapter = new ListViewAdapter();

		// Taken from the raw count before sorting.
		_lastReward = rewards.Count == 1;

		// The adapter receives the rewards in this sorted order, so it is the order the rows
		// appear in.
		rewards = Game.GetSortedReward(rewards,Game.runtimeData.rewardDisplayType);

		foreach (var reward in rewards) {
			adapter.Add (reward);
		}
	
		listPrefab = ListPrefab.Create (transform, (position) => {
			_storedPosition = position;
		});
		listPrefab.Setup(adapter,Core.globalPrefab.ScrollMenuOptionReward, _storedPosition);

		if (Game.tutorialMode) {
			SetupTutorial ();
		}

		return base.ShouldEnterScene();
	}

	/// <summary>
	/// Returns to the view recorded in gotoRewardFrom, and falls back to the quest menu when that
	/// field is EMPTY_VIEW.
	/// </summary>
	ViewIndex backView {
		get{
			if (Game.runtimeData.gotoRewardFrom != ViewIndex.EMPTY_VIEW) {
				return Game.runtimeData.gotoRewardFrom;
			}
			return ViewIndex.QUEST_MENU;
		}
	}

	public override void BackPressed()
	{
		ViewController.SwitchView(backView);

		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

		base.BackPressed ();

	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		// A tap during this tutorial step removes the mask and arrow that SetupTutorial put up.
		if (TutorialController.currentStep == TutorialController.Step.PHASE5_REWARD) {
			MenuLayer.KillTutorMask ();
			if (Arrow.instance != null)
				Arrow.instance.Kill ();
		}

		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

		var _reward = (Reward)data;

		// Cards and lucky draws need inventory room. When the inventory is full, InventoryRequire
		// is shown with a callback that returns to this view, and nothing is claimed.
		if (_reward.rewardType == Reward.Type.CARD || _reward.rewardType == Reward.Type.LUCKYDRAW) {
			if (Game.runtimeData.user.inventory.isFull) {
				new InventoryRequire(()=>{
					ViewController.SwitchView(viewIdentifier);
				});
				return;
			}
		}

		// Recovery is refused while stamina is already at its maximum. The dialog has only an OK
		// button with no action, so the reward stays unclaimed.
		if (_reward.rewardType == Reward.Type.RECOVERY && Game.runtimeData.user.currentStamina == Game.runtimeData.user.maxStamina) {			
			var builder2 = new DialogBuilder();
			builder2.SetMessage(Locale.t("DIALOG_31"));
			builder2.AddButton(Locale.t("LABEL_OK"), null);
			builder2.Show();
			return;
		}

		var turn = new DialogBuilder();
		turn.SetTitle (Locale.t ("DIALOG_136"));
		turn.SetMessage(_reward.message);
		// The dialog shows a copy of the tapped row.
		turn.AddSubView(Object.Instantiate(listOption.gameObject) as GameObject);
		turn.AddButton(Locale.t("LABEL_OK"),()=>{ 
			ViewController.SwitchView(()=>{

				if (Game.tutorialMode) {
					if (Arrow.instance != null)
						Arrow.instance.Kill ();
					MenuLayer.KillTutorMask ();
					TutorialController.Continue();
				}
				// The collection is snapshotted before claiming, so the isNewCard check below
				// compares the drawn card against the collection as it was before the draw.
				Game.runtimeData.storedCollectedMonstersId = new List<int>(Game.runtimeData.user.collectedMonsterIds);
					
				// A non-null result lets the claim proceed immediately with that data. A null
				// result takes the else branch, which shows a not-authorized dialog, stores the
				// reward id and a handler, and requests a token refresh.
				var _tencentLoginData = TencentManager.GetInstance ().RequestSyncData (null, null, TencentManager.STATE_CLAIM_REWARD);

				if (_tencentLoginData != null) {
					//不用登陸

					Game.ClaimReward (_reward.rewardId, (diamondCompensated, pendingDiamond) => {
						// Diamond compensation is checked first, whatever the reward type. A
						// diamond reward plays its animation only when it is not pending, but it
						// calls _ClaimedReward in both cases. A type not listed in this chain gets
						// no animation and no navigation.
						if (diamondCompensated > 0) {
							CutsceneAnimationController.CreateDiamondCompensation (diamondCompensated);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.DIAMOND) {
							if (!pendingDiamond) {
								CutsceneAnimationController.CreateDiamondReward (_reward.rewardValue);							
							} 
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.CARD || _reward.rewardType == Reward.Type.LUCKYDRAW) {
							// This reads lastLuckyDrawCards[0] as filled by the claim. For
							// example, a drawn monster id missing from the snapshot marks the card
							// as new. If this was the only reward, the draw screen later returns
							// to backView; otherwise it returns here.
							Game.runtimeData.isNewCard = !(Game.runtimeData.storedCollectedMonstersId.Contains (Game.runtimeData.lastLuckyDrawCards [0].monsterId));	
							Game.runtimeData.afterLuckyDrawView = _lastReward ? backView : viewIdentifier;

							// The flag stays true unless the first card is BRONZE or NORMAL.
							// isRewardResult is only ever set to true here, and only when more
							// than one card came back.
							Game.runtimeData.isDiamondLuckyDraw = true;
							if (Game.runtimeData.lastLuckyDrawCards [0].rare == Monster.RareType.BRONZE
								|| Game.runtimeData.lastLuckyDrawCards [0].rare == Monster.RareType.NORMAL) 
							{
								Game.runtimeData.isDiamondLuckyDraw = false;
							}
							if (Game.runtimeData.lastLuckyDrawCards.Count > 1) {
								Game.runtimeData.isRewardResult = true;
							}

							// This branch does not call _ClaimedReward. It refreshes the reward
							// list and the user info, then goes to the draw-card view.
							Game.GetRewardList (() => {
								Game.UserInfoUpdated ();
								ViewController.SwitchView (ViewIndex.DRAWCARD_FRIEND_DRAW);
							});
						} else if (_reward.rewardType == Reward.Type.COIN) {
							CutsceneAnimationController.CreateGold (_reward.rewardValue);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.RECOVERY) {
							CutsceneAnimationController.CreateStamina (true);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.FRIENDPOINT) {
							CutsceneAnimationController.CreateFriendPoint (_reward.rewardValue);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.FRIEND_SLOT) {
							CutsceneAnimationController.CreateFriendSlot ();
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.INVENTORY) {
							CutsceneAnimationController.CreateInventory ();
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.RENTAL_HELPER) {
							CutsceneAnimationController.CreateTCHelper ();
							_ClaimedReward ();
						}
					},true,_tencentLoginData);
				} else {
					//需要登陆

					PresetDialog.Create.TencentNotAuthorize (viewIdentifier);
					TencentManager.outsideNum = _reward.rewardId;
					// This handler repeats the direct-path dispatch above and runs once the token
					// refresh completes. Any change to one branch must be mirrored in the other.
					TencentManager.calimRewardAction = (diamondCompensated, pendingDiamond) => {
						if (diamondCompensated > 0) {
							CutsceneAnimationController.CreateDiamondCompensation (diamondCompensated);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.DIAMOND) {
							if (!pendingDiamond) {
								CutsceneAnimationController.CreateDiamondReward (_reward.rewardValue);							
							}
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.CARD || _reward.rewardType == Reward.Type.LUCKYDRAW) {
							Game.runtimeData.isNewCard = !(Game.runtimeData.storedCollectedMonstersId.Contains (Game.runtimeData.lastLuckyDrawCards [0].monsterId));	
							Game.runtimeData.afterLuckyDrawView = _lastReward ? backView : viewIdentifier;

							Game.runtimeData.isDiamondLuckyDraw = true;
							if (Game.runtimeData.lastLuckyDrawCards [0].rare == Monster.RareType.BRONZE
								|| Game.runtimeData.lastLuckyDrawCards [0].rare == Monster.RareType.NORMAL) 
							{
								Game.runtimeData.isDiamondLuckyDraw = false;
							}
							if (Game.runtimeData.lastLuckyDrawCards.Count > 1) {
								Game.runtimeData.isRewardResult = true;
							}

							Game.GetRewardList (() => {
								Game.UserInfoUpdated ();
								ViewController.SwitchView (ViewIndex.DRAWCARD_FRIEND_DRAW);
							});
						} else if (_reward.rewardType == Reward.Type.COIN) {
							CutsceneAnimationController.CreateGold (_reward.rewardValue);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.RECOVERY) {
							CutsceneAnimationController.CreateStamina (true);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.FRIENDPOINT) {
							CutsceneAnimationController.CreateFriendPoint (_reward.rewardValue);
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.FRIEND_SLOT) {
							CutsceneAnimationController.CreateFriendSlot ();
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.INVENTORY) {
							CutsceneAnimationController.CreateInventory ();
							_ClaimedReward ();
						} else if (_reward.rewardType == Reward.Type.RENTAL_HELPER) {
							CutsceneAnimationController.CreateTCHelper ();
							_ClaimedReward ();
						}
					};
					// The refresh starts only after the reward id and the handler are stored, so
					// the handler is in place when the refresh completes.
					TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_CLAIM_REWARD);
				}
			});
		},noIcon:true);
		// The tutorial gets no cancel button, so the player must claim.
		if(!Game.tutorialMode)
			turn.AddButton(Locale.t("LABEL_CANCEL"),null,noIcon:true);
		turn.Show();
	}

	/// <summary>
	/// After a claim with rewards remaining, the list is fetched again for the current quest type
	/// and this view is re-entered. ShouldEnterScene then rebuilds the list at the stored scroll
	/// offset.
	/// </summary>
	void _ClaimedReward(){
		if(_lastReward){
			ViewController.SwitchView(backView);
		}else{
			Quest_Menu_View.GetRewardList(Game.runtimeData.questType,()=>{
				ViewController.SwitchView(ViewIndex.SOCIAL_REWARD);
			});
		}
	}

	/// <summary>
	/// There are two tutorial steps. The reward step masks part of the screen, points an arrow at
	/// it once the owl dialog is dismissed, and on view switch removes the mask and clears
	/// ViewController.waiting. The world-map step shows its dialog, then points and advances the
	/// tutorial.
	/// </summary>
	public override void SetupTutorial()
	{
		switch (TutorialController.currentStep) {
		case TutorialController.Step.PHASE5_REWARD:
			Common.CreateGameMenuMask (new Rect (0f, 230f, 600f, 100f), false);
			Owl.Create ();
			var builder = new DialogBuilder ();
			builder.SetTitle (Locale.t ("TUTORIAL_TC_34"));
			builder.AddButton (Locale.t ("LABEL_OK"), () => {
				Owl.instance.Kill ();
				if (Arrow.instance != null)
					Arrow.instance.Kill ();
				// Any existing arrow is killed first, so only one arrow exists.
				Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (300f, -330f, -200f), Arrow.direction.UP);
				Arrow.instance.PlayAnimation ();
			}, noIcon: true);
			builder.Show(true);
			onSwitchingView += () => {
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};
			break;
		case TutorialController.Step.PHASE5_SELECT_WORLDMAP:
			if (Arrow.instance != null)
				Arrow.instance.Kill ();
			Owl.Create ();
			builder = new DialogBuilder ();
			builder.SetTitle (Locale.t ("TUTORIAL_TC_33"));
			builder.AddButton (Locale.t ("LABEL_OK"), () => {
				Owl.instance.Kill ();
				if (Arrow.instance != null)
					Arrow.instance.Kill ();
				PointAt (new Rect (230f, 780f, 180f, 180f), new Vector3 (320f, -780f, -200f), Arrow.direction.DOWN);	// gone with the view, as the world map's comes
				TutorialController.Continue ();
			}, noIcon: true);
			builder.Show(true);
			break;
		}
	}
		
}
