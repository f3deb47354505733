/*
 * Tracks the emergency and rolling server-message timestamps and a list of rolling messages, and
 * asks the server for fresh messages when either timestamp has changed. Setting emergencyTimeStamp
 * or rollingTimeStamp to a new value raises the matching isUpdate flag. UpdateMessageFromServer
 * builds a form-style request from those flags and then clears them. The component lives on the
 * MainController root and is registered there like the other managers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Runtime.Serialization.Json;


public class MessageManager : MonoBehaviour, IManager 
{
    /// <summary>
    /// Plain data for one timed message, which SetUpRollingMessage turns into a MessageObject.
    /// </summary>
    public class TimeRangeMessage
    {
        public int      startTime   = 0;
        public int      endTime     = 0;
        public string   message                 = string.Empty;
    }


    public string                   mailPrivateMessage  = string.Empty;
    public List<MessageObject>      rollingMessageList  = new List<MessageObject>();    

    public bool isUpdateEmergency   = false;
    int _emergencyTimeStamp         = 0;
    public int emergencyTimeStamp
    {
        get { return _emergencyTimeStamp; }

        set
        {
            // Only a different value raises the flag. Writing the same timestamp again leaves
            // isUpdateEmergency as it was.
            if (_emergencyTimeStamp != value)
            {
                Debug.Log("Current energency value is " + value);
                Debug.Log("Current energency TimeStamp is " + _emergencyTimeStamp);
                isUpdateEmergency = true;                
                _emergencyTimeStamp = value;
            }
        }
    }

    public bool isUpdateRolling     = false;
    int _rollingTimeStamp           = 0;    
    public int rollingTimeStamp
    {
        get { return _rollingTimeStamp; }

        set
        {
            // Same rule as the emergency setter: only a changed value sets isUpdateRolling.
            if (_rollingTimeStamp != value)
            {
                Debug.Log("Current isUpdateRolling value is " + value);
                Debug.Log("Current isUpdateRolling TimeStamp is " + _rollingTimeStamp);
                isUpdateRolling = true;
                _rollingTimeStamp = value;
            }
        }
    }

    private static MessageManager _instance = null;
    public static MessageManager GetInstance()
    {
        if (_instance != null)
            return _instance;

        GameObject go = MainController.GetInstance().GetRoot();
        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

        _instance = go.AddComponent<MessageManager>();
        _instance.Init();
        
        MainController.GetInstance().AddLogic(_instance);

        return _instance;
    }

    public static void ReleaseInstance()
    {
        Destroy(_instance);
        _instance = null;
    }

    public void Init()
    {
        // The setters compare 0 against the fields' initial 0 and change nothing. The two explicit
        // resets then leave both flags false.
        emergencyTimeStamp  = 0;
        rollingTimeStamp    = 0;
        isUpdateRolling     = false;
        isUpdateEmergency   = false;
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

    public Type ClassType()
    {
        return typeof(MessageManager);
    }



    public void SetUpRollingMessage(List<TimeRangeMessage> messageList)
    {
        // Entries are appended without clearing the existing list first, so two calls keep both
        // batches.
        foreach (var message in messageList)
        {
            MessageObject newMessage = new MessageObject(message.message, message.startTime, message.endTime);

            rollingMessageList.Add(newMessage);
        }
    }

    public void UpdateMessageFromServer()
    {
        // Example: with emergency changed, rolling unchanged and a user present, the body becomes
        // "serverMsg=1&emergency=1&uid=" followed by the uid.
        string reqBody = "serverMsg=1";

        if (isUpdateEmergency)
        {
            reqBody += "&emergency=1";
        }

        if (isUpdateRolling)
        {
            reqBody += "&rolling=1";
        }

        if (Game.runtimeData.user != null)
        {
            reqBody += "&uid=" + Game.runtimeData.user.uid;
        }

        // No request is sent unless a flag is set. The flags are cleared right after the call, not
        // from its callback, which is empty.
        if (isUpdateRolling || isUpdateEmergency)
        {
            Game.ReceiveServerMessage(reqBody, () => { });

            isUpdateRolling = false;
            isUpdateEmergency = false;
        }
    }
}
