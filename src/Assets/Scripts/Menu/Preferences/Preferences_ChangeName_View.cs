/*
 * Lets the player edit their display name with the platform touch-screen keyboard and then submit
 * it. Update polls the open keyboard every frame, copies its text into str and shows a trimmed,
 * length-limited copy in name_TM; the keyboard closes once the user marks it done. Confirm submits
 * the text shown in name_TM, not str, to Game.ChangeName behind an empty view. The static
 * autoPopUpKeyboard flag decides whether the keyboard opens by itself when the view finishes
 * entering.
 */
using System;
using System.Linq;
using UnityEngine;
using TOS;

public class Preferences_ChangeName_View : View
{
	public string str = String.Empty;
	public const int MAXLENGTH = 8;
  private TouchScreenKeyboard keyboard;
  
  public TextMesh instruction_TM;
  public TextMesh name_TM;
  public Button textField;
  public Button wholeScreen;
  public SingleButton_Prefab btn_OK;
  public ContainerObject container;
  
  /// <summary>
  /// Static, so it holds across view instances; it is cleared after a successful rename and set
  /// back to true on every OnExit, and OnEnterDidFinish opens the keyboard only while it is true.
  /// </summary>
  public static bool autoPopUpKeyboard = true;
  

  public override void Setup(View.ViewData data = null) {
    base.Setup(data);

    _titleName = Locale.t("MENU_24");

    textField.onTap += delegate () {
      AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
    };
    textField.onTap += _OpenKeyboard;

    name_TM.anchor = TextAnchor.MiddleCenter;

    btn_OK.SetUp(Locale.t(btn_OK.title_TM.text));
    btn_OK.onTap += Confirm;
    btn_OK.onTap += delegate () {
      AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
    };
    wholeScreen.gameObject.SetActive(false);
    wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x,wholeScreen.transform.localPosition.y,-1500);
  }
  
  void Update () {
    if (keyboard != null) {
      // The text is reread every frame, so the label follows each keystroke; an empty keyboard
      // text clears the label directly instead of going through updateTM.
      str = keyboard.text;
      if (str.Length > 0) {
        updateTM();
      } else {
        name_TM.text = string.Empty;
      }

      if (keyboard.done) {
        _CloseKeyboard();
      }
    }
  }

  public void updateTM() {
    // Newlines are removed before trimming, so "Bob\n " becomes "Bob"; the result is then cut to
    // Core.Config.nameLength by the header's TextContent, and only that shortened text reaches the
    // label and Confirm.
    if(str.Contains("\n"))
    {
      str = str.Replace("\n",string.Empty);
    }
    str = str.Trim();
    name_TM.text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(str, Core.Config.nameLength);
  }

  void _OpenKeyboard () {
    // An empty label seeds the keyboard with the stored user name, otherwise with what was already
    // typed.
    keyboard = TouchScreenKeyboard.Open(name_TM.text.Equals(String.Empty) ? Game.runtimeData.user.name : name_TM.text);
  }

  void _CloseKeyboard () {
    if (keyboard != null) {
      // Nulling the field after hiding the keyboard stops Update from polling it.
      keyboard.active = false;
      keyboard = null;
    }
  }
  
  public void Confirm () {
    if (name_TM.text.Length == 0) { 
      new DialogBuilder(Locale.t("DIALOG_2")).Show();
    } else {
      ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate () {  	
        Game.ChangeName(name_TM.text, delegate () {
          DialogBuilder dialogBuilder = new DialogBuilder();
          dialogBuilder.SetTitle(Locale.t("DIALOG_33"));
          dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate () {
            ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
          });
          dialogBuilder.Show();
        autoPopUpKeyboard = false;
        });
      });
      
      // Runs right after the switch is requested, so the keyboard is closed while the rename
      // request is still pending.
      _CloseKeyboard();
    }
  }
  
  public void ResetNameField () {
    str = string.Empty;
    name_TM.text = str;
  }
  
  public override void BackPressed() {
    AudioController.sfx.Play(SfxId.BACK_PRESS);
	  ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
	  base.BackPressed();
	}
	
	public override void RightPressed() {
	  base.RightPressed();
	  Confirm();
  }
  
  public override bool ShouldEnterScene() {
    // Clearing on each entry means the keyboard opened afterwards starts from the stored user
    // name.
    ResetNameField(); 
    return base.ShouldEnterScene();
  }
  
  public override float OnEnter() {
    container.OnEnter();
    return base.OnEnter();
  }

  public override void OnEnterDidFinish()
  {
	  if(autoPopUpKeyboard)
	  {
		  _OpenKeyboard();
	  }
    base.OnEnterDidFinish();
  }
  
  public override float OnExit() {
    container.OnExit();
    autoPopUpKeyboard = true;
	  return base.OnExit();
	}
}
