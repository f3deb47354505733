/*
 * Lists the account binding options (email, Facebook, Twitter, Weibo) that the config enables,
 * each guarded by a warning dialog before it starts. Setup initializes social support and
 * subscribes to the game's auth success and failure events, and OnExitDidFinish removes both
 * handlers. On auth success, the social credentials are copied into runtime data and a local
 * account bind is attempted. On auth or bind failure, the registration data is reset to a device
 * registration and a failure dialog is shown.
 */
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class Preferences_SocialBinding_View : ListView
{
	ListViewAdapter adapter = new ListViewAdapter ();
	
	public Preferences_SocialBinding_View ()
	{
	}
	
	static float _storedPosition = 0;
	
	public static void ResetStoredPosition ()
	{
		_storedPosition = 0f;
	}
	
	//------------<setUp>
	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		
		_titleName = Locale.t ("MENU_85");
		
		Game.InitSocial ();
		Game.getInstance ().onSocialAuthSuccess += SocialAuthSuccess;
		Game.getInstance ().onSocialAuthFailed += SocialAuthFailed;
		Watchdog.Log ("Social event added");
	}
	
	public override bool ShouldEnterScene ()
	{
		// The adapter is rebuilt on every entry, so the listed options match the current config
		// flags; if none are enabled the list is empty.
		adapter = new ListViewAdapter ();
		
		if (Core.Config.enableEmailConnect) {
			//-----<Email Binding>-----
			adapter.Add (
				new ScrollMenuOptionWithIcon.Content (
				Locale.t ("MENU_113"), MenuIcon.IconType.BINDING_EMAIL, false, 0),
				() => {
					// Email binding only switches views after the warning, while the social
					// entries below start a network wait and then connect.
					_ShowWarning (() => {
						ViewController.SwitchView (ViewIndex.PREFERENCES_EMAIL_BINDING);
					});
				}
			);
		}
		
		if (Core.Config.enableFacebookConnect) {
			//-----<Facebook Binding>------
			adapter.Add (
				new ScrollMenuOptionWithIcon.Content (
				Locale.t ("MENU_110"), MenuIcon.IconType.BINDING_FACEBOOK, false, 0),
				() => {
					_ShowWarning (() => {
						Game.NetworkWaiting ();
						Game.Connect (Game.LoginType.Facebook);
					});
				}
			);
		}				
		
		if (Core.Config.enableTwitterConnect) {
			//-----<Twitter Binding>------
			adapter.Add (
				new ScrollMenuOptionWithIcon.Content (
				Locale.t ("MENU_111"), MenuIcon.IconType.BINDING_TWITTER, false, 0),
				() => {
					_ShowWarning (() => {
						Game.NetworkWaiting ();
						Game.Connect (Game.LoginType.Twitter);
					});
				}
			);
		}
		
		if (Core.Config.enableWeiboConnect) {
			//-----<Weibo Binding>------
			adapter.Add (
				new ScrollMenuOptionWithIcon.Content (
				Locale.t ("MENU_112"), MenuIcon.IconType.BINDING_SINA, false, 0),
				() => {
					_ShowWarning (() => {
						// ---- for weibo network connection will be trigget by SSO.
						Game.Connect (Game.LoginType.Weibo);
					});
				}
			);
		}
		
		
		listPrefab = ListPrefab.Create (gameObject.transform, (float position) => _storedPosition = position);
		listPrefab.Setup (adapter, Core.globalPrefab.ScrollMenuOptionWithIcon, _storedPosition);
		
		return base.ShouldEnterScene ();
	}
	
	public override void OnExitDidFinish ()
	{		
		// Mirrors the two subscriptions in Setup, so the handlers stop firing once this view has
		// finished exiting.
		Game.getInstance ().onSocialAuthSuccess -= SocialAuthSuccess;
		Game.getInstance ().onSocialAuthFailed -= SocialAuthFailed;
		Watchdog.Log ("Social event cleared");
		base.OnExitDidFinish ();
	}
	
	private void _ShowWarning (System.Action onCompete)
	{		
		PresetDialog.Create.Social_Binding_Warning (onCompete).Show ();
	}
	
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.PREFERENCES_MAINMENU);
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
	}
	
	private void SocialAuthSuccess (string method, Dictionary<string, string> param)
	{
		Watchdog.Log ("Social Auth Success");
		
		Game.runtimeData.registrationType = method;
		// Each missing key falls back to an empty string; for example, a result carrying only uid
		// and token leaves secret and name empty.
		Game.runtimeData.registrationSocialUID = param.ContainsKey ("uid") ? param ["uid"] : string.Empty;
		Game.runtimeData.registrationSocialToken = param.ContainsKey ("token") ? param ["token"] : string.Empty;
		Game.runtimeData.registrationSocialSecret = param.ContainsKey ("secret") ? param ["secret"] : string.Empty;
		Game.runtimeData.registrationSocialName = param.ContainsKey ("name") ? param ["name"] : string.Empty;
		
		// Ends the network wait started when the connection began, before the bind request is
		// sent.
		Game.NetworkCompleted (null);
		// The bind uses the UID, token and secret just stored. On failure, the registration is
		// reset to device with empty credentials, the same reset SocialAuthFailed performs.
		Game.BindLocalAccount (Game.runtimeData.registrationType, () => {
			PresetDialog.Create.Social_Binding_Success (() => {
				ViewController.SwitchView (ViewIndex.PREFERENCES_MAINMENU);
			}).Show ();
		},
		
		() => {
			Watchdog.Log ("Social Binding Failed");
			
			Game.runtimeData.registrationType = "device";
			Game.runtimeData.registrationSocialUID = string.Empty;
			Game.runtimeData.registrationSocialToken = string.Empty;
			Game.runtimeData.registrationSocialSecret = string.Empty;
			Game.runtimeData.registrationSocialName = string.Empty;
			
			PresetDialog.Create.Social_Binding_Failed ().Show ();
		},
		
		Game.runtimeData.registrationSocialUID, 
		Game.runtimeData.registrationSocialToken, 
		Game.runtimeData.registrationSocialSecret);
	}
	
	private void SocialAuthFailed ()
	{
		Watchdog.Log ("Social Auth Failed");
		
		// Falls back to a device registration and clears any credentials left over from an earlier
		// auth attempt.
		Game.runtimeData.registrationType = "device";
		Game.runtimeData.registrationSocialUID = string.Empty;
		Game.runtimeData.registrationSocialToken = string.Empty;
		Game.runtimeData.registrationSocialSecret = string.Empty;
		Game.runtimeData.registrationSocialName = string.Empty;
		
		// Closes the network wait even though auth failed, before the failure dialog is shown.
		Game.NetworkCompleted (null);
		
		PresetDialog.Create.Social_Login_Failed ().Show ();
	}
}
