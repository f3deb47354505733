/*
 * Shows the privacy policy view titled from MENU_27. Back plays the back sound, switches to the
 * preferences main menu and then runs the base handler, while enter and exit defer to the base
 * view.
 */
using UnityEngine;
using TOS;

public class Preferences_PrivacyPolicy_View : View
{
	public Preferences_PrivacyPolicy_View ()
	{
	}
	
	//------------<setUp>
	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		
		_titleName = Locale.t ("MENU_27");
	}
	
	//------<EndSetUp>
	
	//------<Key_Controller>----
	
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		
		ViewController.SwitchView (ViewIndex.PREFERENCES_MAINMENU);
		base.BackPressed ();	
	}
	
	//------<Animator Overridd>---
	public override float OnEnter ()
	{
		return base.OnEnter ();
	}
	
	public override float OnExit ()
	{
		return base.OnExit ();
	}
}
