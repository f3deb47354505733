/*
 * Builds the fixed option lists for the game's scroll menus, each entry pairing a label with the
 * action it triggers. The constructor fills every list once by calling one private setter per
 * list. Each setter clears its list first, so a list holds exactly what its setter adds. Localized
 * labels are looked up through Locale.t when the object is constructed, so they reflect the locale
 * active at that moment.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMenuData {

	/// <summary>
	/// Not assigned anywhere in this class; it stays null until set from outside.
	/// </summary>
	public ScrollMenuOptionData currentToolsOption;
	/// <summary>
	/// Each list is initialized here so the setters can Clear and Add without null checks.
	/// </summary>
	public List<ScrollMenuOptionData> toolsOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> socialOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> shopOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> gashaponOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> monsterOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> teamSelections = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> boxSelections = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> friendOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> magicStoneOptions = new List<ScrollMenuOptionData>();
	public List<ScrollMenuOptionData> inventoryOptions = new List<ScrollMenuOptionData>();

	/// <summary>
	/// The setters touch separate lists, so the call order here does not change any list's
	/// contents.
	/// </summary>
	public GameMenuData() {
		setToolsOptions();
		setShopOptions();
		setGashaponOptions();
		setSocialOptions();
		setMonsterOptions();
		setTeamSelections();
		setBoxSelections();
		setFriendSelections();
		setMagicStoneOptions();
		SetInventoryOptions();
	}

	/// <summary>
	/// Ten top-level entries, in list order: NEWS, CARDS_COLLECTION, GAME_CENTER, SETTING, GUIDES,
	/// SIGN_OUT, OFFICAL_SITE, USERNAME_CHANGE, THANKS, CREDITS.
	/// </summary>
	private void setToolsOptions() {
		toolsOptions.Clear();
		// v0, v1 and v2 are kept in locals so their sub-options can be attached after the whole
		// top-level list is built.
		ScrollMenuOptionData v0 = new ScrollMenuOptionData( Locale.t( "MENU_0_6_1" ) , ScrollMenuOptionData.ActionId.NEWS );
		ScrollMenuOptionData v1 = new ScrollMenuOptionData( Locale.t( "MENU_0_6_3" ) , ScrollMenuOptionData.ActionId.GAME_CENTER );
		ScrollMenuOptionData v2 = new ScrollMenuOptionData( Locale.t( "MENU_0_6_5" ) , ScrollMenuOptionData.ActionId.GUIDES );
		toolsOptions.Add( v0 );
		toolsOptions.Add( new ScrollMenuOptionData( Locale.t( "MENU_0_6_2" ) , ScrollMenuOptionData.ActionId.CARDS_COLLECTION ) );
		toolsOptions.Add( v1 );
		toolsOptions.Add( new ScrollMenuOptionData(Locale.t("MENU_0_6_4") , ScrollMenuOptionData.ActionId.SETTING ) );
		toolsOptions.Add( v2 );
		toolsOptions.Add( new ScrollMenuOptionData( Locale.t( "MENU_0_6_6" ) , ScrollMenuOptionData.ActionId.SIGN_OUT ) );
		toolsOptions.Add( new ScrollMenuOptionData( Locale.t( "MENU_0_6_7" ) , ScrollMenuOptionData.ActionId.OFFICAL_SITE ) );
		toolsOptions.Add( new ScrollMenuOptionData( Locale.t( "MENU_0_6_8" ) , ScrollMenuOptionData.ActionId.USERNAME_CHANGE ) );
		toolsOptions.Add( new ScrollMenuOptionData( Locale.t( "MENU_0_6_9" ) , ScrollMenuOptionData.ActionId.THANKS ) );
		toolsOptions.Add( new ScrollMenuOptionData( Locale.t( "MENU_0_6_10" ) , ScrollMenuOptionData.ActionId.CREDITS ) );
		// Sub-options use literal English labels instead of Locale keys, and all carry
		// ActionId.NONE. There are seven under NEWS, two under GAME_CENTER and three under GUIDES.
		v0.addSubToolsOption( new ScrollMenuOptionData( "News" , ScrollMenuOptionData.ActionId.NONE ) );
		v0.addSubToolsOption( new ScrollMenuOptionData( "Information" , ScrollMenuOptionData.ActionId.NONE ) );
		v0.addSubToolsOption( new ScrollMenuOptionData( "Guide" , ScrollMenuOptionData.ActionId.NONE ) );
		v0.addSubToolsOption( new ScrollMenuOptionData( "AppInfo" , ScrollMenuOptionData.ActionId.NONE ) );
		v0.addSubToolsOption( new ScrollMenuOptionData( "AppBank" , ScrollMenuOptionData.ActionId.NONE ) );
		v0.addSubToolsOption( new ScrollMenuOptionData( "Animation" , ScrollMenuOptionData.ActionId.NONE ) );
		v0.addSubToolsOption( new ScrollMenuOptionData( "Offical Twitter" , ScrollMenuOptionData.ActionId.NONE ) );
		v1.addSubToolsOption( new ScrollMenuOptionData( "Achievement" , ScrollMenuOptionData.ActionId.NONE ) );
		v1.addSubToolsOption( new ScrollMenuOptionData( "Rank" , ScrollMenuOptionData.ActionId.NONE ) );
		v2.addSubToolsOption( new ScrollMenuOptionData( "Basic rules" , ScrollMenuOptionData.ActionId.NONE ) );
		v2.addSubToolsOption( new ScrollMenuOptionData( "Advance Skills" , ScrollMenuOptionData.ActionId.NONE ) );
		v2.addSubToolsOption( new ScrollMenuOptionData( "Userful Guides" , ScrollMenuOptionData.ActionId.NONE ) );
	}

	/// <summary>
	/// Three entries in order: CAST_STORE, STAMINA_RECOVERY, ENHANCE_INVENTORY.
	/// </summary>
	private void setShopOptions() {
		shopOptions.Clear();
		ScrollMenuOptionData v0 = new ScrollMenuOptionData(Locale.t("MENU_0_3_1"), ScrollMenuOptionData.ActionId.CAST_STORE);
		ScrollMenuOptionData v1 = new ScrollMenuOptionData(Locale.t("MENU_0_3_2"), ScrollMenuOptionData.ActionId.STAMINA_RECOVERY);
		ScrollMenuOptionData v2 = new ScrollMenuOptionData(Locale.t("MENU_0_3_3"), ScrollMenuOptionData.ActionId.ENHANCE_INVENTORY);
		shopOptions.Add(v0);
		shopOptions.Add(v1);
		shopOptions.Add(v2);
	}

	/// <summary>
	/// Two entries, with FRIENDS_BONUS first and GASHAPON second.
	/// </summary>
	private void setGashaponOptions() {
		gashaponOptions.Clear();
		ScrollMenuOptionData v0 = new ScrollMenuOptionData(Locale.t("MENU_0_4_1"), ScrollMenuOptionData.ActionId.FRIENDS_BONUS);
		ScrollMenuOptionData v1 = new ScrollMenuOptionData(Locale.t("MENU_0_4_2"), ScrollMenuOptionData.ActionId.GASHAPON);
		gashaponOptions.Add(v0);
		gashaponOptions.Add(v1);
	}

	/// <summary>
	/// Four entries in order: FRIEND_LIST, MY_UID, MESSAGE_BOX, SEND_MESSAGE.
	/// </summary>
	private void setSocialOptions() {
		socialOptions.Clear();
		ScrollMenuOptionData v0 = new ScrollMenuOptionData(Locale.t("MENU_0_5_1"), ScrollMenuOptionData.ActionId.FRIEND_LIST);
		ScrollMenuOptionData v1 = new ScrollMenuOptionData(Locale.t("MENU_0_5_2"), ScrollMenuOptionData.ActionId.MY_UID);
		ScrollMenuOptionData v2 = new ScrollMenuOptionData(Locale.t("MENU_0_5_3"), ScrollMenuOptionData.ActionId.MESSAGE_BOX);
		ScrollMenuOptionData v3 = new ScrollMenuOptionData(Locale.t("MENU_0_5_4"), ScrollMenuOptionData.ActionId.SEND_MESSAGE);
		socialOptions.Add(v0);
		socialOptions.Add(v1);
		socialOptions.Add(v2);
		socialOptions.Add(v3);
	}

	/// <summary>
	/// Five entries. The MENU_0_2_2 and MENU_0_2_3 labels are reused in the inventory list, where
	/// they carry no action.
	/// </summary>
	private void setMonsterOptions() {
		monsterOptions.Clear();
		monsterOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_2_1") , ScrollMenuOptionData.ActionId.TEAM_SETTING ));
		monsterOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_2_2") , ScrollMenuOptionData.ActionId.POWER_UP ));
		monsterOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_2_3") , ScrollMenuOptionData.ActionId.EVOLUTION ));
		monsterOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_2_4") , ScrollMenuOptionData.ActionId.SELLING ));
		monsterOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_2_5") , ScrollMenuOptionData.ActionId.BOX ));
	}

	/// <summary>
	/// The team, box and friend lists share MENU_0_7_2 (MONSTER_STATUS) and end with MENU_0_7_3
	/// (BACK). Their first entry differs: TEAM_SETTING here, SET_FAVOURITY in the box and friend
	/// lists.
	/// </summary>
	private void setTeamSelections() {
		teamSelections.Clear();
		teamSelections.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_1") , ScrollMenuOptionData.ActionId.TEAM_SETTING));
		teamSelections.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_2") , ScrollMenuOptionData.ActionId.MONSTER_STATUS));
		teamSelections.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_3") , ScrollMenuOptionData.ActionId.BACK ));
	}


	private void setBoxSelections() {
		boxSelections.Clear();
		boxSelections.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_5") , ScrollMenuOptionData.ActionId.SET_FAVOURITY));
		boxSelections.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_2") , ScrollMenuOptionData.ActionId.MONSTER_STATUS));
		boxSelections.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_3") , ScrollMenuOptionData.ActionId.BACK ));
	}

	/// <summary>
	/// Same as the box list plus a MENU_0_7_4 entry with ActionId.NONE placed before BACK, giving
	/// four entries.
	/// </summary>
	private void setFriendSelections() {
		friendOptions.Clear();
		friendOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_5") , ScrollMenuOptionData.ActionId.SET_FAVOURITY));
		friendOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_2") , ScrollMenuOptionData.ActionId.MONSTER_STATUS));
		friendOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_4") , ScrollMenuOptionData.ActionId.NONE));
		friendOptions.Add(new ScrollMenuOptionData(Locale.t("MENU_0_7_3") , ScrollMenuOptionData.ActionId.BACK ));
	}

	/// <summary>
	/// Five entries with literal English labels and no actions; each amount exists only in the
	/// label text.
	/// </summary>
	private void setMagicStoneOptions() {
		magicStoneOptions.Clear();
		magicStoneOptions.Add(new ScrollMenuOptionData("1 Magic Stone", ScrollMenuOptionData.ActionId.NONE));
		magicStoneOptions.Add(new ScrollMenuOptionData("6 Magic Stones", ScrollMenuOptionData.ActionId.NONE));
		magicStoneOptions.Add(new ScrollMenuOptionData("12 Magic Stones", ScrollMenuOptionData.ActionId.NONE));
		magicStoneOptions.Add(new ScrollMenuOptionData("30 Magic Stones", ScrollMenuOptionData.ActionId.NONE));
		magicStoneOptions.Add(new ScrollMenuOptionData("60 Magic Stones", ScrollMenuOptionData.ActionId.NONE));
	}

	/// <summary>
	/// Four entries, all ActionId.NONE, reusing labels from the monster and team lists.
	/// </summary>
	private void SetInventoryOptions() {
		inventoryOptions.Clear ();
		inventoryOptions.Add (new ScrollMenuOptionData (Locale.t ("MENU_0_2_2"), ScrollMenuOptionData.ActionId.NONE));
		inventoryOptions.Add (new ScrollMenuOptionData (Locale.t ("MENU_0_2_3"), ScrollMenuOptionData.ActionId.NONE));
		inventoryOptions.Add (new ScrollMenuOptionData (Locale.t ("MENU_0_7_2"), ScrollMenuOptionData.ActionId.NONE));
		inventoryOptions.Add (new ScrollMenuOptionData (Locale.t ("MENU_0_7_3"), ScrollMenuOptionData.ActionId.NONE));
	}

}
