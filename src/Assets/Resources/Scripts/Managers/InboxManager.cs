/*
 * Holds the player's inbox as an array of TCInboxRecord objects. Each record is parsed from one
 * pipe-separated string and can write itself back in the same field order. InboxManager is a
 * lazily created singleton component attached to the MainController root. UpdateInboxListByStrings
 * replaces the whole array from such strings, and callers read it through GetInboxList or look up
 * one record by itemInboxId. Claims go out through Game.TencentStartClaimItem, and
 * ReceiveClaimStaminaToPlayerRespond handles the server reply by resyncing user info before
 * reporting the claimed ids.
 */
using UnityEngine;
using OBDEZA;
using System;
using System.Collections.Generic;
using SN;

public class TCInboxRecord
{
	public int fromUid;
	private string name;
	public int level;
	public int monsterID;
	public int monsterLevel;
	public int toUid;
	public int itemId;
	public int itemAmount;
	public int expireDate;
	public string iconUrl;
	public int itemInboxId;
    public bool hasSent;
    /// <summary>
    /// Set only by deserialize, from the trailing flags or to Gift_Stamina when they are absent;
    /// serialize encodes it back into those same flags.
    /// </summary>
    public MessageType messageType;

	public TCInboxRecord()
	{
	}

	/// <summary>
	/// Prefers the social platform nickname for fromUid and falls back to the serialized name when
	/// no user info or only an empty nickname is found.
	/// </summary>
	public string DisplayName
	{
		get
		{
			SN.UserInfo _userInfo=SocialPlatformManager.GetInstance().GetUserInfoByUid(fromUid);

			if (_userInfo!=null&&!string.IsNullOrEmpty(_userInfo.nickname))
			{
			return _userInfo.nickname;
			}
			return name;
		}
	}

    /// <summary>
    /// True whenever the social platform returns any user info for fromUid; no friendship flag on
    /// that info is checked.
    /// </summary>
    public bool IsIMFriend()
    {
    SN.UserInfo _userInfo=SocialPlatformManager.GetInstance().GetUserInfoByUid(fromUid);
    return _userInfo!=null?true:false;
    }

	public void Setup(string serializedString)
	{
		this.deserialize(serializedString);
	}

	/// <summary>
	/// Difference between expireDate and Watchdog's current timestamp, so it goes negative once
	/// expired; e.g. expireDate 1000 at timestamp 400 gives 600.
	/// </summary>
	public float RemainTimeInSecond()
	{
		return this.expireDate - Watchdog.GetTimeStamp();
	}

	/// <summary>
	/// Splits on '|' and reads fields by position: first eleven in a fixed order, then three
	/// optional flags. Any exception is logged, fields not yet reached keep their previous values,
	/// and the method returns true either way.
	/// </summary>
	public bool deserialize(string serializedString)
	{		
		string[] valueArray = serializedString.Split("|" [0]);
        
        int index = 0;
        try{
            this.fromUid = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.name = MParser.ArrayItemParseToString(ref valueArray, index++, string.Empty);
            this.level = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.monsterID = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.monsterLevel = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.toUid = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.itemId = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.itemAmount = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.expireDate = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            this.iconUrl = MParser.ArrayItemParseToString(ref valueArray, index++, string.Empty);
            this.itemInboxId = MParser.ArrayItemParseToInt(ref valueArray, index++, 0);
            // Strings that stop after itemInboxId skip this branch. When the flags exist the first
            // set one wins: '1|0|0' gives Request_Stamina, '0|1|1' gives SendBack_Stamina with
            // hasSent true, '0|0|0' gives Gift_Stamina.
            if(valueArray.Length > index){
                bool gift_stamina = MParser.ArrayItemParseToBool(ref valueArray, index++, false);
                bool sendback_stamina = MParser.ArrayItemParseToBool(ref valueArray, index++, false);
                this.hasSent = MParser.ArrayItemParseToBool(ref valueArray, index++, false);
                if(gift_stamina) {
                    this.messageType = MessageType.Request_Stamina;
                } else if(sendback_stamina) {
                    this.messageType = MessageType.SendBack_Stamina;
                } else {
                    this.messageType = MessageType.Gift_Stamina;
                }
            } else {
                // Without flags the record is treated as an unsent gift.
                this.messageType = MessageType.Gift_Stamina;
                this.hasSent = false;
            }
            
            
        } catch(System.Exception ex){
            Debug.Log("error message is " + ex);
        }   
		return true;
	}

	public string serialize()
	{
        // Rebuilds the three trailing flags so deserialize round-trips: the first is 1 only for
        // Request_Stamina (enum value 0), the second only for SendBack_Stamina, and the third is
        // hasSent as 1 or 0.
        string hasItemToTransform = (((int)this.messageType) == 0) ? "1" : "0";
        hasItemToTransform += ("|" + ((this.messageType == MessageType.SendBack_Stamina) ? "1" : "0"));
        hasItemToTransform += "|" + Convert.ToInt32(this.hasSent);
		string seraializedString = this.fromUid + "|" + this.name + "|" + this.level + "|" + this.monsterID + "|" + this.monsterLevel + "|" + this.toUid + "|" + this.itemId+ "|" + this.itemAmount + "|" + this.expireDate+ "|" + this.iconUrl+ "|" + this.itemInboxId + "|" + hasItemToTransform;

		return seraializedString;
	}

    /// <summary>
    /// serialize compares the integer value 0 with Request_Stamina, so Request_Stamina must stay
    /// the first member.
    /// </summary>
    public enum MessageType {
        Request_Stamina,
        Gift_Stamina,
        SendBack_Stamina
    }
}

public class InboxManager : MonoBehaviour, OBDEZA.IMNotificationObserver, IManager
{
	private static InboxManager _instance=null;
	
	public int claimMaximum{
		set;
		get;
	}
	
	public int claimBalance{
		set;
		get;
	}
	
	public int claimExpiry{
		set;
		get;
	}
	
	public bool isInboxReady{
		set{}
		get{
			return false;
		}
	}
	
	/// <summary>
	/// On first use, hides the MainController root in the editor, adds this component to it,
	/// subscribes via Init and hands the instance to MainController.AddLogic. Later calls return
	/// the cached instance until ReleaseInstance clears it.
	/// </summary>
	public static InboxManager GetInstance()
	{
		if (_instance!=null)
		{
			return _instance;
		}
		GameObject mainControllerGO=MainController.GetInstance().GetRoot();
		mainControllerGO.hideFlags=HideFlags.HideInHierarchy|HideFlags.HideInInspector|HideFlags.NotEditable;
		_instance=mainControllerGO.AddComponent<InboxManager>();
		_instance.Init();
		MainController.GetInstance().AddLogic(_instance);
		return _instance;
	}
	
	/// <summary>
	/// Unregisters the observer and destroys the component, then nulls the static so the next
	/// GetInstance builds and registers a fresh one.
	/// </summary>
	public static void ReleaseInstance()
	{
	OBDEZA.MNotificationController.Instance().UnregisterObserver(_instance);
	GameObject.Destroy(_instance);
	_instance=null;
	}
	
	public System.Type ClassType()
	{
	return GetType();
	}
	
	/// <summary>
	/// Subscribes to the inbox-list updated and update-failed notifications delivered to
	/// HandleNotification; ReleaseInstance removes the subscription.
	/// </summary>
	public void Init()
	{	
		isInboxReady=false;
		OBDEZA.MNotificationController.Instance().RegisterObserver(this,OBDEZA.MNotificationIndex.TOS_InboxList_Updated);
		OBDEZA.MNotificationController.Instance().RegisterObserver(this,OBDEZA.MNotificationIndex.TOS_InboxList_UpdateFailed);
	}
	
	public void MUpdate(float deltaTime)
	{
	}
	
	public void SaveAllToDisk()
	{
	}
	
	public void LoadAllFromDisk()
	{
	}
	
	public MainController.Flag GetFlag()
	{
	return MainController.Flag.kFlag_None;
	}
	
	/// <summary>
	/// Null until UpdateInboxListByStrings gets a non-empty array, and set back to null by any null
	/// or empty update.
	/// </summary>
	private TCInboxRecord[] _records;
	/// <summary>
	/// Cleared on every list update so GetInboxList runs SortInboxList once before the next read.
	/// </summary>
	private bool _isSorted;
	
	public void PrintInboxList()
	{
        if (_records != null)
        {
        }
	}
	
	private void SortInboxList()
	{
		if (_records==null)
		{
		return;
		}
	}
	
	/// <summary>
	/// Returns null when nothing is loaded; otherwise returns the stored array itself, so changes
	/// made by the caller affect this manager.
	/// </summary>
	public TCInboxRecord[] GetInboxList()
	{
		if (!_isSorted)
		{
		SortInboxList();
		_isSorted=true;
		}
		return _records;
	}
	
	/// <summary>
	/// Linear scan on itemInboxId, not fromUid; returns the first match, or null when there is no
	/// match or no list.
	/// </summary>
	public TCInboxRecord GetInboxRecordWithItemUid(int uid)
	{
		if (_records==null)
		{
		return null;
		}
		
        foreach (TCInboxRecord _zone in _records)
        {
            if (_zone.itemInboxId==uid)
            {
            	return _zone;
            }
        }
		
		return null;
	}
	
	/// <summary>
	/// Replaces the list instead of merging: each string becomes one record at the same index,
	/// parsed via Setup.
	/// </summary>
	public void UpdateInboxListByStrings(string[] serializedRecords)
	{
		_isSorted=false;
		_records=null;
		if (serializedRecords==null||serializedRecords.Length==0)
		{
			return;
		}
		_records=new TCInboxRecord[serializedRecords.Length];

		for (int i=0;i<serializedRecords.Length;i++)
		{
		var tempRecord=new TCInboxRecord();
		var tempSerialized=serializedRecords[i];
		tempRecord.Setup(tempSerialized);
		_records[i]=tempRecord;
		}
        isInboxReady = true;
	}
	
	/// <summary>
	/// Starts the fetch with the login data from TencentManager and passes both callbacks straight
	/// through to Game.
	/// </summary>
	public void RefreshInboxList(System.Action onSuccess,System.Action onFail)
	{
		TencentLoginData loginData = TencentManager.GetInstance().TC_GetLoginData();
		Game.TencentGetInboxList(loginData, onSuccess, onFail);
		isInboxReady=false;
	}
	
	/// <summary>
	/// Result depends only on claimBalance: zero or less gives false, any positive value true.
	/// </summary>
	public bool CanClaimItemWithItemUid(int itemId)
	{
		if (claimBalance<=0)
		{
			return false;
		}

        return true;
	}
	
	public void ClaimInboxWithId(int uid,int itemId,System.Action<List<int>> onSuccess,System.Action onCancel,bool isClaimAll = false)
	{
        // Claims for the current runtime user's uid with the given itemId and claim-all flag; the
        // success callback receives the claimed ids.
        Game.TencentStartClaimItem(Game.runtimeData.user.uid, itemId, isClaimAll, onSuccess, onCancel);
	}
	
	public bool CanClaimAllItem()
	{
		return true;
	}
	
	public void ReceiveClaimStaminaToPlayerRespond(int respondCode,GameJSON.TencentClaimStaminaData jsonData,System.Action<List<int>> onSuccess,System.Action onFail)
	{
		// Code 1 is the only success path; any other code calls onFail when one is given.
		switch (respondCode)
		{
			case 1:
			{
				// When claimeditemId is null on code 1, neither callback is invoked.
				if (jsonData.data.claimeditemId!=null)
				{
	                    List<int> claimItemIdList = new List<int>();
	                    string[] claimeditemIdArray = jsonData.data.claimeditemId;
	                    if(claimeditemIdArray.Length > 0){
	                        foreach(string itemIdString in claimeditemIdArray){
	                            int idInt = 0;
	                            // TryParse leaves idInt at 0 on failure, so a malformed id is
	                            // added as 0 instead of being skipped.
	                            int.TryParse(itemIdString ,  out idInt);
	                            claimItemIdList.Add(idInt);
	                        }
	                    }
		                // onSuccess runs only inside the Game.SyncUserInfo callback, so user info
		                // is refreshed before callers see the claimed ids.
		                Game.SyncUserInfo(delegate() {
		                    if (onSuccess != null)
		                    {
		                        onSuccess(claimItemIdList);
		                    }
		                });
				}
				break;
			}
			default:
			{
				if (onFail != null)
				{
					onFail();
				}
				break;
			}
		}
	}
	
	public void HandleNotification(MNotificationIndex notificationID,object sender=null,object userInfo=null)
	{
		switch (notificationID)
		{
			case OBDEZA.MNotificationIndex.TOS_InboxList_Updated:
			{
				break;
			}
		case OBDEZA.MNotificationIndex.TOS_InboxList_UpdateFailed:
			{
				break;
			}
		}
	}
}
