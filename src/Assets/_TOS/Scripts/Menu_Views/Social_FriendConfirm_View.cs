/*
 * Lists the user's pending friend requests from Game.runtimeData.user.friendRequests and keeps the
 * scroll position in a static field across rebuilds. Tapping a row plays a click and opens
 * CardOptions_View with accept, refuse and card-detail choices. Accept and refuse send their
 * request inside a view switch, then switch back to this same view (viewIdentifier). Accept-all
 * and refuse-all reload this view and clear ViewController.waiting when the server call returns.
 */
using TOS;
using UnityEngine;
using System.Collections.Generic;

// The friend requests: accept or refuse each one, or all of them with the left and right buttons
public class Social_FriendConfirm_View : ListView
{
	ListViewAdapter adapter = new ListViewAdapter ();

	/// <summary>
	/// Static, so the position outlives this instance: ListPrefab's callback writes it on scroll,
	/// and the next Setup passes it back in.
	/// </summary>
	static float _storedPosition = 0;

	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);

		_titleName = Locale.t ("MENU_FRIEND_REQUESTS");
		_leftBtnName = Locale.t ("MENU_FRIEND_ACCEPT_ALL");
		_rightBtnName = Locale.t ("MENU_FRIEND_REFUSE_ALL");

		// Replaces the adapter made by the field initializer, so each Setup starts from an empty
		// list and rows are not added twice.
		adapter = new ListViewAdapter ();
		foreach (Helper helper in Game.runtimeData.user.friendRequests) {
			adapter.Add (new ScrollMenuOptionHelper.Content (helper, SortType.ATTRIBUTE, ScrollMenuOptionHelper.Content.Type.REQUEST));
		}

		listPrefab = ListPrefab.Create (gameObject.transform, (float position) => _storedPosition = position);
		listPrefab.Setup (adapter, Core.globalPrefab.ScrollMenuOptionHelper, _storedPosition);
	}

	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);

		// The data is the Content added for this row in Setup.
		Helper helper = (data as ScrollMenuOptionHelper.Content).helper;

		List<CardOptions_View.Option> options = new List<CardOptions_View.Option> ();
		options.Add (new CardOptions_View.Option (Locale.t ("MENU_FRIEND_ACCEPT"), () => {
			// This is checked on the client before any request is sent; a full list only shows the
			// dialog.
			if (Game.runtimeData.user.isFriendsFull) {
				new DialogBuilder (Locale.t ("DIALOG_FRIEND_LIST_FULL")).AddButton (Locale.t ("LABEL_OK")).Show ();
				return;
			}
			// The request runs inside the switch. Success switches back to this view. Failure
			// first shows a dialog, ignoring respondCode, and its OK button switches back.
			ViewController.SwitchView (() => {
				Game.AcceptFriendRequest (helper.uid, () => {
					ViewController.SwitchView (viewIdentifier);
				}, (int respondCode) => {
					new DialogBuilder (Locale.t ("DIALOG_FRIEND_REQUEST_FAILED")).AddButton (Locale.t ("LABEL_OK"), () => {
						ViewController.SwitchView (viewIdentifier);
					}).Show ();
				});
			});
		}));
		options.Add (new CardOptions_View.Option (Locale.t ("MENU_FRIEND_REFUSE"), () => {
			ViewController.SwitchView (() => {
				Game.RemoveFriendRequest (helper.uid, () => {
					ViewController.SwitchView (viewIdentifier);
				});
			});
		}));
		options.Add (new CardOptions_View.Option (Locale.t ("MENU_40"), () => {
			// The card-detail option shows the requester's card; closing it does nothing more.
			CardViewController.PopUp (helper.helperCard, CardOptions_View.cardIcon, () => {});
		}, false));
		CardOptions_View.Prompt (helper, helper.helperCard, options);
	}

	//----<Accept All>-----
	public override void LeftPressed ()
	{
		// The callback clears ViewController.waiting, which Button._Blocked checks to block every
		// touch outside a dialog.
		ViewController.SwitchView (viewIdentifier, () => {
			Game.AcceptAllFriendRequest (() => {
				ViewController.waiting = false;
			});
		});
	}

	//----<Refuse All>-----
	public override void RightPressed ()
	{
		ViewController.SwitchView (viewIdentifier, () => {
			Game.RemoveAllFriendRequest (() => {
				ViewController.waiting = false;
			});
		});
	}

	//----<Back Press>-----
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.SOCIAL_MENU);
	}
}
