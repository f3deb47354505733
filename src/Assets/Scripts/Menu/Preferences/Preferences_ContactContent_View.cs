/*
 * Shows one contact topic as a large scrolling message, taking its title, body and right-button
 * action from Game.runtimeData, which the contact list fills before switching here. The scroll
 * message is built in ShouldEnterScene, so OnEnter and OnExit check that it exists before using
 * it.
 */
using UnityEngine;
using TOS;

public class Preferences_ContactContent_View : View
{
  ScrollMessage _scrollMessage;

  public override void Setup(View.ViewData data = null) { 
    base.Setup(data);
    _titleName = Game.runtimeData.contactContent_Title;
    _rightBtnName = Locale.t("MENU_72");
  }

  public override bool ShouldEnterScene () {

    _scrollMessage = ScrollMessage.CreateBig();
    _scrollMessage.Setup(Game.runtimeData.contactContent_Message);
    _scrollMessage.transform.parent = transform;
    _scrollMessage.transform.localPosition = new Vector3(320, -480, 100);
    _scrollMessage.container.transform.localPosition = new Vector3(_scrollMessage.container.ORIGIN_X, 0, 0);
    _CalculateMessageCamera();
    return base.ShouldEnterScene();
  }
  
  private void _CalculateMessageCamera () {
    // Sets the bottom of the scroll camera's viewport, as a fraction of the screen, so the sprite
    // sits centered in a 960-unit layout inside the letterboxed menu camera. Example:
    // Screen.height 1200 and menu rect height 0.8 give 960 px and an offset of 120; a 600-high
    // sprite gives (120 + 960 * 180 / 960) / 1200 = 0.25.
    Rect rect = new Rect(_scrollMessage.scrollCamera.rect);
    float heightInPixel = Screen.height * MenuLayer.getCamera().rect.height;
    float diffInPixel = Mathf.Abs((Screen.height - heightInPixel) / 2);
    rect.y = (diffInPixel + heightInPixel * (480f - (_scrollMessage.sprite.dimensions.y / 2f)) / 960) / Screen.height;
    _scrollMessage.scrollCamera.rect = rect;
  }

  public override void RightPressed() {
    AudioController.sfx.Play(SfxId.BACK_PRESS);
    // The action is optional; without one the button only plays the sound.
    if (Game.runtimeData.contactContent_Action != null) {
      Game.runtimeData.contactContent_Action();
    }
    base.RightPressed();
  }

  public override void BackPressed() {
    AudioController.sfx.Play(SfxId.BACK_PRESS);
    ViewController.SwitchView(ViewIndex.PREFERENCES_CONTACT);
    base.BackPressed();
  }
  
  public override float OnEnter() { 
    if (_scrollMessage != null) {
      _scrollMessage.OnEnter();
    }
    return base.OnEnter();
  }

  public override float OnExit() { 
    if (_scrollMessage != null) {
      _scrollMessage.OnExit();
    }
    return base.OnExit();
  }
}
