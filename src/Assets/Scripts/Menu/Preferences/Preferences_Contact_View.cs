/*
 * Lists help topics; tapping one opens a help-desk link. The in-app purchase topic first shows an
 * explanation screen whose right button then opens the link. GetURL fills placeholders in
 * Core.Config.helpdeskUrl, or builds a mailto link to Core.Config.helpdeskMail when no URL is
 * configured. The static _storedPosition keeps the list's scroll offset across rebuilds until
 * ResetStoredPosition clears it.
 */
using System;
using UnityEngine;
using TOS;

public class Preferences_Contact_View : ListView
{
  public Preferences_Contact_View () : base() {}
  /// <summary>
  /// Written by the list prefab's scroll callback and passed back to Setup, so a recreated list
  /// reopens at the same offset.
  /// </summary>
  static float _storedPosition = 0;
  public static void ResetStoredPosition () {
    _storedPosition = 0;
  }

  public override void Setup(View.ViewData data = null) { 
    base.Setup(data); 
    
    _titleName = Locale.t("MENU_72");

    var adapter = new ListViewAdapter();

    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("LABEL_154")),
                setupAction: delegate () {
                  // These runtime fields are read by Preferences_ContactContent_View in Setup and
                  // RightPressed, so they must be set before the switch.
                  Game.runtimeData.contactContent_Title = Locale.t("LABEL_154");
                  Game.runtimeData.contactContent_Message = Locale.t("DIALOG_185");
                  Game.runtimeData.contactContent_Action = delegate () {
                    OpenURL(Email.Type.IN_APP_PURCHASE);
                  };
                  ViewController.SwitchView(ViewIndex.PREFERENCES_CONTACT_CONTENT);
                });
    
    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("LABEL_156")),
                setupAction: delegate () {
                  OpenURL(Email.Type.ACCOUNT_BLOCKED);
                });
    
    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("LABEL_157")),
                setupAction: delegate () {
                  OpenURL(Email.Type.BUG_REPORT);
                });
    
    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("LABEL_168")),
                setupAction: delegate () {
                  OpenURL(Email.Type.DIAMOND_REWARD);
                });
    
    adapter.Add(content: new ScrollMenuOptionBasic.Content(Locale.t("LABEL_158")),
                setupAction: delegate () {
                  OpenURL(Email.Type.OTHER);
                });
    
    listPrefab = ListPrefab.Create(transform, delegate (float position) {
      _storedPosition = position;
    });
    listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionBasic, _storedPosition);
  }
  
  public override void BackPressed() {
    AudioController.sfx.Play(SfxId.BACK_PRESS);
    ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
    base.BackPressed();
  }

  /// <summary>
  /// Only plays the click sound; each item's setupAction does the navigation.
  /// </summary>
  public override void OnItemTapped (object data, ScrollMenuOption listOption) {
    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
  }
  
  static string GetURL (Email.Type type) {
    // Diagnostic lines, each prefixed with ">", which are later escaped into a single URL value.
    string extras = ">UID:" + Game.runtimeData.user.uid + "\n" +
                    ">Version:" + Core.Config.VERSION + "." + Core.Config.REVISION + "(" + Core.Config.defaultLocale + ")" + "\n" +
                    ">OS:" + Native.SystemInformation.Platform + "(" + Native.SystemInformation.PlatformVersion + ")" + "\n" +
                    ">Device:" + Native.SystemInformation.DeviceModel; 

    string url = string.Empty;

    // An empty helpdeskUrl selects the mailto fallback.
    if (Core.Config.helpdeskUrl != string.Empty) {
      // Replace swaps every occurrence of each token, and tokens missing from the template are
      // simply skipped, so the template decides which fields are sent.
      url = Core.Config.helpdeskUrl
        .Replace("@uid", Game.runtimeData.user.uid.ToString())
        .Replace("@extras", WWW.EscapeURL(extras))
        .Replace("@type", type.ToString())
        .Replace("@sysInfo", WWW.EscapeURL(Native.SystemInformation.Summary))
        .Replace("@external", "false");
        
        // If building the JSON summary throws, "error" is put in its place so the link still
        // opens.
        try {
          url = url.Replace("@systemInfo", WWW.EscapeURL(Native.SystemInformation.SummaryJSON));
        } catch {
          url = url.Replace("@systemInfo", "error");
        }
    } else {
        url = new Email(type).GetMailtoURL(Core.Config.helpdeskMail);
    }

    return url;
  }
  
  static void OpenURL (Email.Type type) {
    Application.OpenURL(GetURL(type));
  }
}
