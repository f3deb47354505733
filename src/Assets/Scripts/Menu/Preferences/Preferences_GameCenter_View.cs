/*
 * Two-item list that opens the platform leaderboard or achievements UI, passing the matching
 * Social call to GameCenter.GameCenter_Auth as its callback. The scroll offset is kept in a static
 * field between rebuilds.
 */
using UnityEngine;

public class Preferences_GameCenter_View : ListView
{
  public Preferences_GameCenter_View () : base() {}
  static float _storedPosition = 0;
  public static void ResetStoredPosition () {
    _storedPosition = 0;
  }

  public override void Setup(View.ViewData data = null) { 
    base.Setup(data);
    // The title is a fixed English string, not a locale key.
    _titleName = "Game Center";

    var adapter = new ListViewAdapter();

    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("MENU_65")),
               setupAction: delegate () {
                 GameCenter.GameCenter_Auth(Social.ShowLeaderboardUI, false);
               });
               
    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("MENU_66")),
               setupAction: delegate () {
                 GameCenter.GameCenter_Auth(Social.ShowAchievementsUI, false);
               });

    listPrefab = ListPrefab.Create(transform, delegate (float position) {
      _storedPosition = position;
    });
    listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionBasic, _storedPosition);
  }
  
  public override void BackPressed() {
    AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
    ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
    base.BackPressed();
  }
    
  /// <summary>
  /// Only plays the sound; the adapter's setupAction opens the UI.
  /// </summary>
  public override void OnItemTapped (object data, ScrollMenuOption listOption) {
    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
  }
}
