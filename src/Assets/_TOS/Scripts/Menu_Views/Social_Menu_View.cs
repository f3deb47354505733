/*
 * Builds the social menu as six rows, each with a tap callback that switches view. For the friend
 * list, friend requests, leaderboard and gift inbox, the switch runs a fetch and then clears
 * ViewController.waiting, which unblocks touches (Button._Blocked). The search and rewards rows
 * switch without a fetch. The scroll position is kept in a static field between setups, and back
 * returns to the world map.
 */
using TOS;
using UnityEngine;

// The social tab: the screens that come back to it (friends, search by id, friend requests, leaderboard, gift inbox, rewards)
public class Social_Menu_View : ListView
{
	ListViewAdapter adapter = new ListViewAdapter ();

	static float _storedPosition = 0;

	//------------<setUp>
	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);

		_titleName = Locale.t ("MENU_SOCIAL");

		// Re-created on each Setup, so rows are not appended to a previous list.
		adapter = new ListViewAdapter ();

		//-------<SwitchView>---<Friend List>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_FRIEND_LIST"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.SOCIAL_FRIENDLIST, () => {
					// The friend fetch also sends the Tencent login data taken from
					// TencentManager.
					Game.GetFriends (() => {
						ViewController.waiting = false;
					}, TencentManager.GetInstance ().TC_GetLoginData ());
				});
			}
		);

		//-------<SwitchView>---<Search by ID>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_FRIEND_SEARCH"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.SOCIAL_ID);
			}
		);

		//-------<SwitchView>---<Friend Requests>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_FRIEND_REQUESTS"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.SOCIAL_FRIENDCONFIRM, () => {
					Game.GetFriendRequests (() => {
						ViewController.waiting = false;
						// Once the requests are loaded, the unread-request count is reset to 0 and
						// Game.UserInfoUpdated is called.
						Game.runtimeData.user.newFriendRequest = 0;
						Game.UserInfoUpdated ();
					});
				});
			}
		);

		//-------<SwitchView>---<Leader Board>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("LABEL_TC_3"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.LEADER_BOARD, () => {
					// Both the success and the failure callbacks clear waiting, so a failed
					// ranking refresh still frees the touches.
					RankingManager.GetInstance ().RefreshRankingList (() => {
						ViewController.waiting = false;
					}, () => {
						ViewController.waiting = false;
					});
				});
			}
		);

		//-------<SwitchView>---<Gift Inbox>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("LABEL_TC_80"), -1, false, 0),
			() => { // <-------Click Callback
				ViewController.SwitchView (ViewIndex.LEADER_BOARD_INBOX, () => {
					// As with the leaderboard, the inbox clears waiting whether its refresh
					// succeeds or fails.
					InboxManager.GetInstance ().RefreshInboxList (() => {
						ViewController.waiting = false;
					}, () => {
						ViewController.waiting = false;
					});
				});
			}
		);

		//-------<SwitchView>---<Rewards>-----
		adapter.Add (
			new ScrollMenuOptionBasic.Content (
				Locale.t ("MENU_43"), -1, false, 0),
			() => { // <-------Click Callback
				// The rewards row opens QUEST_MENU directly, with no fetch.
				ViewController.SwitchView (ViewIndex.QUEST_MENU);
			}
		);

		listPrefab = ListPrefab.Create (gameObject.transform, (float position) => _storedPosition = position);
		listPrefab.Setup (adapter, Core.globalPrefab.ScrollMenuOptionBasic, _storedPosition);
	}
	//-----<EndSetUp>

	//----<Back Press>-----
	public override void BackPressed ()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.WORLDMAP_WORLD_MAP);
	}

	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		// Only the click sound plays here; the navigation is in the callbacks passed to
		// adapter.Add.
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
	}
}
