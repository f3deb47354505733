/*
 * Shows the top level of the in-game manual as a list of three categories. Tapping one stores its
 * label and a category number from 1 to 3 in Game.runtimeData, then switches to the sub view that
 * reads them. Back returns to the preferences main menu.
 */
using UnityEngine;
using System.IO;

public class Preferences_GameManual_View : ListView
{
	/// <summary>
	/// Static scroll offset for this list only, separate from the sub view's field of the same
	/// name.
	/// </summary>
	static float _storedPosition = 0;

	public static void ResetStoredPosition()
	{
		_storedPosition = 0;
	}

	public override void Setup(ViewData data = null)
	{
		base.Setup(data);

		// The title comes from a fixed key rather than from runtime data, unlike the sub view's
		// title.
		_titleName = Locale.t("MENU_25");

		ListViewAdapter adapter = new ListViewAdapter();
		adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1")), delegate()
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.runtimeData.manual_SubTitle = Locale.t("HELP_1");
			// This number picks the case in the sub view's switch. For example, 2 gives that view
			// five rows.
			Game.runtimeData.manual_Sub_Type = 1;
			ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_SUB);
		});

		adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_2")), delegate()
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.runtimeData.manual_SubTitle = Locale.t("HELP_2");
			Game.runtimeData.manual_Sub_Type = 2;
			ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_SUB);
		});

		adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_3")), delegate()
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.runtimeData.manual_SubTitle = Locale.t("HELP_3");
			Game.runtimeData.manual_Sub_Type = 3;
			ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_SUB);
		});

		// Same scroll-memory pattern as the sub view: reported positions go into this class's
		// static field and are passed back as the start position.
		listPrefab = ListPrefab.Create(transform, (float position) => { _storedPosition = position; });
		listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionBasic, _storedPosition);
	}	

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// Plays the back sound and leaves the manual for the preferences main menu, then runs the
		// base handler.
		ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
	}
}
