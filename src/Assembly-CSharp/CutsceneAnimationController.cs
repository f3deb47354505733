/*
 * Lazily creates one controller object and uses it to spawn reward and capacity cutscenes from
 * static calls. Each public Create method picks a prefab and builds a localized title and message,
 * usually filling placeholders with the user's current totals read at call time. _Create then
 * replaces any cutscene still showing, places the new one in the current view container and starts
 * its Show sequence with the caller's onComplete.
 */
using UnityEngine;
using System;
using ResourcesManager;
using TOS;

public class CutsceneAnimationController : MonoBehaviour {

	private static CutsceneAnimationController __instance;

	/// <summary>
	/// First access creates a GameObject named [CutsceneAnimationController] carrying this
	/// component. Later accesses reuse it; once it has been destroyed, the next access makes a new
	/// one.
	/// </summary>
	private static CutsceneAnimationController _instance {
		get { 
			if( __instance == null ) __instance = TOS.Common.CreateObject< CutsceneAnimationController >( "[CutsceneAnimationController]" );
			return __instance; 
		}
	}
	/// <summary>
	/// The cutscene currently on screen; only one is kept, since _Create destroys the old one
	/// before loading another.
	/// </summary>
	private CutsceneAnimation _cutsceneAnimation;

	public static void CreateDiamond( int pruchasedDiamondCount , System.Action onComplete = null ) {
		// A count of zero or less falls back to the balance-only message. For example, 0 shows
		// DIALOG_30 with just the total, while 3 shows DIALOG_175 with @num1 = 3 and @num2 = the
		// formatted total.
		if( 0 >= pruchasedDiamondCount ) CreateDiamond( onComplete );
		else _instance._Create( PrefabLoader.ID.CA_Diamond_Prefab , Locale.t( "DIALOG_45" ) , Locale.t( "DIALOG_175" , new object[ ]{ "@num1" , pruchasedDiamondCount , "@num2" , Common.number( Game.runtimeData.user.diamond ) } ) , onComplete );

	}
	public static void CreateDiamond( System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_Diamond_Prefab , Locale.t( "DIALOG_45" ) , Locale.t( "DIALOG_30" , new object[ ]{ "@num" , Common.number( Game.runtimeData.user.diamond ) } ) , onComplete );
	}

	/// <summary>
	/// Placeholder arrays alternate a token name and its value. The balance is read from runtime
	/// data at this moment, so it must already include the reward when this is called.
	/// </summary>
	public static void CreateDiamondReward( int rewardDiamondCount , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_Diamond_Prefab , Locale.t( "DIALOG_132") , Locale.t("DIALOG_175" , new object[ ]{ "@num1" , rewardDiamondCount , "@num2" , Common.number( Game.runtimeData.user.diamond ) }) , onComplete );
	}

	public static void CreateDiamondCompensation( int rewardDiamondCount , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_Diamond_Prefab , Locale.t( "DIALOG_334") , Locale.t("DIALOG_335" , new object[ ]{ "@num1" , rewardDiamondCount , "@num2" , Common.number( Game.runtimeData.user.diamond ) }) , onComplete );
	}

	public static void CreateStamina( bool isReward = false , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_Stamina_Prefab , isReward == true ? Locale.t( "DIALOG_132" ) :  Locale.t( "MENU_8" ) , Locale.t( "DIALOG_16" ) , onComplete );
	}
	public static void CreateGold( int goldGetCount , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_Gold_Prefab , Locale.t( "DIALOG_132") , Locale.t("DIALOG_176" , new object[ ]{ "@num1" , Common.number( goldGetCount ) , "@num2" , Common.number( Game.runtimeData.user.coin ) }) , onComplete );
	}

	public static void CreateLuckyDrawGold( int goldGetCount , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_Gold_Prefab , Locale.t( "LABEL_TC_15" , new object[ ]{ "@num" , Common.number( goldGetCount ) } ) , Locale.t("LABEL_TC_16" , new object[ ]{ "@num" , Common.number( Game.runtimeData.user.coin ) }) , onComplete );
		// Cleared right after the cutscene is started, not when it is dismissed.
		ViewController.waiting = false;
	}

	public static void CreateInventory( System.Action onComplete = null ) {
		// The first placeholder is the fixed value 5; the second is the inventory's current max
		// capacity.
		_instance._Create( PrefabLoader.ID.CA_Inventory_Prefab , Locale.t( "MENU_7" ) , Locale.t( "DIALOG_173" , new object[]{ "@num1" , 5 , "@num2" , Game.runtimeData.user.inventory.maxCapacity } ) , onComplete );
	}

	public static void CreateFriendSlot( System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_FriendSlot_Prefab , Locale.t( "MENU_11" ) , Locale.t( "DIALOG_174" , new object[]{ "@num1" , 5 , "@num2" , Game.runtimeData.user.friendsCapacity } ) , onComplete );
	}

	public static void CreateFriendPoint( int friendPointGetCount , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_FriendPoint_Prefab , Locale.t( "DIALOG_132" ) , Locale.t("DIALOG_179" , new object[ ]{ "@num1" , Common.number(friendPointGetCount ) , "@num2" , Common.number( Game.runtimeData.user.friendPoint ) }) , onComplete );
	}

	public static void CreateNewZone( Zone.Type zoneType , System.Action onComplete = null ) {
		_instance._Create( PrefabLoader.ID.CA_NewZone_Prefab , Locale.t( "DIALOG_297") , Locale.t("DIALOG_298" , new object[ ]{ "@name" , new Zone( ( int )zoneType ).name }) , onComplete );
	}

    public static void CreateTCHelper(System.Action onComplete = null)
    {
        // Uses the friend-slot prefab with its own two localized strings.
        _instance._Create(PrefabLoader.ID.CA_FriendSlot_Prefab
                         , Locale.t("LABEL_TC_128") , Locale.t("LABEL_TC_129") , onComplete);
    }
    private void _Create( PrefabLoader.ID prefabId , string title , string message , System.Action onComplete ) {
		if( _instance == null ) return;
		// When there is no current view container, nothing is shown and onComplete is never
		// called.
		if( ViewController.currentViewContainer == null ) return;
		if( _cutsceneAnimation != null ) GameObject.Destroy( _cutsceneAnimation.gameObject );
		_cutsceneAnimation = PrefabLoader.Load< CutsceneAnimation >( prefabId , ViewController.currentViewContainer );
		// Centered in the container with a z offset of -3300 and unit scale, whatever the prefab's
		// own transform holds.
		_cutsceneAnimation.transform.localPosition = new Vector3( 0, 0 , - 3300 );
		_cutsceneAnimation.transform.localScale = new Vector3( 1f , 1f , 1f );
		_cutsceneAnimation.Show( title , message , onComplete );
	}

}
