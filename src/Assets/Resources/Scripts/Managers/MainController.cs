/*
 * Runs a hidden singleton GameObject that owns the managers registered through AddLogic. Init
 * calls each manager's GetInstance and then loads every manager that registered during those
 * calls. Update ticks the managers flagged for the update loop once per frame. Pausing or quitting
 * saves all managers and the player prefs. RemoveAll tears the managers down through reflection
 * and rebuilds them.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
public class MainController : MonoBehaviour 
{
	public  enum Flag : int
	{
		kFlag_None 			= 0,
		kFlag_UpdateLoop	= 1
	};

	float				_elapsedTime = 0.0f; 
	bool 				_isInited = false;

	List<IManager> 		_logics;
	List<IManager>		_logicsUpdate;

	private static MainController _instance = null;
	public static MainController GetInstance()
	{
		if( _instance != null )
			return _instance;

		GameObject go = new GameObject("MainController");
		go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
		
		// _instance is assigned before Init runs, so managers created inside Init that call
		// GetInstance get this controller back instead of building a second one.
		_instance = go.AddComponent<MainController>();
		_instance.Init();

    	return _instance;
	}

	private void SaveAll()
	{
		foreach( var logic in _logics )
		{
			logic.SaveAllToDisk();
		}

		MPlayerPrefManager.GetInstance().SaveAll();
	}

    public void RemoveAll()
    {
        Debug.Log("Removeall");
        // Types are copied out first because _logics is cleared below and refilled as each rebuilt
        // manager registers itself again.
        List<Type> classTypeList = new List<Type>();

        foreach (var logic in _logics)
        {
            Type classType = logic.ClassType();

            classTypeList.Add(classType);

            MethodInfo releaseInstance = classType.GetMethod("ReleaseInstance", BindingFlags.Public | BindingFlags.Static);
            if (releaseInstance == null)
            {
                Debug.LogError("ReleaseInstance method cannot be null, Class(" + classType.Name + ")");
            }
            releaseInstance.Invoke(null, null);
        }
        _logics.Clear();
        _logicsUpdate.Clear();


        // Player prefs are recreated before the managers, so they exist when the managers come
        // back.
        MPlayerPrefManager.ReleaseInstance();
        MPlayerPrefManager.GetInstance();

        //  Singletons GETINSTANCE ONLY
        foreach (var classType in classTypeList)
        {

            MethodInfo getInstance = classType.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static);
            if (getInstance == null)
            {
                Debug.LogError("GetInstance method cannot be null, Class(" + classType.Name + ")");
            }
            getInstance.Invoke(null, null);
        }
    }
	
	public void AddLogic( IManager mgr )
	{
		if( _logics.Contains( mgr ) == false )
		{
			_logics.Add( mgr );
			// Bitwise test: flag 1 gives 1 & 1 = 1, above 0, so the manager is also ticked;
			// kFlag_None gives 0, so the manager is only saved and loaded.
			if((Flag.kFlag_UpdateLoop & mgr.GetFlag()) > (Flag)0)
			{
				_logicsUpdate.Add(mgr);
			}
		}
	}
	
	public void RemoveLogic( IManager mgr )
	{
		if( _logics.Contains( mgr ) )
		{
			_logics.Remove( mgr );
		}
		
		if( _logicsUpdate.Contains( mgr ) )
		{
			_logicsUpdate.Remove( mgr );
		}
	}
	
	public GameObject GetRoot()
	{
		return gameObject;
	}
	
	void Init()
	{
		Debug.Log("Main Controller Init");
		// Both lists must exist before the GetInstance calls below, because new managers add
		// themselves through AddLogic.
		_logics	 			= new List<IManager>(6);
		_logicsUpdate 		= new List<IManager>(6);

		MPlayerPrefManager.GetInstance();
		NotificationCenter.GetInstance();
		
		RankingManager.GetInstance();
		InboxManager.GetInstance();
		FriendManager.GetInstance();
		SocialPlatformManager.GetInstance();
        FixedTimeRewardManager.GetInstance();
        RentalCardManager.GetInstance();

		MessageManager.GetInstance();

		foreach( var logic in _logics )
		{
			logic.LoadAllFromDisk();
		}

		_isInited = true;
	}

	void OnApplicationFocus()
	{
	}

	void OnApplicationPause()
	{
		SaveAll();
	}
	
	void OnApplicationQuit()
	{
		SaveAll();
	}
	
	void Start()
	{
		
	}

    void Update()
	{
		// No ticking happens until Init has finished.
		if (_isInited == false)
			return;

		float deltaTime = Time.deltaTime;
		
		_elapsedTime += deltaTime;

		foreach (var logic in _logicsUpdate)
		{		
			logic.MUpdate (deltaTime);
		}
	}
}
