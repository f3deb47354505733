/*
 * Shows the gifts other players have sent as a scrolling list and handles claiming them one at a
 * time or all at once. Setup copies records from InboxManager into tData, applies cached profile
 * pictures, builds the rows and asks for icon reloads; icons downloaded later arrive through
 * HandleNotification. Claims are optimistic: the remaining count and collected flags change at
 * once, pending ids go into claimIdList, and the InboxManager success or failure callbacks correct
 * the count and undo flags through RevertClaimed. The latest set-up view is kept in a static
 * instance returned by GetInstance.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;
using OBDEZA;

public class LeaderBoardInBox : ListView, IMNotificationObserver
{
	public bool                             isAllCollected  = false;
	/// <summary>
	/// How many more claims the quota allows; lowered on each optimistic claim and raised again
	/// when a claim fails or fewer ids come back.
	/// </summary>
	public int                              giftRemain      = 0;
	private static LeaderBoardInBox         instance;
	private ListViewAdapter                 adapter         = new ListViewAdapter();
	private LeaderBoardInBoxDataManager     tData           = new LeaderBoardInBoxDataManager();
    private List<GameObject>                _itemList       = new List<GameObject>();
	private List<LeaderBoardInBoxItem.Content> _contents   = new List<LeaderBoardInBoxItem.Content>();

    /// <summary>
    /// Item ids claimed locally but not yet settled; RevertClaimed uses it to undo flags and then
    /// always empties it.
    /// </summary>
    private List<int>						claimIdList     = new List<int>();
    public bool                             showNoGiftLabel = true;

    /// <summary>
    /// Static so the scroll position survives new instances of this view; the list's scroll
    /// callback writes it and tapping an item resets it to zero.
    /// </summary>
    private static float _storedPosition = 0f;

    public static void ResetStoredPosition()
    {
        _storedPosition = 0f;
    }
    
	public static LeaderBoardInBox GetInstance()
	{
		return instance;
	}

	public int GetGiftRemain()
	{
		return giftRemain;
	}

	public bool GetShowNoGiftLabel()
	{
		return showNoGiftLabel;
	}

	public bool GetIsAllCollected()
	{
		return isAllCollected;
	}

    public void OnDestroy()
    {
        MNotificationController.Instance().UnregisterObserver(this);
    }

	public override void Setup(ViewData data = null)
	{
		base.Setup(data);

		// The previous instance is unregistered so only the newest view receives icon
		// notifications.
		if (instance != null)
		{
			MNotificationController.Instance().UnregisterObserver(instance);
		}
		instance = this;
		MNotificationController.Instance().RegisterObserver(this, MNotificationIndex.SN_IconDownloadCompleted);

		// stringTable
		_titleName = Locale.t("LABEL_TC_80");

		// data
		// Online users
		TCInboxRecord[] list = InboxManager.GetInstance().GetInboxList();
		tData.SetUsers(list);

        giftRemain = InboxManager.GetInstance().claimBalance;
        // The no-gift label is shown when the inbox list is null or empty.
        showNoGiftLabel = (list == null || list.Length <= 0) ? true : false;

		// profilePic and icons
		List<LeaderBoardInBoxData> users = tData.GetUsers();
		for (int i = 0; i < users.Count; i++)
		{
			LeaderBoardInBoxData user = users[i];
			// Only icons already cached are applied here; missing ones come in through
			// HandleNotification after BatchReloadUserIcons.
			LoadProfilePic(user);
		}

		// create a list
		SetList();

        SocialPlatformManager.GetInstance().BatchReloadUserIcons();
	}

	private bool LoadProfilePic(LeaderBoardInBoxData user)
	{
		SN.UserInfo userInfo = SocialPlatformManager.GetInstance().GetUserInfoByUid(user.UID);
		if (userInfo != null)
		{
			if (userInfo.IsIconCacheExist() == true)
			{
				user.profilePicTexture = userInfo.IconTexture;
				return true;
			}
		}
		return false;
	}

	public void DownloadFinish(string filePath)
	{
	}

	private void SetList()
	{
		List<LeaderBoardInBoxData> data = tData.GetUsers();
		int length = data.Count;
		for (int i = 0; i < length; i++)
		{
			LeaderBoardInBoxItem.Content content1 = new LeaderBoardInBoxItem.Content(data[i]);
            _contents.Add(content1);
            adapter.Add(content1);
		}

        // The header is built from adapter.Count, so it must be added after every row.
        LeaderBoardInBoxItem.Content header = new LeaderBoardInBoxItem.Content(adapter.Count, 2);
        adapter.AddHeader(header);

      listPrefab = ListPrefab.Create(
            this.transform,
            (float position) =>
            {
                _storedPosition = position;
            }
        );
        listPrefab.Setup(adapter,
			Core.globalPrefab.LeaderBoardInBoxItem,
			_storedPosition,
            (List<GameObject> itemList) => {
                _itemList = itemList;
            }
		);
	}

	public override void OnEnterDidFinish()
	{
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
	}

	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        _storedPosition = 0f;
	}

    public override bool ShouldExitScene()
    {
        if (Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }
        return base.ShouldExitScene();
    }

	public bool OnTapClaim(int uid, int itemId)
	{
		// A full stamina bar blocks any claim before the quota is checked.
		if (Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina)
		{
			PresetDialog.Create.Stamina_Full().Show(false);
			return false;
		}
        if (GetInstance().GetGiftRemain() > 0)
		{
            if (InboxManager.GetInstance().CanClaimItemWithItemUid(itemId) == true)
            {
                // The count drops before the server answers; ClaimFailCallback adds it back.
                giftRemain--;
                isAllCollected = (giftRemain <= 0) ? true : false;

				// check cause if all item are claimed already
				bool isAllClaimedYet = true;
				// If every row is already flagged collected, isAllCollected becomes true even with
				// quota left; this loop never sets it back to false.
				for(int i = 0; i < _contents.Count; i++)
				{
					if(_contents[i].user.isCollected == false)
						isAllClaimedYet = false;
				}

				if(isAllClaimedYet == true)
				{
					isAllCollected = true;
				}

                claimIdList.Add(itemId);

                // Success only removes the id from the pending list; failure goes to
                // ClaimFailCallback.
                InboxManager.GetInstance().ClaimInboxWithId(uid, itemId, (List<int> returnClaimIdList) => {
                    claimIdList.Remove(itemId);
                }, ClaimFailCallback);
				
                UpdateAllItemView();
                return true;
            }
            else
            {
                PresetDialog.Create.Please_Retry_Later().Show(false);
                return false;
            }
		}
		else
		{
			PresetDialog.Create.Leader_Board_No_Quota().Show(false);
			return false;
		}
	}

	public void ClaimFailCallback()
	{
        this.giftRemain++;
        isAllCollected = (giftRemain <= 0) ? true : false;
		// RevertClaimed clears the flags of every id still pending in claimIdList, not only this
		// one, and empties the list.
		RevertClaimed();

		UpdateAllItemView();
	}

	// bulk
	public bool OnTapClaimAll()
	{
		if (Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina)
		{
			PresetDialog.Create.Stamina_Full().Show(false);
			return false;
		}
		if(giftRemain <= 0)
		{
			PresetDialog.Create.Leader_Board_No_Quota().Show(false);
			return false;
		}
		if(!InboxManager.GetInstance().CanClaimAllItem())
		{
			PresetDialog.Create.Please_Retry_Later().Show(false);
			return false;
		}

		// Example: max 100 and current 92 give a gap of 8; with rows sending 5 each, the first
		// claim leaves 3, the second leaves -2, and the loop stops before the third.
		int staminaDiff = Game.runtimeData.user.maxStamina - Game.runtimeData.user.currentStamina;
        Debug.Log("staminaDiff: " + staminaDiff);

        // Set true up front; the failure callback and an empty result reset it to false.
        isAllCollected = true;
        for (int i = 0; i < _contents.Count; i++)
        {
            if(giftRemain <= 0 || staminaDiff <= 0)
            {
                break;
            }
            
            if (_contents[i].user.isCollected == false)
            {
                if( !_contents[i].user.timeLeft.Equals(Locale.t("LABEL_TC_91"))) // subtract only when could be further claimed
                {
    				Debug.LogError("Claimed: " + _contents[i].user.itemId);

    				claimIdList.Add(_contents[i].user.itemId);
    				_contents[i].user.isCollected = true;
    				giftRemain--;
                    staminaDiff -= _contents[i].user.sendNum;
                }
                else
                {
                    Debug.LogError("expired, skip: " + _contents[i].user.itemId);
                }
            }
            else
            {
                Debug.LogError("collected, skip: " + _contents[i].user.itemId);
            }
        }

        UpdateAllItemView();

        // One call covers every row flagged above; the returned id list, the ids actually claimed,
        // goes to ClaimAllSuccessCallback.
        InboxManager.GetInstance().ClaimInboxWithId(0, 0, (List<int> returnClaimIdList) => {
            ClaimAllSuccessCallback(returnClaimIdList);
        }, ClaimAllFailCallback, true);

        return true;
	}

    // return exact claims collected
    public void ClaimAllSuccessCallback(List<int> returnClaimIdList)
    {
        // A null or empty result is treated as full failure: every pending claim is refunded and
        // undone.
        if (returnClaimIdList == null || returnClaimIdList.Count == 0)
        {
            isAllCollected = false;
            giftRemain += claimIdList.Count;
            RevertClaimed();
            UpdateAllItemView();
        }
        else
        {
            // update all claim status
            isAllCollected = true;

            // update count (case mismatch)
            if (claimIdList.Count != returnClaimIdList.Count)
            {
                // Example: 5 pending ids and 3 returned add 2 back to giftRemain.
                giftRemain += (claimIdList.Count - returnClaimIdList.Count);
            }

            // recover all claim status to not claimed (cache)
            RevertClaimed();
            
            // update collected state by exact claim success list
            for (int i = 0; i < returnClaimIdList.Count; i++)
            {
                // After every pending row is reverted, only the returned ids are marked collected
                // again, and rows whose timeLeft matches the LABEL_TC_91 text are left as they
                // are.
                for (int j = 0; j < _contents.Count; j++)
                {
                    if (returnClaimIdList[i] == _contents[j].user.itemId)
                    {
                        if( !_contents[j].user.timeLeft.Equals(Locale.t("LABEL_TC_91")))
                        _contents[j].user.isCollected = true;
                        break;
                    }
                }
            }

            // update views
            UpdateAllItemView();
        }
    }

    public void ClaimAllFailCallback()
    {
        this.isAllCollected = false;
        // Every pending claim is refunded, since none of them is known to have succeeded.
        giftRemain += claimIdList.Count;
        RevertClaimed();
        UpdateAllItemView();
    }
    
    // recover status
    private void RevertClaimed()
    {
        for(int i = 0; i < claimIdList.Count; i++)
        {
            for (int j = 0; j < _contents.Count; j++)
            {
                // Rows whose timeLeft matches the LABEL_TC_91 text keep their current flag; the
                // inner loop stops at the first row with the matching item id.
                if(claimIdList[i] == _contents[j].user.itemId)
                {
                    if( !_contents[j].user.timeLeft.Equals(Locale.t("LABEL_TC_91")))
                        _contents[j].user.isCollected = false;
                    break;
                }
            }
        }
        claimIdList.Clear();
    }

	// refresh all item views
	private void UpdateAllItemView()
	{
        for (int i = 0; i < _itemList.Count; ++i)
        {
            LeaderBoardInBoxItem item = _itemList[i].GetComponent<LeaderBoardInBoxItem>();
            // Each built row redraws from its content, which picks up changed collected flags.
            item.ForceInit();
        }
    }

	public void HandleNotification(MNotificationIndex notificationID, object sender, object userInfo)
	{
		if (notificationID == MNotificationIndex.SN_IconDownloadCompleted)
		{
            // For this notification userInfo carries the local cache path of the downloaded icon,
            // used to find the owner.
            string iconLocalCacheUrl = (string)userInfo;
            SN.UserInfo userInfo1 = SocialPlatformManager.GetInstance().GetUserInfoByIconLocalCacheUrl(iconLocalCacheUrl);
			if (userInfo1 != null)
			{
				List<LeaderBoardInBoxData> data = tData.GetUsers();
				for (int j = 0; j < data.Count; j++)
				{
					LeaderBoardInBoxData user = data[j];
					if (user.UID == userInfo1.uid)
					{
						user.profilePicTexture = userInfo1.IconTexture;
					}
				}

				for (int j = 0; j < _itemList.Count; j++)
				{
					LeaderBoardInBoxItem scrollItem = _itemList[j].GetComponent<LeaderBoardInBoxItem>();
                    // Header rows have no user, so they are skipped before the UID comparison.
                    if (scrollItem.content.isHeader)
                    {
                        continue;
                    }
					if (scrollItem.content.user.UID == userInfo1.uid)
					{
						scrollItem.SetMainIcon(scrollItem.content.user.mainIconId);
					}
				}
			}
		}
	}
}
