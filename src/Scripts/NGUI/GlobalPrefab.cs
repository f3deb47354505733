/*
 * Holds one inspector-assigned reference per shared UI prefab: card icons, menu bars and buttons,
 * scroll-menu option rows, grid and list items, dialogs and scroll messages, guide pointers such
 * as arrow and finger, story and gameplay icons, and leaderboard rows. The class has no logic of
 * its own. Code that owns an instance reads the fields and instantiates from them.
 */
using UnityEngine;

/// <summary>
/// Because the class is serializable, Unity can store it as a field of a component and show its
/// members in the inspector.
/// </summary>
[System.Serializable]
public class GlobalPrefab
{
	public GameObject CardIcon;		
	public GameObject CardInfoOption;							
	public GameObject MenuTitleBar;
	public GameObject MenuBackButton;							
	public GameObject MenuTitleBarSize;
	public GameObject menuBtn_Left;
	public GameObject menuBtn_Right;							
	public GameObject MenuIcon;
	public GameObject StoryPanel;
	public GameObject ScrollMenuOptionPanel;
	public GameObject ScrollMenuOptionWithIcon;
	public GameObject ScrollMenuOptionBasic;
	public GameObject ScrollMenuOptionStage;
	public GameObject ScrollMenuOptionFloor;				
	public GameObject ScrollMenuOptionReward;				
	public GameObject ScrollMenuOptionHelper;
	public GameObject ScrollMenuOptionBuyDiamond;
	public GameObject ScrollMenuOptionAccountInfo;
	public GameObject GridPrefab;
	public GameObject GridViewGalleryItem;
	public GameObject GridViewDataCardIcon;
	public GameObject ListPrefab;
	public GameObject SingleButton;
	public GameObject Name_Prefab_Dialog;							
	public GameObject ScrollMessage_Small;						
	public GameObject ScrollMessage_Big;						
	public GameObject SettingDialog;
	public GameObject Arrow;
	public GameObject Owl;
	public GameObject Finger;
	public GameObject BottomGradient;
	public GameObject StoryIconBorder;					
	public GameObject GameplayMonsterIcon;				
	public GameObject Icon;			
	public GameObject LeaderBoardItem;
	public GameObject LeaderBoardInBoxItem;
	public GameObject NewCardIcon;
	public GameObject tapSprite;
}
