/*
 * Keeps the ranking list as an array of records parsed from serialized strings, together with the
 * stamina-sending quota. The records are sorted lazily when read: higher floor index first, then
 * higher max damage. One instance is created on demand, attached to the main controller's root
 * object and put in its update loop. Every 10 seconds MUpdate compares the refresh timestamp with
 * the current time and asks the server for a fresh list. Notifications clear or set a
 * pending-update flag, and isRecordReady combines that flag with the timestamp. The whole state is
 * saved to and loaded from player prefs as JSON through the nested Data type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameJSON;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// 排行榜
/// </summary>
public class RankingManager : MonoBehaviour, OBDEZA.IMNotificationObserver, IManager
{
    /// <summary>
    /// Persisted snapshot: the base payload (quota values and record strings) plus the refresh
    /// timestamp and the pending-update flag.
    /// </summary>
    public class Data : TencentRankingListData
    {
        public int nextRefreshTimeStamp;
        public bool _needToUpdate;

        public Data() : base()
        {
            // The nested object initializer in serializeToData writes into this existing inner
            // object, so without this allocation setting sendBalance there would throw a
            // NullReferenceException.
            data = new TencentRankingListData.Data();
        }
    }

    // Locals

    public enum CONST
    {
        /// <summary>
        /// Also reused as the sort comparer's "x comes first" result.
        /// </summary>
        NOT_FOUND = -1
    }

    private static RankingManager _instance = null;

    /// <summary>
    /// Accumulates frame time for the 10-second poll in MUpdate.
    /// </summary>
    private float elapsedTime { get; set; } = 0.0f;
    /// <summary>
    /// Cleared whenever _records is replaced or a record's sort keys change; set after
    /// GetRankingList or GetRankingRecordPositionWithUID sorts.
    /// </summary>
    private bool _isSorted = false;
    /// <summary>
    /// Set by friend-list notifications and cleared when the ranking list is updated; while it is
    /// true, isRecordReady is false.
    /// </summary>
    private bool _needToUpdate = false;
    /// <summary>
    /// Invoked once by the random test generator and then cleared.
    /// </summary>
    private Action _testOnSuccess;

    public Data serializeToData()
    {
        // A null list counts as zero records, and recordList is then left unset, so an empty list
        // is saved the same way as no list.
        int numRecords = (_records != null) ? _records.Length : 0;

        Data queueData = new Data
        {
            data =
            {
                sendBalance = this.sendBalance,
                sendMaximum = this.sendMaximum,
            },
            nextRefreshTimeStamp = this.nextRefreshTimeStamp,
            _needToUpdate = this._needToUpdate,
        };

        if (numRecords > 0) {
            queueData.data.recordList = new String[numRecords];
        }

        for (int i = 0; i < numRecords; i++) {
            // Each record becomes one string through its own serialize; deserializeFromData
            // reverses this with Setup.
            queueData.data.recordList[i] = _records[i].serialize();
        }

        return queueData;
    }

    public void deserializeFromData(Data d)
    {
        // Quota and timestamp are always overwritten, but the records are replaced only when the
        // snapshot carries a record list.
        this.sendBalance = d.data.sendBalance;
        this.sendMaximum = d.data.sendMaximum;
        this.nextRefreshTimeStamp = d.nextRefreshTimeStamp;
        this._needToUpdate = d._needToUpdate;

        // A null recordList leaves the current _records untouched rather than clearing them.
        if (d.data.recordList != null) {
            int size = d.data.recordList.Length;

            _records = new TCRankingRecord[size];
            for (int i = 0; i < size; ++i) {
                _records[i] = new TCRankingRecord();
                _records[i].Setup(d.data.recordList[i]);
            }
        }

        // Loaded order is not trusted, so the next read sorts again.
        _isSorted = false;
    }

    /// <summary>
    /// Remaining sends; SendStaminaToPlayerWithUID lowers it locally, and a successful server
    /// response overwrites it.
    /// </summary>
    public int sendBalance { get; set; } = 0;
    public int sendMaximum { get; set; } = 0;

    /// <summary>
    /// 排行榜是否已經準備就緒
    /// </summary>
    public bool isRecordReady
    {
        // isUpdatedFromServer

        get
        {
            // Not Refreshed
            if (nextRefreshTimeStamp < Watchdog.GetTimeStamp()) {
                // A timestamp already in the past means the list is stale.
                return false;
            }
            
            // Not Refreshed
            if (_needToUpdate) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 下一次獲取紀錄的時間戳
    /// </summary>
    public int nextRefreshTimeStamp { get; set; } = 0;

    // 排行榜記錄
    private TCRankingRecord[] _records
    {
        // Null means no list. The array is replaced as a whole and never resized in place.
        get;
        set;
    } = null;
    
    // Methods
    
    public static RankingManager GetInstance()
    {
        if (_instance != null) {
            return _instance;
        }
        
        // First call only: the root object is hidden and locked in the editor, the component is
        // added, its observers are registered, and then it joins the update loop so MUpdate runs.
        GameObject managerRoot            = MainController.GetInstance().GetRoot();
        managerRoot.hideFlags             = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
        _instance                         = managerRoot.AddComponent<RankingManager>();
        _instance.Init();

        // Update Loop
        MainController.GetInstance().AddLogic(_instance);

        return _instance;
    }

    public static void ReleaseInstance()
    {
        // Stops notifications before destroying, so a later GetInstance call builds and registers
        // a fresh instance.
        OBDEZA.MNotificationController.Instance().UnregisterObserver(_instance);
        
        UnityEngine.Object.Destroy(_instance);
        _instance                         = null;
    }
    
    // IManager

    public Type ClassType()
    {
        return GetType();
    }

    // MonoBehaviour

    public void Init()
    {
        // Seven notification types are registered here, and each is handled in HandleNotification.
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.TOS_RankingList_Updated);
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.TOS_RankingList_UpdateFailed);

        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.GamePlay_EnterGame);
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.GamePlay_ExitGame);

        // 注意: 下面兩個通知與排行榜有關是因為排行榜要重尋找與 session correlated 的 friends 資料
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.TOS_FriendList_Updated);
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.TOS_FriendList_UpdateFailed);
        OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.TOS_FriendList_Modified);
    }

    public void MUpdate(float deltaTime)
    {
        elapsedTime += deltaTime;
        // Polls roughly every 10 seconds; at 60 fps that is about 600 frames. The counter is reset
        // to 0, so any overshoot is dropped.
        if (elapsedTime > 10.0f) {
            elapsedTime = 0.0f;

            if (nextRefreshTimeStamp < Watchdog.GetTimeStamp()) {
                // The timestamp is pushed forward before the request, so polls during the wait do
                // not send again. A successful parse moves it once more.
                RefreshUpdateTime();
                RefreshRankingList(null, null);
            }
        }
    }

    // 存進記憶體

    public void SaveAllToDisk()
    {
        // Stored under the key "RankingManager", which LoadAllFromDisk reads back.
        Data queueData = serializeToData();
        string jsonString = JsonWriter.Serialize(queueData);
        
        MPlayerPrefManager.SetString("RankingManager", jsonString);
    }

    // 從記憶體中取出資料
    public void LoadAllFromDisk()
    {
        // A missing or empty entry loads nothing and keeps the current state.
        var jsonString = MPlayerPrefManager.GetString("RankingManager", String.Empty);
        if (!String.IsNullOrEmpty(jsonString)) {
            Data queueData = JsonReader.Deserialize<Data>(jsonString);
            deserializeFromData(queueData);
        }
    }

    public MainController.Flag GetFlag()
    {
        return MainController.Flag.kFlag_UpdateLoop;
    }

    private void RefreshUpdateTime()
    {
        // Minutes become seconds; for example, a setting of 5 gives now + 300.
        nextRefreshTimeStamp = Watchdog.GetTimeStamp() + Core.Config.rankingListRefreshTimeInMinute * 60;
    }

    public void PrintRankingList()
    {
        // Goes through GetRankingList so the printed order is the sorted one.
        TCRankingRecord[] recordsArray = GetRankingList();
        if (_records != null) {
            foreach (var record in recordsArray) {
                Debug.Log("[N] " + record.displayName + ": " + record.floorIndex);
            }            
        }
    }

    private void SortRankingList()
    {
        if (_records == null) {
            return;
        }

        // Descending order: (floor 3, damage 100) comes before (floor 3, damage 80), which comes
        // before (floor 2, damage 999). Records equal on both keys return 0, and Array.Sort may
        // place them in either order.
        Array.Sort(_records, (TCRankingRecord x, TCRankingRecord y) => {
            if (x.floorIndex > y.floorIndex) {
                return (int)CONST.NOT_FOUND;
            } else if (x.floorIndex < y.floorIndex) {
                return 1;
            }

            if (x.maxDamage > y.maxDamage) {
                return (int)CONST.NOT_FOUND;
            } else if (x.maxDamage < y.maxDamage) {
                return 1;
            }

            return 0;
        });
    }

    // 取得排行榜目前的資料量大小
    public int GetRankingListSize()
    {
        if (_records == null) {
            return 0;
        }

        return _records.Length;
    }

    // 根據玩家的UID，尋找排行榜中是否有該玩家的資料，如果有回傳該 TCRankingRecord，否則回傳 null
    public TCRankingRecord GetRecordWithPlayerUID(int uid)
    {
        if (_records == null) {
            return null;
        }

        // Linear scan that returns the first match, so it works whether or not the array is
        // sorted.
        for (int position = 0; position < _records.Length; ++position) {
            var record = _records[position];
            if (record.uid == uid) {
                return record;
            }
        }

        return null;
    }

    // 取得排行榜中已排序的結果，當資料沒有被排序過時，會透過 SortRankingList 作排序
    public TCRankingRecord[] GetRankingList()
    {
        // Sorts _records in place and returns that same array, so callers and later index lookups
        // share this order until it changes again.
        if (!_isSorted) {
            SortRankingList();
            _isSorted = true;
        }

        return _records;
    }
    
    // 使用最直接地方式，向 server 端更新排行榜資料，然後作排序。
    public void RefreshRankingList(Action onSuccess, Action onFail)
    {        
        // Does nothing when there is no runtime user, or when the user's uid is 1.
        if (Game.runtimeData == null || Game.runtimeData.user == null || Game.runtimeData.user.uid == 1) {
            return;
        }
        
        TencentLoginData loginData = TencentManager.GetInstance().TC_GetLoginData();
        // The callbacks are passed through unchanged; MUpdate passes null for both.
        Game.TencentGetRankingList(loginData,onSuccess,onFail);
    }

    public IEnumerator _RandomListForTesting()
    {
        // Coroutine: waits one frame, replaces the list with 20 random records, then fires the
        // pending test callback once.
        yield return null;

        _isSorted = false;
        _records = null;

        // Generates random 20 rankings
        _records = new TCRankingRecord[20];
        
        for (int i = 0; i < 20; ++i) {
            TCRankingRecord record = new TCRankingRecord();
            record.SetupRandom();
            _records[i] = record;
        }
        
        _testOnSuccess?.Invoke();
        _testOnSuccess = null;

        yield return null;
    }


    // 透過各個排行榜紀錄的字串進行字串解析，將資料寫進記憶體。
    public void UpdateRankingListByStrings(string[] serializedRecords)
    {
        // The list is cleared before the input is checked, so null or empty input leaves no
        // records and does not move the refresh time.
        _isSorted = false;
        _records = null;

        if (serializedRecords == null || serializedRecords.Length == 0) {
            return;
        }

        _records = new TCRankingRecord[serializedRecords.Length];
        for (int i = 0; i < serializedRecords.Length; ++i) {

            TCRankingRecord record = new TCRankingRecord();
            String serializedRecord = serializedRecords[i];
            record.Setup(serializedRecord);

            _records[i] = record;
        }

        // Only a non-empty parse pushes the next automatic refresh forward.
        RefreshUpdateTime();
    }

    // 根據排行榜中的位置取得該位置的排行榜紀錄
    public TCRankingRecord GetRankingRecordWithPosition(int rank)
    {
        // rank is a 0-based index into the current array order, which is sorted only if a read has
        // sorted it since the last change.
        if (_records == null) {
            return null;
        }

        // 確認記錄存在
        if (rank < 0 || rank >= _records.Length) {
            return null;
        }

        return _records[rank];
    }

    // 根據玩家UID在排行榜中找到該玩家的位置
    public int GetRankingRecordPositionWithUID(int uid)
    {
        // Sorts first so the returned position matches the displayed rank; position 0 is the top
        // entry and NOT_FOUND (-1) means absent.
        if (!_isSorted) {
            SortRankingList();
            _isSorted = true;
        }

        if (_records == null) {
            return (int)CONST.NOT_FOUND;
        }

        for (int position = 0; position < _records.Length; ++position) {
            var record = _records[position];
            if (record.uid == uid) {
                return position;
            }
        }

        return (int)CONST.NOT_FOUND;
    }

    // 新增一筆排行榜紀錄
    public void AddRankingRecordWithUID(int uid, int stageID, int floorID, int damage, int round, string name, int level, int monsterId, int monsterLevel)
    {
        // Does nothing if the uid is already listed; UpdateRankingRecordWithUID handles existing
        // entries.
        var record = GetRecordWithPlayerUID(uid);
        if (record == null) {
            record = new TCRankingRecord();
            record.uid = uid;
            record.level = level;
            record.monsterID = monsterId;
            record.monsterLevel = monsterLevel;
            record.stageID = stageID;
            record.floorID = floorID;
            record.rounds = (record.rounds < round) ? round : record.rounds;
            record.maxDamage = (record.maxDamage < damage) ? damage : record.maxDamage;

            // The floor index is derived from floorID and serves as the primary sort key.
            record.floorIndex = Common.GetFloorIndexByFloorId(floorID);
            record.floorName = Common.GetFloorInfoNameByFloorId(floorID);
            record.floorDescription = Common.GetFloorInfoDescriptionByFloorId(floorID);
            
            _isSorted = false;

            int size = GetRankingListSize();
            // Copies into an array one longer; for example, 20 records become 21 with the new one
            // at index 20. A null list gives size 0, so the new array holds just this record.
            TCRankingRecord[] newList = new TCRankingRecord[size + 1];
            for (int position = 0; position < size; ++position) {
                newList[position] = _records[position];
            }
            newList[size] = record;

            _records = newList;
        }
    }

    // 更新一筆排行榜紀錄
    public Boolean UpdateRankingRecordWithUID(int uid, int stageID, int floorID, int damage, int round, string name, int level, int monsterId, int monsterLevel)
    {
        // Returns true whenever the uid is found, even if the progress fields were left unchanged.
        var record = GetRecordWithPlayerUID(uid);

        if (record != null) {
            Boolean shouldUpdate = false;
            int floorIndex = Common.GetFloorIndexByFloorId(floorID);

            // Only the same or a higher floor index replaces progress; a lower floor updates just
            // level and monster.
            if (floorIndex >= record.floorIndex) {
                shouldUpdate = true;
            }

            record.level = level;
            record.monsterID = monsterId;
            record.monsterLevel = monsterLevel;

            if (shouldUpdate) {
                record.stageID = stageID;
                record.floorID = floorID;
                // rounds keeps the smaller of the stored and new values, while maxDamage keeps the
                // larger.
                record.rounds = (record.rounds < round) ? record.rounds : round;
                record.maxDamage = (record.maxDamage < damage) ? damage : record.maxDamage;

                record.floorIndex = floorIndex;
                record.floorName = Common.GetFloorInfoNameByFloorId(floorID);
                record.floorDescription = Common.GetFloorInfoDescriptionByFloorId(floorID);

                _isSorted = false;
            }

            return true;
        }

        return false;
    }

    // 根據玩家UID，檢查目前有沒有匹配的排行榜紀錄，且配額有超過。
    public bool CanSendStaminaToPlayerWithUID(int uid)
    {
        // Sending requires four things: remaining quota, a fresh list with no pending update, a
        // listed record, and no earlier send to that record.
        if (sendBalance <= 0) {
            return false;
        }

        if (!this.isRecordReady) {
            return false;
        }
        
        TCRankingRecord record = GetRecordWithPlayerUID(uid);
        if (record != null) {
            if (record.hasSent == true) {
                return false;
            }
        }
        else {
            return false;
        }

        return true;
    }

    public void SendStaminaToPlayerWithUID(int uid, Action onSuccess, Action onFail)
    {
        TCRankingRecord record = GetRecordWithPlayerUID(uid);
        if (record != null) {
            // The balance is lowered and the record marked as sent before the request; the
            // server's answer later decides the final quota values.
            sendBalance--;
            record.hasSent = true;
            
            TencentLoginData loginData = TencentManager.GetInstance().TC_GetLoginData();
            Game.TencentSendStaminaToPlayerWithUID(loginData, Game.runtimeData.user.uid, uid, onSuccess, onFail);
        }
    }

    public void ReceiveSendStaminaToPlayerRespond(int respondCode, TencentSendStaminaData jsonData, Action onSuccess, Action onFail)
    {
        switch (respondCode) {
            // Only this code copies the server's quota values. Every other code leaves the locally
            // lowered balance and the sent mark as they are.
            case 1: {
                // sendOK
                sendMaximum = jsonData.data.sendMaximum;
                sendBalance = jsonData.data.sendBalance;
                onSuccess?.Invoke();
                break;
            }

            case 0: {
                // 玩家本日全部配額芳送超過。
                onFail?.Invoke();
                break;
            }

            case -2: {
                // 對方拒絕你的好意。
                onFail?.Invoke();
                break;
            }

            case -9:
            default: {
                // 未知的錯誤
                onFail?.Invoke();
                break;
            }

        }
    }
    
    // IMNotify

    public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object sender = null, object userInfo = null)
    {
        switch (notificationID) {

            case OBDEZA.MNotificationIndex.TOS_RankingList_Updated:
            {
                // A successful refresh clears the pending flag; a failed one leaves it set, so
                // isRecordReady stays false.
                _needToUpdate = false;
                break;
            }

            case OBDEZA.MNotificationIndex.TOS_RankingList_UpdateFailed:
            {
                break;
            }
            
            // Event Handlers
            
            // @NOTE: 這樣同時可以取得體力，但會增加 server 與 client 兩端的負擔。
            // @NOTE: 為抑制這樣的耦合當 "早期探索階段" appear 的時候，則不發送 RefreshRankingList()
            case OBDEZA.MNotificationIndex.GamePlay_EnterGame:
            {
                // Outside tutorial mode, entering a game refreshes only when the list is empty or
                // not ready, passing callbacks that do nothing.
                if (Game.tutorialMode == false) {
                    if (GetRankingListSize() <= 0 || isRecordReady == false) {
                        RefreshRankingList(() => { }, () => { });
                    }
                }
                break;
            }
            
            case OBDEZA.MNotificationIndex.GamePlay_ExitGame:
            {
                break;
            }

            case OBDEZA.MNotificationIndex.TOS_FriendList_Updated:
            {
                // userInfo must be a boxed bool here; null or any other type makes this cast
                // throw.
                bool shouldReloadRankings = (bool)userInfo;
                if (shouldReloadRankings == true) {
                    _needToUpdate = true;
                }
                break;
            }

            case OBDEZA.MNotificationIndex.TOS_FriendList_Modified:
            {
                // Any modification to the friend list marks the rankings as needing a reload.
                _needToUpdate = true;
                break;
            }
            
            case OBDEZA.MNotificationIndex.TOS_FriendList_UpdateFailed:
            {
                break;
            }

            default:
            {
                break;
            }
        }

    }
}
