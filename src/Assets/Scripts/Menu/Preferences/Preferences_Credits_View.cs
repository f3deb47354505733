/*
 * Static credits screen that sets its localized title and goes back to the preferences main menu.
 */
using UnityEngine;

public class Preferences_Credits_View : View
{
  public override void Setup(View.ViewData data = null) { 
    base.Setup(data);
    _titleName = Locale.t("MENU_26");
  }
  
  public override void BackPressed() {
    AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
	  ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
	  base.BackPressed();
	}
  
  public override float OnEnter() { 
    
    return base.OnEnter();
  }

  public override float OnExit() { 
    
	  return base.OnExit();
	}
}
