/*
 * Builds the preferences main menu, a list of entries that open other preference views, show the
 * seven-day login reward or the credits dialog, open external links, or log out. Contact, logout,
 * privacy policy and website entries are added only when configuration and translations allow
 * them, and two test entries appear only in debug builds. Each Setup creates a fresh adapter, so
 * the list reflects the configuration at that moment. The scroll position is kept in a static
 * field across instances.
 */
using TOS;
using UnityEngine;

public class Preferences_MainMenu_View : ListView
{
	/// <summary>
	/// Replaced with a new adapter at the start of every Setup, so entries never pile up across
	/// repeated setups.
	/// </summary>
	ListViewAdapter adapter = new ListViewAdapter ();

	public Preferences_MainMenu_View ()
	{
	}

	/// <summary>
	/// Shared by all instances. The list's scroll callback updates it and Setup uses it as the
	/// starting offset, until ResetStoredPosition puts it back to 0.
	/// </summary>
	static float _storedPosition = 0;

	public static void ResetStoredPosition ()
	{
		_storedPosition = 0f;
	}

	//------------<setUp>
	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		
		_titleName = Locale.t ("MENU_28");
		
		adapter = new ListViewAdapter ();
		
		//----------<Login Reward>---------
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("DIALOG_24"), -1, false, 0),
			() => { // <-------Click Callback
				// Runs a chain of callbacks: fetch the seven-day reward, set its message, and show
				// the announcement and message. Only after all of that does it switch back to this
				// menu.
				ViewController.SwitchView (ViewIndex.PREFERENCES_MAINMENU, () => {
					Game.GetSevenDayReward (() => {
						Game.SetSevenDaysRewardMessage (Game.getSevenDaysMessage, () => {
							//display
							Core.ShowAnnouncemnetAndMessage (() => {
								ViewController.SwitchView (ViewIndex.PREFERENCES_MAINMENU, null);
							}, true);
						});
					}, null);	
				});
			}
		);
		
		//-------<SwitchView>---<Setting>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_22"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.PREFERENCES_SETTING);
			}
		);
		
		//-------<SwitchView>---<Change Name>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_24"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.PREFERENCES_CHANGE_NAME);
			}
		);
		
		//-------<SwitchView>---<Social Binding>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_85"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.PREFERENCES_SOCIAL_BINDING);
			}
		);
		
		//-------<SwitchView>---<Gallery>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_23"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.PREFERENCES_GALLERY, null);
			}
		);
		
		//-------<SwitchView>---<Contact>-----
		if (IsTranslationKeyEmpty ("MENU_72") && !ContactConfigEmpty ()) {
			// The contact entry has two forms. When MENU_72 has no translation (Locale.t returns
			// the key) and a helpdesk URL or mail is configured, tapping opens a mailto link to
			// the helpdesk mail. When the key does translate and contact config is present,
			// tapping opens the contact view. With neither a helpdesk URL nor mail, no contact
			// entry is added.
			adapter.Add (
			 new ScrollMenuOptionBasic.Content (
				 Locale.t ("MENU_72"), -1, false, 0),
			 () => { // <-------Click Callback
				 Application.OpenURL (new Email (Email.Type.OTHER).GetMailtoURL (Core.Config.helpdeskMail));
			 }
		 );
		} else if (!ContactConfigEmpty ()) {
			adapter.Add (
			 new ScrollMenuOptionBasic.Content (
				 Locale.t ("MENU_72"), -1, false, 0),
			 () => { // <-------Click Callback
				 ViewController.SwitchView (ViewIndex.PREFERENCES_CONTACT);
			 }
		 );
		}
		
		//-------<SwitchView>---<Manual>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_25"), -1, false, 0),
			() => {  // <-------Click Callback
				ViewController.SwitchView (ViewIndex.PREFERENCES_GAME_MANUAL);
			}
		);
		
		//-------<Credit>---<Credit>-------
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_26"), -1, false, 0),
			() =>  // <-------Click Callback
			{
				
				// The credits dialog is built inside the SwitchView callback, and its OK button
				// returns to this menu.
				ViewController.SwitchView (() => {
					DialogBuilder dialogBuilder = new DialogBuilder ();
					
					//----<SET_Basic>----
					dialogBuilder.SetTitle (Locale.t ("MENU_26"));
					dialogBuilder.AlignCenter = true;
					dialogBuilder.ForceBreakByWord = true;
					dialogBuilder.SetScrollText (Locale.t ("CREDIT"));
					
					dialogBuilder.AddButton (Locale.t ("LABEL_OK"), () => {						
						ViewController.SwitchView (ViewIndex.PREFERENCES_MAINMENU);
					});
					
					//-------<SHOW DIALOG>--------
					dialogBuilder.Show ();
				}
				);                
				
			}
		);
		
		//-------<SwitchView>---<Text Viewer>-----2016.03.27
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("LABEL_TC_104"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.TEXT_VIEWER);
			}
		);
		
		//-------<SwitchView>---<Logout>------
		
		if (Core.Config.isLogoutButtonEnabled ()) {
			// Added only when the config enables the logout button; tapping calls Game.Logout
			// directly, with no dialog in between.
			adapter.Add (
				new ScrollMenuOptionBasic.Content (
					Locale.t ("MENU_115"), -1, false, 0),
				() => { // <-------Click Callback
					Game.Logout ();
				}
			);
		}
		
		
		//-----<PRIVACY_POLICY>
		if (Core.Config.privacyUrl != string.Empty && Locale.t ("MENU_27") != "MENU_27") {
			// Both conditions must hold: a non-empty privacy URL, and a MENU_27 translation that
			// differs from the key itself. Otherwise the entry is left out.
			adapter.Add (
				new ScrollMenuOptionBasic.Content (
					Locale.t ("MENU_27"), -1, false, 0),
				() => { // <-------Click Callback
					Application.OpenURL (Core.Config.privacyUrl);
				}
			);
		} 
		
		//-----<Link to Website>-----
		if(Core.Config.websiteUrl != string.Empty){
			// Shown only when a website URL is configured.
			adapter.Add(
				new ScrollMenuOptionBasic.Content(
					Locale.t("MENU_120"), -1, false, 0),
				() => {
					Application.OpenURL(Core.Config.websiteUrl);
				}
			    );
		}
		
		//-----<DEBUG-Test_BreakRecordAnimation>-----
		if (Debug.isDebugBuild) {
			// Debug-build entries; their labels are literal strings rather than localized keys.
			adapter.Add (
				new ScrollMenuOptionBasic.Content (
					"Disk Space", -1, false, 0),
				() => {  // <-------Click Callback
					DialogBuilder dialogBuilder = new DialogBuilder ();
					//----<SET_Basic>----
					dialogBuilder.SetTitle (Locale.t ("LABEL_TC_1"));
					dialogBuilder.AddButton (Locale.t ("LABEL_BACK"), () => {
						Debug.Log ("Back Button is Clicked.");
					});
					// The share dialog this button loads calls ModifyButton on button 1 through
					// its two callbacks. The first passes true and LABEL_TC_9, the second false
					// and LABEL_TC_2.
					dialogBuilder.AddOneShotButton (Locale.t ("LABEL_TC_2"), Locale.t ("LABEL_TC_2"), () => {
						var shareDialog = ResourcesManager.PrefabLoader.Load<ShareWithTA> (ResourcesManager.PrefabLoader.ID.DialogShareTA_Prefab, null);
						shareDialog.transform.parent = transform;
						// Parented to this view and placed at z -3100 in local space.
						shareDialog.transform.localPosition = new Vector3 (0f, 0f, -3100f);
						
						shareDialog.Setup (
							() => {
								PopUpDialog.ModifyButton (1, true, Locale.t ("LABEL_TC_9"));
							}, () => {
								PopUpDialog.ModifyButton (1, false, Locale.t ("LABEL_TC_2"));
							}
						);
					}, true, false);
					dialogBuilder.Show ();
				}
			);
			
			adapter.Add (
				new ScrollMenuOptionBasic.Content (
					"BreakRecordAnimation", -1, false, 0),
				() => {  // <-------Click Callback
					//test_BreakRecord
					var tempLevelupAnimator = ResourcesManager.PrefabLoader.Load<LevelupAnimation> (ResourcesManager.PrefabLoader.ID.LevelupAnimation_Prefab, null);
					tempLevelupAnimator.transform.parent = transform;
					tempLevelupAnimator.transform.localPosition = new Vector3 (0f, 0f, -250f);
					
					// Four animations play one after another: each next prefab is loaded, parented
					// and started only from the previous one's PlayStep1 callback. The first three
					// sit at z -250 and the last at -1000, and the skill level-up step also
					// receives the user's helper card.
					tempLevelupAnimator.PlayStep1 (() => {											
						var stageClearAnimator = ResourcesManager.PrefabLoader.Load<StageClearAnimation> (ResourcesManager.PrefabLoader.ID.StageClearAnimation_Prefab, null);
						stageClearAnimator.transform.parent = transform;
						stageClearAnimator.transform.localPosition = new Vector3 (0f, 0f, -250f);
						
						stageClearAnimator.PlayStep1 (()=> {
							
							var skillLevelupAnimator = ResourcesManager.PrefabLoader.Load<SkillLvUpAnimation> (ResourcesManager.PrefabLoader.ID.SkillLvUpAnimation_Prefab, null);
							skillLevelupAnimator.transform.parent = transform;
							skillLevelupAnimator.transform.localPosition = new Vector3 (0f, 0f, -250f);								
							
							skillLevelupAnimator.PlayStep1 (()=>{
								var breakRecordAnimator = ResourcesManager.PrefabLoader.Load<BreakRecordAnimation> (ResourcesManager.PrefabLoader.ID.BreakRecordAnimation_Prefab, null);
								breakRecordAnimator.transform.parent = transform;
								breakRecordAnimator.transform.localPosition = new Vector3 (0f, 0f, -1000f);
								
								breakRecordAnimator.PlayStep1 (()=>{
								});
							},Game.runtimeData.user.helperCard, "AA", "BBBB");
						},"AA","BBBB");
					}, "AA", "BBBB");
				}
			);
		}
		
		// Created after the adapter is complete. The callback writes every scroll position back to
		// the static field, and Setup starts the list from the stored value.
		listPrefab = ListPrefab.Create (gameObject.transform, (float position) => _storedPosition = position);
		listPrefab.Setup (adapter, Core.globalPrefab.ScrollMenuOptionBasic, _storedPosition);		
	}
	//-----<EndSetUp>
	
	//----<Back Press>-----
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.WORLDMAP_WORLD_MAP);
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
	}
	
	//--------< Function Method >-----
	public bool ContactConfigEmpty ()
	{
		// Returns false as soon as either the helpdesk URL or the helpdesk mail is non-empty, and
		// true only when both are empty.
		if (Core.Config.helpdeskUrl != string.Empty || Core.Config.helpdeskMail != string.Empty) {
			return false;
		}
		return true;
	}
	
	public bool IsTranslationKeyEmpty (string Key)
	{
		// Locale.t returning the key unchanged counts as no translation. For example,
		// IsTranslationKeyEmpty("MENU_72") is true when Locale.t("MENU_72") gives back "MENU_72".
		if (Locale.t (Key) == Key) {
			return true;
		}
		return false;
	}
}
