/*
 * Hosts the settings option dialog. ShouldEnterScene instantiates it from the global prefab under
 * this view, and OnEnter and OnExit forward to it before running the base animations.
 */
using TOS;
using UnityEngine;

public class Preferences_Setting_View : View
{
	GameObject _optionDialog_GO;
	OptionDialog_Prefab _optionDialog;
	
	public Preferences_Setting_View ()
	{
	}
	
	//------------<setUp>
	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		
		_titleName = Locale.t ("MENU_22");
	}
	
	//------<EndSetUp>
	
	//------<shouldEnterScene>
	public override bool ShouldEnterScene ()
	{
		
		_optionDialog = (Instantiate (Core.globalPrefab.SettingDialog) as GameObject).GetComponent<OptionDialog_Prefab> ();
		_optionDialog.transform.parent = transform;
		_optionDialog.transform.localPosition = new Vector3 (320f, -470f, 50f);
		
		_optionDialog.Setup ();
		
		return base.ShouldEnterScene ();
	}
	
	//------<EndShouldEnterScene>
	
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
		// _optionDialog exists only after ShouldEnterScene has run, so that call must come before
		// OnEnter or OnExit.
		_optionDialog.OnEnter ();
		return base.OnEnter ();
	}
	
	public override float OnExit ()
	{
		_optionDialog.OnExit ();
		return base.OnExit ();
	}
}
