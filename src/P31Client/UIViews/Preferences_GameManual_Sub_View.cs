/*
 * Builds the second level of the in-game manual: a scrolling list of topic rows picked by
 * Game.runtimeData.manual_Sub_Type, which the top-level manual view sets before switching here.
 * Tapping a row plays a click, writes that topic's title and body text into Game.runtimeData, and
 * switches to the content view. Back returns to the top-level manual list. State passes between
 * views only through Game.runtimeData fields and the static scroll position, so those fields must
 * be filled before this view's Setup runs.
 */
using UnityEngine;
using System.IO;

public class Preferences_GameManual_Sub_View : ListView
{
	/// <summary>
	/// Static, so it outlives any one instance of the view and is shared by every category.
	/// Scrolling in category 1 and then opening category 2 starts the new list at the old position
	/// unless ResetStoredPosition runs in between.
	/// </summary>
	static float _storedPosition = 0;

	/// <summary>
	/// Makes the next list built by Setup start from position 0.
	/// </summary>
	public static void ResetStoredPosition()
	{
		_storedPosition = 0;
	}

	/// <summary>
	/// Runs base.Setup first. It then reads the title and category from Game.runtimeData, fills an
	/// adapter with that category's rows, and hands the adapter to a new list created under this
	/// view's transform.
	/// </summary>
	public override void Setup(ViewData data = null)
	{
		base.Setup(data);

		// Used as is from runtime data. The top-level manual view writes it from the same key it
		// shows on the tapped row.
		_titleName = Game.runtimeData.manual_SubTitle;

		ListViewAdapter adapter = new ListViewAdapter();
		// Categories 1, 2, 3 and 4 give 12, 5, 5 and 1 rows. Any other value matches no case and
		// leaves the adapter empty, so the list is built with no rows.
		switch (Game.runtimeData.manual_Sub_Type)
		{
			case 1:
				// Every row follows one key pattern: the label and content title use HELP_c_n and
				// the body uses HELP_c_n_1, where c is the category and n the row. For example,
				// category 1 row 3 uses HELP_1_3 and HELP_1_3_1. Adding a row means adding a key
				// pair and a delegate like this one inside the matching case.
				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_1")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					// Title and body are both written before SwitchView is called, so they are
					// already set when the content view is switched to.
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_1");
					Game.runtimeData.scrollText = Locale.t("HELP_1_1_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_2")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_2");
					Game.runtimeData.scrollText = Locale.t("HELP_1_2_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_3")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_3");
					Game.runtimeData.scrollText = Locale.t("HELP_1_3_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_4")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_4");
					Game.runtimeData.scrollText = Locale.t("HELP_1_4_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_5")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_5");
					Game.runtimeData.scrollText = Locale.t("HELP_1_5_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_6")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_6");
					Game.runtimeData.scrollText = Locale.t("HELP_1_6_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_7")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_7");
					Game.runtimeData.scrollText = Locale.t("HELP_1_7_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_8")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_8");
					Game.runtimeData.scrollText = Locale.t("HELP_1_8_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_9")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_9");
					Game.runtimeData.scrollText = Locale.t("HELP_1_9_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_10")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_10");
					Game.runtimeData.scrollText = Locale.t("HELP_1_10_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_11")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_11");
					Game.runtimeData.scrollText = Locale.t("HELP_1_11_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_1_12")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_1_12");
					Game.runtimeData.scrollText = Locale.t("HELP_1_12_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});
				break;
			// Five rows, with keys HELP_2_1 to HELP_2_5 and bodies formed by adding _1 to each
			// key.
			case 2:
				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_2_1")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_2_1");
					Game.runtimeData.scrollText = Locale.t("HELP_2_1_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_2_2")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_2_2");
					Game.runtimeData.scrollText = Locale.t("HELP_2_2_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_2_3")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_2_3");
					Game.runtimeData.scrollText = Locale.t("HELP_2_3_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_2_4")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_2_4");
					Game.runtimeData.scrollText = Locale.t("HELP_2_4_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_2_5")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_2_5");
					Game.runtimeData.scrollText = Locale.t("HELP_2_5_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});
				break;
			// Five rows, with keys HELP_3_1 to HELP_3_5 and bodies formed by adding _1 to each
			// key.
			case 3:
				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_3_1")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_3_1");
					Game.runtimeData.scrollText = Locale.t("HELP_3_1_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_3_2")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_3_2");
					Game.runtimeData.scrollText = Locale.t("HELP_3_2_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_3_3")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_3_3");
					Game.runtimeData.scrollText = Locale.t("HELP_3_3_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_3_4")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_3_4");
					Game.runtimeData.scrollText = Locale.t("HELP_3_4_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});

				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_3_5")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_3_5");
					Game.runtimeData.scrollText = Locale.t("HELP_3_5_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});
				break;
			// A single row, so the list holds one entry.
			case 4:
				adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("HELP_4_1")), delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					Game.runtimeData.manual_ContentTitle = Locale.t("HELP_4_1");
					Game.runtimeData.scrollText = Locale.t("HELP_4_1_1");
					ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
				});
				break;
		}

		// The callback stores each position the list reports into the static field. The next Setup
		// passes that value back as the start position, so reopening this view brings back the
		// last scroll.
		listPrefab = ListPrefab.Create(transform, (float position) => { _storedPosition = position; });
		// Rows are drawn with the shared ScrollMenuOptionBasic prefab from Core.globalPrefab, and
		// the list starts at the stored position.
		listPrefab.Setup(adapter, Core.globalPrefab.ScrollMenuOptionBasic, _storedPosition);
	}	

	/// <summary>
	/// Plays the back sound and switches to the top-level manual list before calling the base
	/// handler.
	/// </summary>
	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL);
		base.BackPressed();
	}

	/// <summary>
	/// Left empty because each row's action is the delegate passed to adapter.Add, not this
	/// override.
	/// </summary>
	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
	}
}
