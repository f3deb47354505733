/*
 * Keeps the player's friend list fresh by requesting it on login, on entering the world map, and
 * from the update loop once a stored refresh timestamp has passed. The singleton is added to the
 * main controller's root object and logic list, so MUpdate is driven by that controller.
 * RefreshUpdateTime always runs before RequestFriendList, which pushes the deadline forward even
 * when the request itself returns early for a user who is not logged in.
 */
using UnityEngine;
using OBDEZA;

public class FriendManager : MonoBehaviour, IManager, IMNotificationObserver
{
    private static FriendManager _instance = null;

    /// <summary>
    /// Seconds gathered since the last deadline check; MUpdate resets it to zero instead of
    /// subtracting, so the check runs about every ten seconds and any leftover fraction is dropped.
    /// </summary>
    private float elapsedTime { get; set; }
    
    /// <summary>
    /// Time, in the units of Watchdog.GetTimeStamp, after which the friend list is due for another
    /// request.
    /// </summary>
    public int nextRefreshTimeStamp { get; set; }

    public static FriendManager GetInstance ()
    {
        if (_instance)
        {
            return _instance;
        }

        GameObject go = MainController.GetInstance ().GetRoot ();
        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
        _instance = go.AddComponent<FriendManager> ();
        _instance.Init ();
        MainController.GetInstance ().AddLogic (_instance);
        return _instance;
    }

	public static void ReleaseInstance ()
	{
        MNotificationController.Instance().UnregisterObserver(_instance);
		Destroy (_instance);
		_instance = null;
	}

	public System.Type ClassType ()
	{
		return this.GetType ();
	}

    /// <summary>
    /// Both registrations feed HandleNotification; only world-map entry and login completion
    /// trigger requests.
    /// </summary>
    public void Init()
    {
        MNotificationController.Instance().RegisterObserver(this, MNotificationIndex.GameFlow_Enter_WorldMap);
        MNotificationController.Instance().RegisterObserver(this, MNotificationIndex.GameFlow_API_UserLoginCompleted);

    }

	public void MUpdate (float deltaTime)
	{
        elapsedTime += deltaTime;
        if (elapsedTime > 10f)
        {
            elapsedTime = 0f;
            // The list is requested only when the deadline has passed; the ten-second gate keeps
            // this check cheap.
            if (nextRefreshTimeStamp < Watchdog.GetTimeStamp())
            {
                RefreshUpdateTime();
                RequestFriendList();
            }
        }
    }

	public void SaveAllToDisk ()
	{
		MPlayerPrefManager.SetInt ("FriendManager.nextRefreshTimeStamp", nextRefreshTimeStamp);
	}

	public void LoadAllFromDisk ()
	{
        RefreshUpdateTime();
	}

	public MainController.Flag GetFlag ()
	{
		return MainController.Flag.kFlag_UpdateLoop;
	}
	
	public void RequestFriendList(bool getPlatformFriend = true)
    {
		// A uid of 1 stands for an offline user, so no request is made before login or without
		// runtime data.
		if ((Game.runtimeData == null) || (Game.runtimeData.user == null)  || (Game.runtimeData.user.uid == 1))   //uid == 1 means offline and is not logged yet
		{
			return;
		}

        TencentLoginData loginDataNow = TencentManager.GetInstance().TC_GetLoginData();
		Game.GetFriends(()=>{

        }, loginDataNow, getPlatformFriend);
	}

	private void RefreshUpdateTime()
	{
        // Example: with friendListRefreshTimeInMinute of 15, the next refresh is due 900 seconds
        // from now.
        nextRefreshTimeStamp = Watchdog.GetTimeStamp () + (Core.Config.friendListRefreshTimeInMinute  * 60);
	}

	public void HandleNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null)
	{
		if (notificationID == MNotificationIndex.GameFlow_Enter_WorldMap)
		{
            if (Game.runtimeData == null || Game.runtimeData.user == null)
            {
                return;
            }
			if (nextRefreshTimeStamp < Watchdog.GetTimeStamp())
            {
                RefreshUpdateTime();
                RequestFriendList();
            }
		}
		else if(notificationID == MNotificationIndex.GameFlow_API_UserLoginCompleted)
		{
            // Login always refreshes the list, whatever the stored deadline says.
            RefreshUpdateTime();
            RequestFriendList();
        }
	}
}
