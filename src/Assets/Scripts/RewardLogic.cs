/*
 * Claims one reward from the game server, then plays the animation or view change that matches the
 * reward type. ClaimReward first refuses card and lucky-draw rewards when the inventory is full,
 * and refuses stamina recovery when stamina is already at maximum. It then snapshots the collected
 * monster ids so that a drawn card can later be judged new. If TencentManager returns sync data,
 * the claim goes straight to Game.ClaimReward. Otherwise a not-authorized dialog is shown, the
 * reward id and a matching completion handler are stored on TencentManager, and a token refresh is
 * started. In both paths onClaimed is called only from inside the completion handler.
 */
using System;
using System.Linq;

public class RewardLogic {
	public RewardLogic() {
	}

	/// <summary>
	/// Created lazily on the first GetInstance call and returned on every later call; the public
	/// constructor still allows separate instances.
	/// </summary>
	private static RewardLogic _instance = null;
	public static RewardLogic GetInstance() {
		if (_instance != null) {
			return _instance;
		}
		_instance = new RewardLogic();

		return _instance;
	}
	/// <summary>
	/// The server claim sends only _rewardId; _rewardValue is used only as the amount shown in the
	/// diamond, coin and friend-point cutscenes. On the early returns for a full inventory or full
	/// stamina, onClaimed is never invoked.
	/// </summary>
	public void ClaimReward(int _rewardId, Reward.Type _rewardType, int _rewardValue, System.Action onClaimed) {
		// check inventory isFull
		if (_rewardType == Reward.Type.CARD || _rewardType == Reward.Type.LUCKYDRAW) {
			if (Game.runtimeData.user.inventory.isFull) {
				// Shows the inventory prompt with an empty callback and stops, so nothing is sent
				// to the server.
				new InventoryRequire(() => {});
				return;
			}
		}
		else if (_rewardType == Reward.Type.RECOVERY && Game.runtimeData.user.currentStamina == Game.runtimeData.user.maxStamina) {
			DialogBuilder builder = new DialogBuilder();
			builder.SetMessage(Locale.t("DIALOG_31"));
			builder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500);
			builder.Show(false);
			return;
		}

		// The copy is taken before the claim so the comparison in the card branch sees the
		// collection as it was before the new card arrived.
		Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();
		// A null result sends control to the not-authorized branch.
		TencentLoginData tcLoginData = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_CLAIM_REWARD);
		if (tcLoginData != null) {
			// Compensation is checked before the reward type. For example, a diamond reward with
			// diamondCompensated of 3 shows only the compensation cutscene. A reward type that no
			// branch matches never calls onClaimed.
			Game.ClaimReward(_rewardId, (int diamondCompensated, bool pendingDiamond) => {
				if (diamondCompensated > 0)
				{
					CutsceneAnimationController.CreateDiamondCompensation(diamondCompensated);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.DIAMOND)
				{
					// When pendingDiamond is true the animation is skipped, but onClaimed still
					// runs.
					if (!pendingDiamond) CutsceneAnimationController.CreateDiamondReward(_rewardValue);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.CARD || _rewardType == Reward.Type.LUCKYDRAW) {
					// Only the first drawn card is checked: it counts as new when its monster id
					// was absent from the snapshot. This needs lastLuckyDrawCards to hold at least
					// one card.
					Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
					Game.runtimeData.afterLuckyDrawView = ViewIndex.WORLDMAP_WORLD_MAP;
					Game.runtimeData.isDiamondLuckyDraw = true;
					// Bronze or normal rarity clears the diamond-draw flag that was set just
					// above.
					if (Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.BRONZE || Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.NORMAL) {
						Game.runtimeData.isDiamondLuckyDraw = false;
					}
					// More than one drawn card marks the result as a multi-reward result.
					if (Game.runtimeData.lastLuckyDrawCards.Count > 1) {
						Game.runtimeData.isRewardResult = true;
					}
					// Here onClaimed waits for the reward list refresh, then for the user info
					// update and the switch to the draw view.
					Game.GetRewardList(() => {
						Game.UserInfoUpdated();
						ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
						onClaimed();
					}, null, QuestType.NONE);
				}
				else if (_rewardType == Reward.Type.COIN)
				{
					CutsceneAnimationController.CreateGold(_rewardValue);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.RECOVERY)
				{
					CutsceneAnimationController.CreateStamina(true);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.FRIENDPOINT)
				{
					CutsceneAnimationController.CreateFriendPoint(_rewardValue);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.FRIEND_SLOT)
				{
					CutsceneAnimationController.CreateFriendSlot();
					onClaimed();
				}
				else if (_rewardType == Reward.Type.INVENTORY)
				{
					CutsceneAnimationController.CreateInventory();
					onClaimed();
				}
				else if (_rewardType == Reward.Type.RENTAL_HELPER)
				{
					CutsceneAnimationController.CreateTCHelper();
					onClaimed();
				}
			}, true, tcLoginData);
		}
		else { //not Authorize
			// The reward id and the completion handler are stored on TencentManager before
			// TC_RefreshToken is started, so both are in place when that flow completes. The
			// handler has the same branches as the one in the authorized path.
			PresetDialog.Create.TencentNotAuthorize(ViewIndex.WORLDMAP_WORLD_MAP);
			TencentManager.outsideNum = _rewardId;
			TencentManager.calimRewardAction = (int diamondCompensated, bool pendingDiamond) => {
				if (diamondCompensated > 0)
				{
					CutsceneAnimationController.CreateDiamondCompensation(diamondCompensated);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.DIAMOND)
				{
					if (!pendingDiamond) CutsceneAnimationController.CreateDiamondReward(_rewardValue);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.CARD || _rewardType == Reward.Type.LUCKYDRAW) {
					Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
					Game.runtimeData.afterLuckyDrawView = ViewIndex.WORLDMAP_WORLD_MAP;
					Game.runtimeData.isDiamondLuckyDraw = true;
					if (Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.BRONZE || Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.NORMAL) {
						Game.runtimeData.isDiamondLuckyDraw = false;
					}
					if (Game.runtimeData.lastLuckyDrawCards.Count > 1) {
						Game.runtimeData.isRewardResult = true;
					}
					Game.GetRewardList(() => {
						Game.UserInfoUpdated();
						ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
						onClaimed();
					}, null, QuestType.NONE);
				}
				else if (_rewardType == Reward.Type.COIN)
				{
					CutsceneAnimationController.CreateGold(_rewardValue);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.RECOVERY)
				{
					CutsceneAnimationController.CreateStamina(true);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.FRIENDPOINT)
				{
					CutsceneAnimationController.CreateFriendPoint(_rewardValue);
					onClaimed();
				}
				else if (_rewardType == Reward.Type.FRIEND_SLOT)
				{
					CutsceneAnimationController.CreateFriendSlot();
					onClaimed();
				}
				else if (_rewardType == Reward.Type.INVENTORY)
				{
					CutsceneAnimationController.CreateInventory();
					onClaimed();
				}
				else if (_rewardType == Reward.Type.RENTAL_HELPER)
				{
					CutsceneAnimationController.CreateTCHelper();
					onClaimed();
				}
			};
			TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_CLAIM_REWARD);
		}
	}
}
