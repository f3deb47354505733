using System.Collections.Generic;
using System.Linq;
using TOS;
using UnityEngine;
using EventType = TOS.EventManager.EventType;
using OBDEZA;

/// <summary>
/// This class manager the timing and the corresponding claim flow of the rewards.
/// 
/// </summary>
public class FixedTimeRewardManager : MonoBehaviour, IManager, IMNotificationObserver
{
	/// <summary>
	/// Both bounds are timestamps on the same clock as Watchdog.GetTimeStamp. The countdown code
	/// treats their differences as seconds.
	/// </summary>
	private int                             _claimStartTime         = 0;            // start time of the claimable period
	private int                             _claimEndTime           = 0;            // end time of the claimable period
	private bool                            _isClaimed              = false;        // flag for claiming reward
	private bool                            _isReady                = false;        // flag for current reward is ready to process
	private int                             _rewardId               = 0;            // the id of the reward (Match API defined)
	private Reward.Type						_rewardType;								// the type of the reward (Match API defined)
	private int                             _rewardValue            = 0;            // the value of the reward (depends on reward type)
	private string                          _rewardNotReadyToClaimMessage;          // the message prompt when reward is not yet claimable

	private float                           _elapsedTime            = 0f;           // elapsed time for refresh checking

	private WorldMap_WorldMap_View          _view                   = null;			// the refrence to world map view
	private WorldMap_FixedTime_Reward		_chestObject			= null;			// the refrence to the chest object

	private static FixedTimeRewardManager _instance = null;

	/// <summary>
	/// Lazily creates the manager as a component on MainController's root object, subscribes it to
	/// the world map enter/exit and login notifications, and resets it with Init. Until
	/// SetupWithTime runs, _isReady stays false and UpdateDisplay draws nothing.
	/// </summary>
	public static FixedTimeRewardManager GetInstance ()
	{
		if (_instance != null)
		{
			return _instance;
		}

		GameObject go = MainController.GetInstance ().GetRoot ();
		// These flags are set on the shared root GameObject, not only on this component.
		go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
		_instance = go.AddComponent<FixedTimeRewardManager> ();
        MNotificationController.Instance().RegisterObserver(_instance, MNotificationIndex.GameFlow_Enter_WorldMap);
        MNotificationController.Instance().RegisterObserver(_instance, MNotificationIndex.GameFlow_Exit_WorldMap);
        MNotificationController.Instance().RegisterObserver(_instance, MNotificationIndex.GameFlow_API_UserLoginCompleted);
        _instance.Init ();
		// GetFlag reports kFlag_UpdateLoop for this logic.
		MainController.GetInstance ().AddLogic (_instance);
		return _instance;
	}

	public static void ReleaseInstance ()
	{
        // Unregistering runs before the null check, so it is also called when no instance exists.
        MNotificationController.Instance().UnregisterObserver(_instance);
		if (_instance != null)
		{
			// Destroy removes only this component; the root GameObject it sits on stays.
			Destroy (_instance);
		}
		_instance = null;
	}

	public System.Type ClassType ()
	{
		return this.GetType ();
	}

	public void SaveAllToDisk ()
	{
		// no-op
	}

	public void LoadAllFromDisk ()
	{
		// no-op
	}

	public void MUpdate (float deltaTime)
	{
        // Subtracting one second instead of resetting keeps the remainder. Frames of 0.6 s give
        // 1.2, one refresh, and 0.2 carried. A single 3.5 s frame refreshes once and carries 2.5,
        // so the next frames refresh each time until it drops below 1.
        _elapsedTime += deltaTime;
        if(_elapsedTime >= 1f)
        {
            UpdateDisplay();
            _elapsedTime -= 1f;
        }
    }

	public MainController.Flag GetFlag ()
	{
		return MainController.Flag.kFlag_UpdateLoop;
	}

    #region Public APIs

    /// <summary>
    /// Check if internal members are ready (set-up)
    /// </summary>
    /// <returns>True if ready</returns>
    private bool IsReady ()
    {
        return _isReady;
    }


    // Init the data/status
    public void Init ()
	{
		_elapsedTime = 0.0f;
		_isReady = false;
	}

	private void Start()
	{
	}

	/// <summary>
	/// setup the timing of the reward and the refrence of the world map view
	/// </summary>
	/// <param name="startTime"></param>
	/// <param name="endTime"></param>
	/// <param name="rewardId">The reward id used in Match API</param>
	/// <param name="rewardType">The reward type of the given reward id</param>
	/// <param name="rewardValue">The reward value of the given reward id</param>
	public void SetupWithTime(int startTime, int endTime, int rewardId, int rewardType, int rewardValue, string rewardName = "")
	{
		_claimStartTime = startTime;
		_claimEndTime = endTime;
		_isClaimed = false;

		_rewardId = rewardId;				
		_rewardType = (Reward.Type)rewardType;
		_rewardValue = rewardValue;

		_isReady = true;
        // Cache the message for user prompt when he/she tap the reward on the world map before the reward claimable start
        System.DateTime startTimeInDateTime = Common.getDateTime(startTime).ToLocalTime();
        System.DateTime endTimeInDateTime = Common.getDateTime(endTime).ToLocalTime();
        Dictionary<string, string> keyValue = new Dictionary<string, string>();
        keyValue.Add("@s1", string.Format("{0:00}", startTimeInDateTime.Hour));
        keyValue.Add("@s2", string.Format("{0:00}", startTimeInDateTime.Minute));
        keyValue.Add("@s3", string.Format("{0:00}", endTimeInDateTime.Hour));
        keyValue.Add("@s4", string.Format("{0:00}", endTimeInDateTime.Minute));
        keyValue.Add("@s5", Reward.GetRewardDetailByType(_rewardType, _rewardValue));
        _rewardNotReadyToClaimMessage = Locale.t("LABEL_TC_113", keyValue);
    }

	/// <summary>
	/// check if the reward is claimable by comparing the current system time and the claimable period
	/// </summary>
	public bool CanClaim()
    {
        if (_isClaimed)
        {
            return false;
		}
		int currentTime = Watchdog.GetTimeStamp();
		if ( (currentTime >= _claimStartTime) && (currentTime <= _claimEndTime) )   // [_claimStartTime, _claimEndTime]
		{
            return true;
        }
        return false;
	}

	/// <summary>
	/// check if the reward is already claimed
	/// </summary>
	public bool IsClaimed()
    {
		return _isClaimed;
	}

	/// <summary>
	/// check if the reward is expired or not
	/// </summary>
	public bool IsExpired()
    {
		// At exactly _claimEndTime the reward is both claimable and expired. UpdateDisplay tests
		// IsExpired first, so the icon is hidden in that second.
		int currentTime = Watchdog.GetTimeStamp();
		if (currentTime >= _claimEndTime)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// check the user prompt message when he/she tap the reward when the reward is not claimable (The reward claimable did't start)
    /// </summary>
    public string GetRewardNotReadyToClaimMessage()
    {
        return _rewardNotReadyToClaimMessage;
    }

	/// <summary>
	/// get the remaining second for the reward is claimable (The reward claimable did't start)
	/// </summary>
	/// <returns></returns>
	public int GetClaimRewardCountDownInSecond ()
    {
		// Never negative; returns 0 from the start time on. A start of 1000 at time 940 gives 60.
		int currentTime = Watchdog.GetTimeStamp();
		if (currentTime <= _claimStartTime)
		{ 
			// the reward is not here claimable
			return (_claimStartTime - currentTime);
		}
		return 0;   // will already claimable
	}

	/// <summary>
	/// get the remaining second for the reward will be expiered
	/// </summary>
	/// <returns></returns>
	public int GetRewardExpireCountDownInSecond ()
    {
		// Never negative; returns 0 once the end time has passed.
		int currentTime = Watchdog.GetTimeStamp();
		if (currentTime <= _claimEndTime)
		{
			// the reward is not expired
			return (_claimEndTime - currentTime);
		}
		return 0;   // expired
	}	

    /// <summary>
    /// mark the reward as claimed
    /// </summary>
    private void _ClaimedReward()
    {
        _isClaimed = true;
    }

    /// <summary>
    /// do the actually claim flow
    /// </summary>
    public void ClaimReward()
	{
		// A full inventory stops card and lucky-draw claims before any request is sent.
		if(_rewardType == Reward.Type.CARD || _rewardType == Reward.Type.LUCKYDRAW)
		{
			if (Game.runtimeData.user.inventory.isFull)
			{
				// Cave-in scenario
				new InventoryRequire (() => {
					return;
				});
				return;
			}
		}
		if(_rewardType == Reward.Type.RECOVERY)
		{
			// Recovery is refused only when stamina is exactly at max. The dialog is shown and
			// nothing is sent.
			if (Game.runtimeData.user.currentStamina == Game.runtimeData.user.maxStamina)
			{
				new DialogBuilder()
					.SetMessage(Locale.t("DIALOG_31"))
					.AddButton( Locale.t("LABEL_OK") )
					.Show(false);
				return;
			}
		}

        // Store the collected monster ids for calculating whether it's new card by lookingup the cached list
        Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();

        TencentLoginData loginDataNow = null;

        loginDataNow = TencentManager.GetInstance().RequestSyncData(null, null, TencentManager.STATE_CLAIM_REWARD);

        // A null result sends the claim down the deferred path in the else branch, which waits on
        // a token refresh.
        if (loginDataNow != null)
        {
            // This handler body is repeated for the deferred path below; a change to one must be
            // made in the other.
            Game.ClaimReward(_rewardId, (diamondCompensated, pendingDiamond) =>
            {
                // Any compensation marks the reward claimed, whatever its type.
                if (diamondCompensated > 0)
                {
                    // The Diamond compensation when user claim the diamond reward but the same diamond are also claimed elsewhere
                    CutsceneAnimationController.CreateDiamondCompensation(diamondCompensated);
                    this._ClaimedReward();
                }
                else
                {
                    if (_rewardType == Reward.Type.DIAMOND)
                    {
                        // A pending diamond skips the animation but still counts as claimed.
                        if (!pendingDiamond)
                        {
                            CutsceneAnimationController.CreateDiamondReward(_rewardValue);
                        }
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.CARD || _rewardType == Reward.Type.LUCKYDRAW)
                    {
                        // Needs at least one entry in lastLuckyDrawCards. Bronze and normal first
                        // cards clear isDiamondLuckyDraw, and more than one card sets
                        // isRewardResult.
                        Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
                        Game.runtimeData.afterLuckyDrawView = ViewIndex.WORLDMAP_WORLD_MAP;
                        Game.runtimeData.isDiamondLuckyDraw = true;
                        if (Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.BRONZE || Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.NORMAL)
                        {
                            Game.runtimeData.isDiamondLuckyDraw = false;
                        }

                        if (Game.runtimeData.lastLuckyDrawCards.Count > 1)
                        {
                            Game.runtimeData.isRewardResult = true;
                        }

                        // For cards the reward is marked claimed only after the reward list
                        // returns and the view has switched. Until then UpdateDisplay still shows
                        // it as claimable.
                        Game.GetRewardList(() =>
                        {
                            Game.UserInfoUpdated();
                            ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
                            this._ClaimedReward();
                        });
					}
					else if (_rewardType == Reward.Type.COIN)
					{
						CutsceneAnimationController.CreateGold(_rewardValue);
						this._ClaimedReward();
					}
					else if (_rewardType == Reward.Type.RECOVERY)
					{
						CutsceneAnimationController.CreateStamina(true);
						this._ClaimedReward();
					}
					else if (_rewardType == Reward.Type.FRIENDPOINT)
					{
						CutsceneAnimationController.CreateFriendPoint(_rewardValue);
						this._ClaimedReward();
					}
					else if (_rewardType == Reward.Type.FRIEND_SLOT)
					{
						CutsceneAnimationController.CreateFriendSlot();
						this._ClaimedReward();
					}
					else if (_rewardType == Reward.Type.INVENTORY)
					{
						CutsceneAnimationController.CreateInventory();
						this._ClaimedReward();
					}
					else if (_rewardType == Reward.Type.RENTAL_HELPER)
					{
						CutsceneAnimationController.CreateTCHelper();
						this._ClaimedReward();
					}
				}
			}, true, loginDataNow); 
        }
        else
        {
            PresetDialog.Create.TencentNotAuthorize(ViewIndex.WORLDMAP_WORLD_MAP);
            // The reward id and the same result handler are parked on TencentManager before
            // TC_RefreshToken starts.
            TencentManager.outsideNum = _rewardId;
            TencentManager.calimRewardAction = (diamondCompensated, pendingDiamond) =>
            {
                if (diamondCompensated > 0)
                {
                    //The Diamond compensation when user claim the diamond reward but the same diamond are also claimed elsewhere.
                    CutsceneAnimationController.CreateDiamondCompensation(diamondCompensated);
                    this._ClaimedReward();
                }
                else
                {
                    if (_rewardType == Reward.Type.DIAMOND)
                    {
                        if (!pendingDiamond)
                        {
                            CutsceneAnimationController.CreateDiamondReward(_rewardValue);
                        }
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.CARD || _rewardType == Reward.Type.LUCKYDRAW)
                    {
                        Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(Game.runtimeData.lastLuckyDrawCards[0].monsterId);
                        Game.runtimeData.afterLuckyDrawView = ViewIndex.WORLDMAP_WORLD_MAP;
                        Game.runtimeData.isDiamondLuckyDraw = true;
                        if (Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.BRONZE || Game.runtimeData.lastLuckyDrawCards[0].rare == Monster.RareType.NORMAL)
                        {
                            Game.runtimeData.isDiamondLuckyDraw = false;
                        }

                        if (Game.runtimeData.lastLuckyDrawCards.Count > 1)
                        {
                            Game.runtimeData.isRewardResult = true;
                        }

                        Game.GetRewardList(() =>
                        {
                            Game.UserInfoUpdated();
                            ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW);
                            this._ClaimedReward();
                        });
                    }
                    else if (_rewardType == Reward.Type.COIN)
                    {
                        CutsceneAnimationController.CreateGold(_rewardValue);
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.RECOVERY)
                    {
                        CutsceneAnimationController.CreateStamina(true);
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.FRIENDPOINT)
                    {
                        CutsceneAnimationController.CreateFriendPoint(_rewardValue);
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.FRIEND_SLOT)
                    {
                        CutsceneAnimationController.CreateFriendSlot();
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.INVENTORY)
                    {
                        CutsceneAnimationController.CreateInventory();
                        this._ClaimedReward();
                    }
                    else if (_rewardType == Reward.Type.RENTAL_HELPER)
                    {
                        CutsceneAnimationController.CreateTCHelper();
                        this._ClaimedReward();
                    }
                }
            };
            TencentManager.GetInstance().TC_RefreshToken(Game.runtimeData.registrationType, TencentManager.STATE_CLAIM_REWARD);
        }
    }

    #endregion Public APIs

    /// <summary>
    /// update the view display based on an one-second refreshing interval
    /// </summary>
    public void  UpdateDisplay ()
    {
		// Order matters. Nothing is touched in tutorial mode or off the world map (no chest).
		// Claimed or expired rewards hide the icon before any countdown is built.
		if(Game.tutorialMode)
			return;

        if (_chestObject == null)
        {
            return;
        }
        if (!IsReady())
        {
            return;
        }

        if (IsClaimed())
        {
            _chestObject.ShowIcon(false);
            return;
        }
        if (IsExpired())
        {
            _chestObject.ShowIcon(false);
            return;
        }
        if (CanClaim())
        {
            int deltaTimeToEnd = GetRewardExpireCountDownInSecond();
            // Hours are neither padded nor wrapped: 3725 s shows 1:02:05, and 90000 s shows
            // 25:00:00.
            int hr = deltaTimeToEnd / (60 * 60);
            int min = (deltaTimeToEnd % (60 * 60)) / 60;
            int sec = (deltaTimeToEnd % 60);
            string strCountDown = string.Format("{0:D}:{1:D2}:{2:D2}", hr, min, sec);
            _chestObject.ShowIcon(true, true);
            _chestObject.SetIconStatus(WorldMap_FixedTime_Reward.IconDisplayType.CAN_CLAIM);
            _chestObject.SetDisplayText(strCountDown, WorldMap_FixedTime_Reward.TimeCountDownType.ALERT, true);
        }
        else
        {
            int deltaTimeToStart = GetClaimRewardCountDownInSecond();
            int hr = deltaTimeToStart / (60 * 60);
            int min = (deltaTimeToStart % (60 * 60)) / 60;
            int sec = (deltaTimeToStart % 60);
            string strCountDown = string.Format("{0:D}:{1:D2}:{2:D2}", hr, min, sec);
            _chestObject.ShowIcon(true, true);
            _chestObject.SetIconStatus(WorldMap_FixedTime_Reward.IconDisplayType.COUNT_DOWN);
            _chestObject.SetDisplayText(strCountDown, WorldMap_FixedTime_Reward.TimeCountDownType.NORMAL, false);
        }
    }

    /// <summary>
    /// call back handler for event notification
    /// </summary>
	public void HandleNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null)
    {
        if(notificationID == MNotificationIndex.GameFlow_Enter_WorldMap)
        {
            // sender must be the WorldMap_WorldMap_View. The display is refreshed at once rather
            // than on the next one-second tick.
            _view = (WorldMap_WorldMap_View)sender;
            _chestObject =_view.GetFixedTimeReward();
            UpdateDisplay();
        }
        else if(notificationID == MNotificationIndex.GameFlow_Exit_WorldMap)
        {
            // Dropping the chest reference makes UpdateDisplay return early while off the map.
            _view = null;
            _chestObject = null;
        }
        else if (notificationID == MNotificationIndex.GameFlow_API_UserLoginCompleted)
        {
        }
    }
}
