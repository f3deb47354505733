/*
 * Sends the game's HTTP requests and interprets the JSON replies. All Request and DataRequest
 * overloads end in _startURLRequest, which picks a base URL, splits parameters into a hashed set
 * and a separate set, adds session and device fields and a checksum, drops too-fast repeats and
 * sends with a timeout chosen by connection type. RespondChecker.Validate takes a finished
 * URLRequest, deserializes it as a BaseJson type, passes server message data to MessageManager and
 * dispatches on the respond code; special codes show dialogs, log in again, retry or quit, and
 * only the remaining codes reach the caller's validator.
 */
using UnityEngine;
using JsonFx.Json;
using GameJSON;
using System;
using System.Linq;
using System.Collections.Generic;

public class API 
{

	public static bool instantDialog = false;
	public static bool forceShowWaiting = false;

	/// <summary>
	/// URL and timestamp of the last accepted request; the same fullURL again less than
	/// min_request_interval timestamp units later is dropped.
	/// </summary>
	public static string last_request_url = string.Empty;
	private static int last_request_timestamp = 0;
	private static int min_request_interval = 1;

	/// <summary>
	/// Each value is cast to int and passed to URLRequest.Send; on carrier data NORMAL (1000)
	/// becomes INSTANT (0), and SLIENT suppresses the no-network notice.
	/// </summary>
	public enum Mode
	{
		SLIENT = -1,
		RETRYONLY = 1,
		RETRYWITHTIPS = 2,
		RETRYWITHLOADING = 3,
		ISSENDONLY = 4,
		OFFLINE_AVAILABLE = 5,
		NORMAL = 1000,
		INSTANT = 0
	}

	/// <summary>
	/// hash is the checksum sent with the request; it stays empty for config and data requests, and
	/// a throttled call returns null instead of a Result.
	/// </summary>
	public class Result
	{
		public string hash = string.Empty;
	}
	
	/// <summary>
	/// Overloads only fill defaults: no-op callbacks and a null param, which later becomes an empty
	/// dictionary.
	/// </summary>
	public static Result Request( string path, Mode mode = Mode.NORMAL )
	{
		return Request( path, (a) => {}, (a) => {}, mode );
	}
	
	public static Result Request( string path, Dictionary<string,object> param, Mode mode = Mode.NORMAL )
	{
		return Request( path, param, (a) => {}, (a) => {}, mode );
	}
	
	public static Result Request( string path, Action<URLRequest> onSuccess, Mode mode = Mode.NORMAL )
	{
		return Request( path, onSuccess, (a) => {}, mode );
	}
	
	public static Result Request( string path, Dictionary<string,object> param, Action<URLRequest> onSuccess, Mode mode = Mode.NORMAL )
	{
		return Request( path, param, onSuccess, (a) => {}, mode );
	}
	
	public static Result Request( string path, Action<URLRequest> onSuccess, Action<URLRequest> onFailed, Mode mode = Mode.NORMAL )
	{
		return Request( path, null, onSuccess, onFailed, mode );
	}
	
	public static Result Request( string path, Dictionary<string,object> param, Action<URLRequest> onSuccess, Action<URLRequest> onFailed, Mode mode = Mode.NORMAL )
	{
		return _startURLRequest( path, param, onSuccess, onFailed, mode );
	}
	
	public static Result DataRequest( string path, Action<URLRequest> onSuccess, Mode mode = Mode.NORMAL )
	{
		return DataRequest( path, new Dictionary<string,object>(), onSuccess, mode );
	}
	
	public static Result DataRequest( string path, Dictionary<string,object> param, Action<URLRequest> onSuccess, Mode mode = Mode.NORMAL )
	{
		return _startURLRequest( path, param, onSuccess, (a) => {}, mode, true );
	}
	
	
	/// <summary>
	/// Returns the Result even when nothing is sent because the device reports no network.
	/// </summary>
	private static Result _startURLRequest( string path, Dictionary<string,object> param, Action<URLRequest> onSuccess, Action<URLRequest> onFailed, Mode mode = Mode.NORMAL, bool isDataRequest = false )
	{

		Result ret_result = new Result();

		ViewController.UnloadResources();
		
		// fix param
		if( param == null )
		{
			param = new Dictionary<string, object>();
		}
		
		// config
		
		string domainName = string.Empty;
		
		// The first path segment picks the base: config paths prefer a non-empty remote app config
		// URL, and data requests swap "/api" for "/tosapi"; neither base gets a slash added before
		// path.
		if( path.Split('/').First() == "config" )
		{				
			string UrlFromRemote = Native.SystemInformation.AppConfigURL ();
			if (UrlFromRemote != null && !UrlFromRemote.Equals (string.Empty))
			{
				domainName = UrlFromRemote;					
			}
			else
			{
				domainName = Core.Config.API_Config_Base_URL;
			}
		}
		else if( isDataRequest )
		{
			domainName = Core.Config.API_Base_URL.Replace( "/api", "/tosapi" );
		}
		else
		{
			// Adds a trailing slash only when missing: a base ending "api" becomes "api/", while
			// one already ending in '/' is unchanged.
			domainName = Core.Config.API_Base_URL + (Core.Config.API_Base_URL[ Core.Config.API_Base_URL.Length-1 ] != '/' ? "/" : string.Empty);
		}
		
		// build param
		Dictionary<string,object> paramNormal = new Dictionary<string, object>();
		Dictionary<string,object> paramHTML5 = new Dictionary<string, object>();
		
		// Listed keys go to paramHTML5 and stay out of the hash; every other key goes to
		// paramNormal, which is hashed.
		List< string > html5ParamKeyList = new List<string>() 
		{
			"transactionId",
			"transactionReceipt",
			"productData",
			"purchaseToken",
			"savedTransactions",
			"logmessage",
			"logwarning",
			"file",
			"textures",
			"restoreDump",
			"acs",
			"y",
			"z",
			"aa",
			"ab",
			"ac",
			"ad",
			"ae",
			"af",
			"ag",
			"ah",
			"ai",
			"aj",
			"ak",
			"al",
			"am",
			"an",
			"ap",
			"aq",
			"ar",
			"as",
			"gamePlayData",
			"gamePlayTLData",
			"error",
			"exception"
		};
		
		foreach( KeyValuePair<string,object> item in param )
		{
			if( html5ParamKeyList.Contains( item.Key ) )
			{
				paramHTML5.Add( item.Key, item.Value );
			}
			else
			{
				paramNormal.Add( item.Key, item.Value );
			}
		}
		
		if( !isDataRequest && path.Split('/').First() != "config" )
		{
			try
			{
				// On user/login, or when no user exists, uid and session are not added;
				// caller-supplied values always win.
				if( Game.runtimeData.user != null && path != "user/login" )
				{
					if( !paramNormal.ContainsKey( "uid" ) )
					{
						paramNormal.Add("uid",Game.runtimeData.user.uid);
					}
					if( !paramNormal.ContainsKey( "session" ) )
					{
						paramNormal.Add("session",Game.runtimeData.user.session);
					}
				}
				
				// Add throws if the caller already passed this key (likewise version, timestamp,
				// timezone, nData); the catch then records it and the rest of this block is
				// skipped.
				paramNormal.Add("language",Native.SystemInformation.Locale);
				
				if( !paramNormal.ContainsKey( "platform" ) )
				{
					paramNormal.Add ("platform", Native.SystemInformation.Platform.ToLower ());
				}
				
				paramNormal.Add("version",Native.SystemInformation.Version);
				
				paramNormal.Add("timestamp",Watchdog.GetTimeStamp().ToString());
				paramNormal.Add("timezone",Native.SystemInformation.TimeZone);
				// MD5 of a substring of Encryption.Key starting at a random index 0–15 with random
				// length 4–15, since int Random.Range excludes its upper bound.
				paramNormal.Add("nData", Encryption.MD5(Encryption.Key.Substring(UnityEngine.Random.Range(0,16), UnityEngine.Random.Range(4,16))));
				
				paramHTML5.Add("systemInfo", Native.SystemInformation.SummaryJSON);
			}
			catch( Exception ex )
			{
				// The exception is not rethrown: the request still goes out with error=true and
				// the exception text in paramHTML5, joined with '|' onto any existing entry.
				if( paramHTML5.ContainsKey( "error" ) )
				{
					paramHTML5["error"] = true;
				}
				else
				{
					paramHTML5.Add("error", true);
				}
				
				if( paramHTML5.ContainsKey( "exception" ) )
				{
					paramHTML5["exception"] = paramHTML5["exception"] + "|" + ex.ToString();
				}
				else
				{
					paramHTML5.Add("exception", ex.ToString());
				}
			}
			
			if( Game.tutorialMode && path == "floor/enter")
			{
				paramNormal.Add("tutorialVersion", Core.Config.TUTORIAL_VERSION);
			}
			// Bookmarks are resent on every request while isMyFavChanged is set; a successful
			// request whose path does not start with "config/" clears it.
			if( Game.Config.isMyFavChanged )
			{
				paramNormal.Add( "bookmarks", UnityEngine.PlayerPrefs.GetString("USER_BOOKMARK", string.Empty) );
			}
			// The hash covers "/api/" + path + the query of paramNormal as it stands here, so
			// parameters added to paramNormal later are sent unhashed.
			ret_result.hash = Checksum.GetHash( "/api/" + path + URLBuilder.BuildQuery(paramNormal,true), string.Empty );
			paramNormal.Add("hash", ret_result.hash );
		}
		
		// create normal request
		URLRequest request = new URLRequest(domainName+path, (request0)=> {
			
			// Success runs Game.NetworkCompleted (except for floor/enter), clears the bookmark
			// flag, then calls onSuccess; failures go only to Game.NetworkFailed.
			if( path != "floor/enter" )
			{
				Game.NetworkCompleted(request0);
			}
			
			if( path.IndexOf("config/") != 0 )
			{
				Game.Config.isMyFavChanged = false;
			}
			
			onSuccess(request0);
			
		}, (request1)=> {
			
			Game.NetworkFailed(request1);
			
		}, Game.NetworkWaiting )
			.WithParam( paramNormal, paramHTML5 );
		
		// A repeat of the same fullURL inside the interval is logged and returns null without
		// sending; only accepted requests update the stored URL and time.
		if( last_request_url != string.Empty && request.fullURL == last_request_url && Watchdog.GetTimeStamp() - last_request_timestamp < min_request_interval )
		{
			Debug.LogError("*** API Calling too fast ***\n" + request.fullURL );
			
			return null;
		}
		
		last_request_url = request.fullURL;
		last_request_timestamp = Watchdog.GetTimeStamp();

		// Timeout is 15000 on a local network and 30000 on carrier data; with no network nothing
		// is sent.
		switch( UnityEngine.Application.internetReachability )
		{
			case NetworkReachability.NotReachable:
				if( mode != Mode.SLIENT )
				{
					Game.NetworkNotavailable(request);
				}
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				request.Send( (int)mode, 15000 );
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				if (mode == Mode.NORMAL)
				{
					mode = Mode.INSTANT;
				}
				request.Send( (int)mode, 30000 );
				break;
		}

		return ret_result;

	}
	
};

public class RespondChecker
{
	/// <summary>
	/// Respond code of the last checked reply; 2 when deserialization failed.
	/// </summary>
	public static int lastRespondCode = 2;
	
	/// <summary>
	/// Passes serverMessage emergency, rolling and mail values to MessageManager, except for
	/// server_message URLs, then continues in SwitchCaseToContinue, which parses the body again. If
	/// T is not a BaseJson, the null cast throws and is handled as a parse failure.
	/// </summary>
	public static void Validate<T>( URLRequest request, Action<int,T> validator )
	{
		int respond = 2;
		object deserializedObject =  default(T);
		
		try 
		{
			Watchdog.Log("*** RespondChecker : Validate -> Deserialize<" + typeof(T).ToString() + ">() ***");
			deserializedObject = JsonReader.Deserialize<T>(request.RespondText);
			Watchdog.Log("*** RespondChecker : Validate -> Deserialize<" + typeof(T).ToString() + ">() End ***");
			respond = ( deserializedObject as GameJSON.BaseJson ).respond;
		}
		catch( Exception ex )
		{
			Watchdog.LogError("*** RespondChecker : Validate -> Deserialize<" + typeof(T).ToString() + ">() Error! " + ex.ToString() + "***");
			Watchdog.LogError(request.RespondCode+"\n"+request.RespondText);
			deserializedObject = new GameJSON.BaseJson();
		}
		
		Watchdog.Log("RespondChecker: #" + respond);
		lastRespondCode = respond;
		
		string serverMsg = string.Empty;
		
		if( !request.fullURL.Contains("server_message") && ( deserializedObject as BaseJson ).serverMessage != null )
		{
			MessageManager.GetInstance().emergencyTimeStamp = ( deserializedObject as BaseJson ).serverMessage.emergency;
			MessageManager.GetInstance().rollingTimeStamp = ( deserializedObject as BaseJson ).serverMessage.rolling;
			MessageManager.GetInstance().mailPrivateMessage = ( deserializedObject as BaseJson ).serverMessage.mail;
			
			MessageManager.GetInstance().UpdateMessageFromServer();
		}
		
		if ( !string.IsNullOrEmpty(serverMsg) )
		{
			Game.ReceiveServerMessage(serverMsg, ()=> {
				SwitchCaseToContinue<T>(request, validator);
			});
				
		}
		else
		{
			SwitchCaseToContinue<T>(request, validator);
		}
	}
	
	/// <summary>
	/// Codes with a case handle the reply themselves and never call validator; only the other codes
	/// re-enable the heartbeat and reach it.
	/// </summary>
	public static void SwitchCaseToContinue<T>(URLRequest request, Action<int,T> validator)
	{
		int respond = 2;
		object respondObject = default(T);
		T deserializedObject =  default(T);
		
		try 
		{
			Watchdog.Log("*** RespondChecker : Validate -> Deserialize<" + typeof(T).ToString() + ">() ***");
			respondObject = JsonReader.Deserialize<T>(request.RespondText);
			deserializedObject = (T)respondObject;
			Watchdog.Log("*** RespondChecker : Validate -> Deserialize<" + typeof(T).ToString() + ">() End ***");
			respond = ( respondObject as GameJSON.BaseJson ).respond;
		}
		catch( Exception ex )
		{
			// On failure respond stays 2, validator would receive default(T), and respondObject
			// becomes an empty BaseJson so the dialog cases can still read its fields.
			Watchdog.LogError("*** RespondChecker : Validate -> Deserialize<" + typeof(T).ToString() + ">() Error! " + ex.ToString() + "***");
			Watchdog.LogError(request.RespondCode+"\n"+request.RespondText);
			respondObject = new GameJSON.BaseJson();
		}
		
		Watchdog.Log("RespondChecker: #" + respond);
		lastRespondCode = respond;
		
		switch( respond )
		{
		// The kick, open-dialog, update, maintenance and unavailable cases clear restoreOnResume
		// and the gameplay loading flag before showing their dialog.
		case GameJSON.BaseJson.RESPOND_KICK:
			Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag = false;
			DialogBuilder kickbuilder = new DialogBuilder();
			kickbuilder.SetTitle(Locale.t("DIALOG_135"));
			kickbuilder.AddButton(Locale.t("LABEL_OK"), ()=> {
				UnityEngine.Application.Quit();
			},false,true,500);
			kickbuilder.Show();
			break;
		case GameJSON.BaseJson.RESPOND_OPEN_DIALOG:
			Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag = false;
			DialogBuilder timeoutbuilder = new DialogBuilder();
			timeoutbuilder.SetMessage(Locale.t("DIALOG_155"));
			timeoutbuilder.AddButton(Locale.t("LABEL_143"), ()=> {
				MenuLayer.dataUpdateBlock = false;
				TutorialController.currentStepIndex = 0;
				RestoreGameplay.End(false);
				// These purchase and retry URLs redo the Tencent login and force Core.DailyUpdate;
				// any other URL logs in again through Game.Login, then shows announcements and
				// opens the world map.
				if( request.fullURL.Contains("user/diamond/extend_box") || 
					request.fullURL.Contains("user/diamond/restore_stamina") || 
					request.fullURL.Contains("user/diamond/luckydraw") || 
					request.fullURL.Contains("user/diamond/extend_friend") || 
					request.fullURL.Contains("floor/retry") )
				{
					TutorialController.currentStepIndex = 0;
					MenuLayer.dataUpdateBlock = false;
					
					TencentManager.TC_LoginType loginType = TencentManager.PlatformKeyToLoginType( Game.runtimeData.registrationType );
					TencentManager.GetInstance().TC_Login( loginType, TencentManager.STATE_LOGIN );
					
					Core.DailyUpdate(true);
				}
				else
				{
					Game.NetworkWaiting();
					TencentLoginData loginData = TencentManager.GetInstance().TC_GetLoginData();
					Game.Login(
					() => {
						Game.NetworkCompleted(null);
						Core.ShowAnnouncemnetAndMessage(()=>{
							ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
						}, false);
					}
					, true, loginData);
				}
			},false,true,500);
			timeoutbuilder.Show();
			break;
		// Plain failure codes go to Game.NetworkFailed.
		case GameJSON.BaseJson.RESPOND_FAILED:
		case GameJSON.BaseJson.RESPOND_ERROR:
		case GameJSON.BaseJson.RESPOND_FATAL:
		case GameJSON.BaseJson.RESPOND_BAD:
			Game.NetworkFailed(request);
			break;
		case GameJSON.BaseJson.RESPOND_APP_UPDATE:
			Game.restoreOnResume = false;
			
			Game.runtimeData.enterGameplayLoadingFlag = false;

			DialogBuilder updatebuilder = new DialogBuilder();
			updatebuilder.SetTitle(Locale.t("DIALOG_162"));
			
			updatebuilder.AddButton(Locale.t("LABEL_143"), ()=> {
				TutorialController.currentStepIndex = 0;
				MenuLayer.dataUpdateBlock = false;
				
				TencentManager.TC_LoginType loginType = TencentManager.PlatformKeyToLoginType( Game.runtimeData.registrationType );
				TencentManager.GetInstance().TC_Login( loginType, TencentManager.STATE_LOGIN );
				
				Core.DailyUpdate(true);
			},false,true,500);
			updatebuilder.Show();
			break;
		case GameJSON.BaseJson.RESPOND_MAINTAIN:
			Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag = false;
			
			DialogBuilder maintainBuilder = new DialogBuilder();
			maintainBuilder.SetTitle(Locale.t("DIALOG_86"));
			maintainBuilder.SetMessage(Locale.t("DIALOG_88"));
		
			maintainBuilder.AddButton(Locale.t("DIALOG_89"), ()=> {
				// The button opens the url sent in the reply.
				UnityEngine.Application.OpenURL(( respondObject as GameJSON.BaseJson ).url);
			},false,false,500);
			maintainBuilder.Show();
			
			break;
		case GameJSON.BaseJson.RESPOND_RECEIPT_ERROR:
			DialogBuilder receiptbuilder = new DialogBuilder();
			receiptbuilder.SetTitle(Locale.t("DIALOG_317"));
			receiptbuilder.SetMessage(( respondObject as GameJSON.BaseJson ).errorMessage);
			receiptbuilder.AddButton(Locale.t("LABEL_OK"), null, false, true);
			receiptbuilder.Show();
			break;
		// Stops the heartbeat and resends the same request after wait × 1000 (wait 3 gives 3000),
		// first showing hints or loading if the request asks, while a dialog shows the server
		// text.
		case GameJSON.BaseJson.RESPOND_HEART_BEAT_ERROR:
			UnityEngine.Debug.Log("Current heart beat stopped");
			TencentManager.GetInstance().StartHeartBeat = false;
			Timer.Create( ( respondObject as GameJSON.BaseJson ).wait * 1000, ( bool timeout ) => {
				if( request.RetryShowTips )
				{
					Game.ShowHints();
				}
				if( request.RetryShowLoading )
				{
					Game.NetworkWaiting();
				}
				request.Send();
			},false ).Run();
			
			DialogBuilder errBuilder = new DialogBuilder();
			errBuilder.SetTitle(Locale.t("DIALOG_134"));
			errBuilder.SetScrollText(( respondObject as GameJSON.BaseJson ).errorMessage, true);
			errBuilder.AddLoadingImage();
			errBuilder.Show();
			
			break;
		// No button is added to this dialog.
		case GameJSON.BaseJson.RESPOND_UNAVAILABLE:
			Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag = false;
					
			DialogBuilder unavailableBuilder = new DialogBuilder();
			unavailableBuilder.SetTitle( Locale.t("DIALOG_151") );
			
			string unavailableMsg = ( respondObject as GameJSON.BaseJson ).errorMessage;
			
			if( !string.IsNullOrEmpty( unavailableMsg ) )
			{
				unavailableBuilder.SetScrollText( unavailableMsg, true );
			}

			unavailableBuilder.Show();
			
			break;
			
		default:
			TencentManager.GetInstance().StartHeartBeat = true;
			validator(( respondObject as GameJSON.BaseJson ).respond, deserializedObject);
			break;
		}

	}

}
