/*
 * Shows the user's displayUid, and tapping the text field opens a number-pad keyboard. Update
 * copies the keyboard's trimmed text into id_TM once it is done. OK parses that text as an int and
 * calls Game.SearchFriend. A player who is found is offered through CardOptions_View with
 * send-request and card-detail choices. A parse failure and a server failure both show the
 * not-found dialog.
 */
using TOS;
using UnityEngine;
using System.Collections.Generic;

// Find a player by ID: shows the player's own ID, takes the other one's on the keyboard, and offers the player found a friend request
public class Social_ID_View : View
{
	public TextMesh myId_TM;
	public TextMesh id_TM;
	public Button textField;
	public SingleButton_Prefab btn_OK;

	/// <summary>
	/// This is non-null only while the keyboard is open; Update drops it once the keyboard reports
	/// done.
	/// </summary>
	private TouchScreenKeyboard keyboard;

	public override void Setup (ViewData data = null)
	{
		base.Setup (data);

		_titleName = Locale.t ("MENU_FRIEND_SEARCH");
		myId_TM.text = Locale.t ("LABEL_MY_ID") + Game.runtimeData.user.displayUid;
		id_TM.text = string.Empty;

		textField.onTap += delegate {
			AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
			// The keyboard opens with the current ID text as its starting value.
			keyboard = TouchScreenKeyboard.Open (id_TM.text, TouchScreenKeyboardType.NumberPad);
		};

		btn_OK.SetUp (Locale.t ("LABEL_OK"));
		btn_OK.onTap += delegate {
			AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
			Search ();
		};
	}

	private void Update ()
	{
		// Polled every frame; the text is taken only once the keyboard is done. Nulling the
		// keyboard stops it from being read again.
		if (keyboard != null && keyboard.done) {
			id_TM.text = keyboard.text.Trim ();
			keyboard = null;
		}
	}

	public void Search ()
	{
		int uid;
		// Empty, non-numeric or out-of-int-range input, for example "" or "12a", shows not-found
		// without calling the server.
		if (!int.TryParse (id_TM.text, out uid)) {
			new DialogBuilder (Locale.t ("DIALOG_FRIEND_NOT_FOUND")).AddButton (Locale.t ("LABEL_OK")).Show ();
			return;
		}
		Game.SearchFriend (uid, (Helper helper) => {
			List<CardOptions_View.Option> options = new List<CardOptions_View.Option> ();
			options.Add (new CardOptions_View.Option (Locale.t ("MENU_FRIEND_SEND_REQUEST"), () => {
				_SendRequest (helper);
			}));
			options.Add (new CardOptions_View.Option (Locale.t ("MENU_40"), () => {
				CardViewController.PopUp (helper.helperCard, CardOptions_View.cardIcon, () => {});
			}, false));
			CardOptions_View.Prompt (helper, helper.helperCard, options);
		}, (int respondCode) => {
			new DialogBuilder (Locale.t ("DIALOG_FRIEND_NOT_FOUND")).AddButton (Locale.t ("LABEL_OK")).Show ();
		});
	}

	private void _SendRequest (Helper helper)
	{
		// If either side's friend list is full, the dialog is shown and no request is sent.
		if (Game.runtimeData.user.isFriendsFull || helper.isFriendsFull) {
			new DialogBuilder (Locale.t ("DIALOG_FRIEND_LIST_FULL")).AddButton (Locale.t ("LABEL_OK")).Show ();
			return;
		}
		Game.SendFriendRequest (helper.uid, () => {
			new DialogBuilder (Locale.t ("DIALOG_FRIEND_REQUEST_SENT")).AddButton (Locale.t ("LABEL_OK")).Show ();
		}, (int respondCode) => {
			new DialogBuilder (Locale.t ("DIALOG_FRIEND_REQUEST_FAILED")).AddButton (Locale.t ("LABEL_OK")).Show ();
		});
	}

	//----<Back Press>-----
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.SOCIAL_MENU);
	}
}
