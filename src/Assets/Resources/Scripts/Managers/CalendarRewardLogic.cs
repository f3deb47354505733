/*
 * Holds one calendar reward (id, type, value) with its claimed state and passes claims on to
 * RewardLogic. Like the other managers, it is added to the MainController root object and
 * registered there. Setup fills in the reward before CanClaim or ClaimReward are used.
 */
using System;
using UnityEngine;
using OBDEZA;

public class CalendarRewardLogic : MonoBehaviour, IManager
{
    bool _isRewardClaimed;
    Reward.Type _rewardType;
    int _rewardId;
    int _rewardValue;

    private static CalendarRewardLogic _instance = null;
    public bool IsRewardClaimed()
    {
        return _isRewardClaimed;
    }
    public static CalendarRewardLogic GetInstance()
    {
        if (_instance != null)
            return _instance;

        GameObject go = MainController.GetInstance().GetRoot();
        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

        _instance = go.AddComponent<CalendarRewardLogic>();
        _instance.Init();

        MainController.GetInstance().AddLogic(_instance);

        return _instance;
    }

    public static void ReleaseInstance()
    {
        // Unity's object test also skips a component that was already destroyed. Destroy removes
        // only this component, not the shared root object.
        if (_instance)
        {
            Destroy(_instance);
            _instance = null;
        }
    }

    /// <summary>
    /// Returns the runtime type, which MainController.RemoveAll uses to find the static
    /// ReleaseInstance and GetInstance by reflection.
    /// </summary>
    public Type ClassType()
    {
        return this.GetType();
    }

    public void SaveAllToDisk()
    {

    }

    public void LoadAllFromDisk()
    {

    }

    public void MUpdate(float deltaTime)
    {

    }

    public MainController.Flag GetFlag()
    {
        return MainController.Flag.kFlag_None;
    }

    public void Reset()
    {
        // Reset counts as claimed, so CanClaim stays false until Setup passes false.
        _isRewardClaimed = true;
        _rewardId = 0;
        _rewardType = Reward.Type.NONE;
        _rewardValue = 0;
    }

    public void Setup(bool isRewardClaimed, int rewardId, Reward.Type rewardType, int rewardValue)
    {
        _isRewardClaimed = isRewardClaimed;
        _rewardId = rewardId;
        _rewardType = rewardType;
        _rewardValue = rewardValue;
    }

    public void Init()
    {

    }

    void Start()
    {
    }

    public bool CanClaim()
    {
        return _isRewardClaimed == false;
    }

    public void ClaimReward(System.Action onSuccess)
    {
        RewardLogic.GetInstance().ClaimReward(_rewardId, _rewardType, _rewardValue, delegate
        {
            // The flag is set only when RewardLogic calls back. onSuccess is invoked directly, so
            // it must not be null.
            _isRewardClaimed = true;
            onSuccess.Invoke();
        });
    }
}
