/*
 * Shows the ranking list as a scrolling screen, and the same view also serves as the friend list.
 * For rankings, LeaderBoardDataGroup turns the sorted records from RankingManager into display
 * rows with 1-based ranks. LeaderBoard then adds one item per row to the adapter, followed by a
 * header holding the row count and the player's own rank. Profile pictures come from the social
 * platform's cache at setup, or later through an icon-download notification that patches both the
 * rows and the live items. Stamina sends lower a local balance first and restore it on failure.
 * When viewIndex is SOCIAL_FRIENDLIST, the view instead lists sorted friends, each with options to
 * view a card, chat or remove the friend.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

/// <summary>
/// One ranking row as shown on screen.
/// </summary>
public class LeaderBoardData
{
    public bool isSelf = false;
    public bool isSent = false;

    /// <summary>
    /// 1-based rank, in the order of the records passed to SetUsers.
    /// </summary>
    public int idx = 0;
    public int level = 0;
    public int stage = 0;
    public int stageLevel = 0;
    public int maxAtt = 0;
    public Texture2D profilePicTexture = null;
    public tk2dSpriteCollectionData profileCollectionData = null;
    public String cachePath = String.Empty;

    public Int32 UID = -1;

    public string userName = String.Empty;
    public string url = String.Empty;
    public string floorName = String.Empty;
    public string floorDescription = String.Empty;
    public int mainIconId = -1;

    /// <summary>
    /// Six slots that SetupUser does not fill.
    /// </summary>
    public string[] teamIds = new string[6];

    /// <summary>
    /// isSelf compares the row's UID with the current runtime user's uid, so that user must be set
    /// before this call.
    /// </summary>
    public void SetupUser(int UID, string userName, string url, string floorName, string floorDescription, int mainIconId, int idx, int level, int stage, int stageLevel, int maxAtt, bool isSent) 
	{
        this.isSent = isSent;
        this.UID = UID;
        this.userName = userName;
        this.url = url;

        this.floorName = floorName;
        this.floorDescription = floorDescription;
        this.mainIconId = mainIconId;

        this.idx = idx;
        this.level = level;
        this.stage = stage;
		this.stageLevel = stageLevel;
        this.maxAtt = maxAtt;

        isSelf = (UID == Game.runtimeData.user.uid) ? true : false;
    }
}

public class LeaderBoardDataGroup
{
    private List<LeaderBoardData> users = new List<LeaderBoardData>();

    /// <summary>
    /// Rebuilds the list on every call; null input gives an empty list. Ranks follow the input
    /// order, so the input should already be sorted.
    /// </summary>
    public void SetUsers(TCRankingRecord[] rankList)
    {
        if (rankList == null) {
            users = new List<LeaderBoardData>();
            return;
        }

        users = new List<LeaderBoardData>();
        for (int i = 0; i < rankList.Length; ++i) {

            // The first record gets rank 1.
            int idx = i + 1;
            
            TCRankingRecord record = rankList[i];

            string userName = record.displayName;
            int mainIconId = record.monsterID;
            int UID = record.uid;                // UID
            int monsterLevel = record.monsterLevel;
            int stage = record.stageID;
            // The level parameter receives the monster level, and stageLevel receives the floor
            // ID.
            int stageLevel = record.floorID;
            int attack = record.maxDamage;
            bool isSent = record.hasSent;

            // No URL is supplied here, so every row carries an empty url.
            string url = String.Empty;
            string floorName = record.floorName;
            string floorDescription = record.floorDescription;

            LeaderBoardData user = new LeaderBoardData();

            user.SetupUser(UID, userName, url, floorName, floorDescription, mainIconId, idx, monsterLevel, stage, stageLevel, attack, isSent);

            users.Add(user);
        }
    }

    public List<LeaderBoardData> GetUsers()
    {
        return users;
    }
}

public class LeaderBoard : ListView, OBDEZA.IMNotificationObserver
{
    /// <summary>
    /// Local copy of the quota, read from RankingManager in Setup and adjusted at once by
    /// OnTapSend.
    /// </summary>
    private int sendBalance = 0;

    private MenuTitleBarSize _size;
    private ListViewAdapter adapter = new ListViewAdapter();
    private LeaderBoardDataGroup tData = new LeaderBoardDataGroup();
    /// <summary>
    /// Live item objects supplied by the list prefab's callback; UpdateList and the icon handler
    /// walk them.
    /// </summary>
    private List<GameObject> _itemList = new List<GameObject>();
    /// <summary>
    /// Sort types offered in friend-list mode; the first entry is the fallback for unknown stored
    /// values.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.ATTRIBUTE,
        SortType.HP,
        SortType.ATTACK,
        SortType.RECOVER,
        SortType.LAST_ONLINE,
    };

    public void OnDestroy()
    {
        OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
    }

    /// <summary>
    /// The most recent ranking-mode view; friend-list mode does not set it.
    /// </summary>
    private static LeaderBoard instance;
    /// <summary>
    /// Scroll position shared by all instances, updated by the list callback and restored on the
    /// next Setup.
    /// </summary>
    private static float _storedPosition = 0;
    public static void ResetStoredPosition()
    {
        _storedPosition = 0;
    }

    public static LeaderBoard GetInstance()
    {
        return instance;
    }

    public int GetSendBalance()
    {
        return sendBalance;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        // SOCIAL_FRIENDLIST: the friends, each with its options
        if (viewIndex == ViewIndex.SOCIAL_FRIENDLIST) {
            _titleName = Locale.t("MENU_FRIEND_LIST");
            // Friend-list mode builds only the sorted friend adapter and returns before any
            // ranking or observer setup.
            _RenewAdapter();
            listPrefab = ListPrefab.Create(transform, (float position) => { _storedPosition = position; });
            listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionHelper, _storedPosition);
            return;
        }

        // Removes the previous view's registration, so only the newest view handles icon
        // notifications.
        if (instance != null) {
            OBDEZA.MNotificationController.Instance().UnregisterObserver(instance);
        }
        instance = this;

        // Register Observers.
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.SN_IconDownloadCompleted);
        
        _titleName = Locale.t("LABEL_TC_3");
        // Reading the list may create RankingManager, and it sorts the records before they are
        // turned into rows.
        TCRankingRecord[] records = RankingManager.GetInstance().GetRankingList();
        tData.SetUsers(records);
        
        sendBalance = RankingManager.GetInstance().sendBalance;

        var users = tData.GetUsers();
        
        for (int i = 0; i < users.Count; ++i)
        {
            var user = users[i];
            // Cached icons are applied now; the rest arrive through SN_IconDownloadCompleted after
            // the batch reload below.
            LoadProfilePic(user);
        }

        SetList();

        SocialPlatformManager.GetInstance().BatchReloadUserIcons();
    }


    /// <summary>
    /// Returns the second-to-last path segment. "a/b/c" gives "b", "a/b/" gives "b", and a string
    /// with no slash is returned whole.
    /// </summary>
    private static string GetSocialIDFromURL(string url)
    {
        if (String.IsNullOrEmpty(url))
        {
            return String.Empty;
        }

        string[] split = url.Split('/');

        int index = split.Length - 2;
        if (index >= 0)
        {
            return split[index];
        }
        else
        {
            return url;
        }
    }

    /// <summary>
    /// True only when the social platform already has a cached icon for this UID.
    /// </summary>
    private bool LoadProfilePic(LeaderBoardData user)
    {
        var info = SocialPlatformManager.GetInstance().GetUserInfoByUid(user.UID);
        if (                 info             != null && 
             info.IsIconCacheExist() == true         ) {
            user.profilePicTexture = info.IconTexture;
            return true;
        }

        return false;
    }

    public void DownloadFinish(string filePath)
    {
    }

    /// <summary>
    /// Re-initialises every live item so it picks up changed state, such as the send balance.
    /// </summary>
    private void UpdateList()
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            var item = _itemList[i].GetComponent<LeaderBoardItem>();
            item.ForceInit();
        }
    }

    private void SetList()
    {
        // Stays 0 when the player is not in the list; otherwise it holds the 1-based rank.
        var headerUserRank = 0;

        var users = tData.GetUsers();
        for (int i = 0; i < users.Count; ++i)
        {
            var user = users[i];

            if (user.UID == Game.runtimeData.user.uid)
            {
                headerUserRank = i + 1;
            }

            LeaderBoardItem.Content content = new LeaderBoardItem.Content(users[i], UpdateList);
            adapter.Add(content, UpdateList);
        }

        // The header is built after the rows so it can carry the total count and the player's
        // rank.
        LeaderBoardItem.Content headerContent = new LeaderBoardItem.Content(adapter.Count, headerUserRank, UpdateList);
        adapter.AddHeader(headerContent, UpdateList);

        listPrefab = ListPrefab.Create(transform, (float position) => {

            _storedPosition = position;
        });
        
        listPrefab.Setup(
            adapter,
            Core.globalPrefab.LeaderBoardItem,
            _storedPosition,
            (List<GameObject> itemList) => {

                _itemList = itemList;
            });
    }

    public override bool ShouldEnterScene()
    {
        return base.ShouldEnterScene();
    }

    public override void OnEnterDidFinish()
    {
    }
    
    /// <summary>
    /// Moves the title bar sizing object back under this view before the base exit logic runs.
    /// </summary>
    public override void OnExitDidFinish()
    {
        if (_size != null) {
            _size.transform.parent = transform;
        }

        base.OnExitDidFinish();
    }

    /// <summary>
    /// Called when [back pressed].
    /// </summary>
    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);

        ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
    }

    // normal touch
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        if (viewIndex == ViewIndex.SOCIAL_FRIENDLIST) {
            _OnItemTapped(data, listOption);
            return;
        }

        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        // A tap in ranking mode resets the saved scroll position to the top.
        _storedPosition = 0;
        Debug.Log("public override void OnItemTapped()");
    }

    public override bool ShouldExitScene()
    {
        if (Arrow.instance != null) {
            Arrow.instance.Kill();
        }

        return base.ShouldExitScene();
    }


    public bool OnTapSend(Int32 uid, Action onSuccessCallback, Action onFailCallback)
    {
        // First check is the local balance; RankingManager then checks its own quota, freshness,
        // the record and the sent mark.
        if (sendBalance > 0) {

            if (RankingManager.GetInstance().CanSendStaminaToPlayerWithUID(uid) == true) {

                // The local balance is lowered before the request so the items show the change at
                // once; the failure callback adds it back and refreshes.
                sendBalance--;
                UpdateList();

                RankingManager.GetInstance().SendStaminaToPlayerWithUID(uid,
                    () => {
                        onSuccessCallback();
                    },
                    () => {

                        sendBalance++;
                        onFailCallback();
                        UpdateList();
                });

                return true;
            }
            else {
                // Shown when the manager refuses, for example because the list is stale or this
                // player was already sent to.
                PresetDialog.Create.Please_Retry_Later().Show();
                return false;
            }
        }
        else {
            // Shown when the local balance is 0 or below.
            PresetDialog.Create.Leader_Board_No_Quota().Show();
            return false;
        }

    }

    public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object sender, object userInfo)
    {
        switch (notificationID) {

            case OBDEZA.MNotificationIndex.SN_IconDownloadCompleted: 
            {
                // userInfo holds the downloaded icon's local file path, which is used to look up
                // the social user info.
                string filePath = (string)userInfo;
                var info = SocialPlatformManager.GetInstance().GetUserInfoByIconLocalCacheUrl(filePath);
                if (info != null) {
                    var users = tData.GetUsers();
                    for (var i = 0; i < users.Count; ++i) {
                        var user = users[i];
                        if (user.UID == info.uid) {
                            user.profilePicTexture = info.IconTexture;
                        }
                    }

                    for (int i = 0; i < _itemList.Count; ++i) {

                        var item = _itemList[i].GetComponent<LeaderBoardItem>();

                        // Headers carry no user, so they are skipped.
                        if (item.content.isHeader == true) {
                            continue;
                        }

                        var itemInfo = item.content.user;
                        if (itemInfo.UID == info.uid) {
                            item.SetMainIcon(itemInfo.mainIconId);
                        }
                    }

                }
            }
            break;
        }
    }

    private List<SortingOptions.Option> _CreateSortingOptions()
    {
        Debug.Log(" --> _CreateSortingOptions()");
        List<SortingOptions.Option> options = new List<SortingOptions.Option>();

        foreach (SortType sortType in _availableSortType)
        {
            // Each option's closure captures its own copy, so tapping it applies that option's
            // sort type.
            SortType tempSortType = sortType;
            options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () => {
                _sortType = tempSortType;
                _RefreshList();
            }));
        }

        return options;
    }

    protected void _RefreshList()
    {
        // Scrolls to the top, rebuilds the adapter with the current sort, then refreshes the list
        // with it.
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter);
    }

    private void _RenewAdapter()
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        // Sorts the friend data, then builds a fresh adapter from the filtered friends.
        Game.SortFriends(_sortType);

        adapter = new ListViewAdapter();

        foreach (Helper helper in Game.GetFilteredFriend())
        {
            adapter.Add(new ScrollMenuOptionHelper.Content(helper, _sortType, ScrollMenuOptionHelper.Content.Type.FRIEND, true));
        }
    }

    private SortType _sortType
    {
        // Stored as an int in runtime data; a value not offered here falls back to ATTRIBUTE.
        get { SortType sortType = (SortType)Game.runtimeData.currentSortingType.friends; return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0]; }
        set { Game.runtimeData.currentSortingType.friends = (int)value; }
    }

    private void _OnItemTapped(object data, ScrollMenuOption listOption)
    {
        Debug.Log("public override void OnItemTapped()");
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

        // In friend-list mode, data is expected to be a ScrollMenuOptionHelper.Content.
        Helper helper = (data as ScrollMenuOptionHelper.Content).helper;

        List<CardOptions_View.Option> list = new List<CardOptions_View.Option>();
        list.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () => {
            CardViewController.PopUp(helper.helperCard, CardOptions_View.cardIcon, () => {
            });
        }, false));
        list.Add(new CardOptions_View.Option(Locale.t("MENU_CHAT"), () => {
            _Chat(helper);
        }, true));
        list.Add(new CardOptions_View.Option(Locale.t("MENU_50"), () => {
            _RemoveFriend(helper);
        }, true));
        CardOptions_View.Prompt(helper, helper.helperCard, list);
    }

    public void _Chat(Helper helper)
    {
        // Inside a view switch, starts a conversation. On success it clears the new-message flag,
        // opens the chat, and returns to this view; on failure it only returns.
        ViewController.SwitchView(() => {
            Game.StartConversation(helper.uid, (string url) => {
                helper.newMessage = false;
                NativePlugins.Chat(url);
                ViewController.SwitchView(viewIdentifier);
            }, () => {
                ViewController.SwitchView(viewIdentifier);
            });
        });
    }

    private void _RemoveFriend(Helper helper)
    {
        DialogBuilder builder = new DialogBuilder();
        builder.SetTitle(Locale.t("DIALOG_11"));

        // The confirm dialog shows a copy of the friend's row.
        ScrollMenuOptionHelper option = (UnityEngine.Object.Instantiate(Core.globalPrefab.ScrollMenuOptionHelper) as GameObject).GetComponent<ScrollMenuOptionHelper>();
        option.Init(new ScrollMenuOptionHelper.Content(helper, SortType.ATTRIBUTE, ScrollMenuOptionHelper.Content.Type.FRIEND, true));

        builder.AddSubView(option.gameObject);
        builder.AddButton(Locale.t("DIALOG_35"), () => {
            ViewController.SwitchView(() => {
				// Login data is read up front and used to fetch friends again after removal. If no
				// friends remain, the screen goes to the social menu.
				TencentLoginData loginData = TencentManager.GetInstance().TC_GetLoginData();
                Game.RemoveFriend(helper.uid, () => {

                    Game.GetFriends(() => {
                        if (Game.runtimeData.user.friends.Count <= 0) {
                            ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
                        }
                        else {
                            ViewController.SwitchView(viewIdentifier);
                        }
                    }, loginData);
                    
                });
            });
        });
        builder.AddButton(Locale.t("LABEL_CANCEL"));
        builder.Show();
    }
}
