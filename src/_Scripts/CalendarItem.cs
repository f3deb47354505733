/*
 * Drives one calendar reward cell. A Setup method stores a CalendarItemData and picks the icon
 * source: a downloaded texture, a numbered monster sprite, or a MenuIcon chosen by reward type. It
 * then sets the checkbox overlay, title, reward count and dimming. SetSubIconButton and SetButton
 * attach tap handlers later. The main tap handler reads the stored item data only when tapped, so
 * a Setup method must run before the first tap. PlayCheckedAnimation pops the overlay once, then
 * starts a coroutine that re-triggers a pulse tween every two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CalendarItem : MonoBehaviour {
	/// <summary>
	/// SetItemState maps these values. NONE hides the overlay, ENABLE shows it with the checkbox
	/// ticked, and DISABLE and IN_PROGRESS show it unticked.
	/// </summary>
	public enum ITEM_STATE {
		NONE,
		ENABLE,
		DISABLE,
		IN_PROGRESS
	}
	
	public tk2dSprite		icon;
	public tk2dSprite		icon_Overlay;
	public TextContent 		label_Title;
	private MenuIcon		menuIcon;
	public GameObject 		circularMoveBorber;
	public tk2dSpriteCollectionData[]	tk2dIconCollectionData;
	public tk2dTextMesh					label_rewardValue;
	public SingleButton_Prefab			button;
	public SingleButton_Prefab			subIconButton;
	
	/// <summary>
	/// Only the first call to SetItemData fills this, so later Setup calls on the same cell leave
	/// the stored data unchanged.
	/// </summary>
	private CalendarItemData	itemData;
	private Checkbox			checkbox;
	private GameObject			dbObject;
	private	ShowDetailDialog	showDetailDialog;
	
	/// <summary>
	/// dbObject also keeps its first non-null value. The tap handler is rebuilt on every call,
	/// replacing any earlier one.
	/// </summary>
	public void SetButton(GameObject dbObject, ShowDetailDialog showDetailDialog, System.Action onButtonTap = null){
		this.showDetailDialog = showDetailDialog;
		if(this.dbObject == null) this.dbObject = dbObject;
		SetItemOnTap();
	}
	
	private void SetItemOnTap(){
		// Card rewards open the card viewer, and when it calls back, dbObject bounces from 0.7 to
		// full scale. Every other reward type opens the detail dialog instead, filled from
		// itemData and scaled up over 0.3 seconds.
		button.onTap = delegate {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			if(itemData.rewardType == Reward.Type.CARD) {
				CardViewController.CardGet(new Card(itemData.rewardValue), button, delegate () {
					Debug.Log("EntableTapDetection tapped action");
					iTween.ValueTo(gameObject, iTween.Hash(
						"delay", 0f,
						"from", 0.7f,
						"to", 1f,
						"time", 0.25f,
						"easetype", iTween.EaseType.easeOutBounce,
						"onupdate", (System.Action<object>)(newVal =>
						{
							var val = (float)newVal;
							dbObject.transform.localScale = new Vector3(val, val, 1f);
						})
					));
				}, true);
				// This runs as soon as CardGet returns, not when its completion callback fires.
				iTouch.enable = true;
			} else {
				Debug.Log("button.onTap...." + ": " + itemData.heading);
				showDetailDialog.gameObject.SetActive(true);
				showDetailDialog.SetupDetailDialog(itemData);
				iTween.ScaleTo(showDetailDialog.gameObject, new Vector3(1f, 1f, 1f), 0.3f);
			}
		};
	}
	
	/// <summary>
	/// Dimming sets alpha to 0.7 and keeps the RGB values. It applies to the sprite icon and to the
	/// MenuIcon texture when one was created.
	/// </summary>
	private void SetDimForUnchecked(){
		if(itemData.isDimIcon){
			if(icon != null) icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0.7f);
			if(menuIcon != null) {
				var color = menuIcon.texture_Sprite.color;
				menuIcon.texture_Sprite.color = new Color(color.r, color.g, color.b, 0.7f);
			}
		}
	}
	
	/// <summary>
	/// The checkbox is looked up lazily on subIconButton, the same way SetItemState does it, so
	/// either method may run first.
	/// </summary>
	public void SetSubIconButton(System.Action onButtonTap = null){
		if(checkbox == null) checkbox = subIconButton.gameObject.GetComponent<Checkbox>();
		subIconButton.onTap = delegate {
			Debug.Log("subIconButton.onTap...." + ": " + itemData.heading + " Check state: " + checkbox.GetStatus());
			if(onButtonTap != null) onButtonTap();
		};
	}
	
	private void SetItemData (CalendarItemData itemData){
		if(this.itemData == null) this.itemData = itemData;
	}
	
	public void SetupWithOutUrl (CalendarItemData itemData, int itemOffset = 0){
		SetItemData(itemData);
		string title = itemData.heading;
		Reward.Type rewardType = itemData.rewardType;
		ITEM_STATE itemState = itemData.itemState;
		
		// && binds tighter than ||. The monster-sprite path is taken when an image monster is set,
		// or when a CARD reward has a positive value.
		if(itemData.rewardImageMonster > 0 || itemData.rewardValue > 0 && rewardType == Reward.Type.CARD){
			int monsterID = 0;
			if(itemData.rewardImageMonster > 0){
				monsterID = itemData.rewardImageMonster;
			}else{
				monsterID = itemData.rewardValue;
			}
			// Each sprite collection holds 100 monsters: IDs 1–100 use index 0, 101–200 use index
			// 1, and 250 uses index 2. Max clamps ID 0 or below to index 0.
			int spriteCollectionIndex = Mathf.Max(0, Mathf.FloorToInt((monsterID-1)/100f));
			icon.scale = new Vector3(1.02f, 1.02f, 1f);
			// The sprite name is the ID padded to four digits, so 42 becomes "0042".
			icon.SetSprite(tk2dIconCollectionData[spriteCollectionIndex], string.Format( "{0:0000}", monsterID));
			// Both branches end up with the same visible result when values exist. SetRewardValue
			// without isShow hides the label.
			if(itemData.extraValue > 0){
				SetRewardValue(itemData, true);
			} else {
				SetRewardValue(itemData);
			}
		} else {
			MenuIcon.IconType rewardIconType = GetMenuIconType(rewardType);
			if (rewardIconType != MenuIcon.IconType.NONE){
				// The MenuIcon is placed at the sprite icon's slot. The original sprite is then
				// collapsed to zero scale so that only the menu icon shows. Unmapped reward types
				// keep the sprite as is.
				menuIcon = MenuIcon.Create(rewardIconType, null, false);
				menuIcon.transform.parent = icon.transform.parent;
				menuIcon.transform.localPosition = new Vector3(0f, 0f, 0f);
				menuIcon.transform.localScale = new Vector3(1f, 1f, 1f);
				icon.transform.localScale = new Vector3(0f, 0f, 1f);
			}
			SetRewardValue(itemData, true);
		}
		
		// Offset n moves the cell n units right and n units down. Setup does the same.
		transform.localPosition = transform.localPosition + new Vector3(1f * (itemOffset), -1f * (itemOffset), 0f);
		SetItemState(itemState);
		SetTitle(title);
		SetDimForUnchecked();
	}
	
	public void Setup (CalendarItemData itemData, int itemOffset = 0, System.Action<Texture2D> onDownloadDone = null, bool keepImageDefaultRatio = false){
		SetItemData(itemData);
		transform.localPosition = transform.localPosition + new Vector3(1f * (itemOffset), -1f * (itemOffset), 0f);
		
		SetItemState(itemData.itemState);
		SetTitle(itemData.heading);
		SetRewardValue(itemData);
		
		// The icon texture is applied only after the download finishes. For the current day,
		// PlayCheckedAnimation runs at that point too, so URL cells animate later than cells set
		// up without a URL.
		StartCoroutine(Common.DownloadImageByWWW(itemData.iconUrl, new Vector2(100f, 100f), string.Empty, string.Empty, (Texture2D returnTexture) => {
			SetIconTexture(returnTexture, keepImageDefaultRatio);
			if(onDownloadDone != null) onDownloadDone(returnTexture);
			if(itemData.isCurrentDay) PlayCheckedAnimation();
		}));
		SetDimForUnchecked();
	}
	
	public void SetThisGrandItem (bool isGrandItem = false) {
		circularMoveBorber.gameObject.SetActive(isGrandItem);
	}
	
///////////////////////////
	
	public void SetIconTexture(Texture2D texture = null, bool keepRatio = false){
		// A null texture leaves the icon untouched. The base scale is 0.105 per side. Without
		// keepRatio, a 200x100 texture gets x = 0.105/2 = 0.0525 and y = 0.105. With keepRatio,
		// 200x100 becomes 0.0525 by 0.0525 and 100x200 becomes 0.105 by 0.105.
		if(texture != null) {
			tk2dSpriteCollectionData SpriteCollection = null;
			SpriteCollection = Common.SetSpriteCollectionData(SpriteCollection, texture, transform);
			if(texture.width != texture.height){
				float shortSideRatio = (float)(texture.width)/(float)(texture.height);
				float longSideRatio = 1f;
				if(keepRatio){
					longSideRatio = 1f/shortSideRatio;
					if(texture.width > texture.height){
						icon.scale = new Vector3(0.105f/shortSideRatio, 0.105f * longSideRatio, 1f);
					} else {
						icon.scale = new Vector3(0.105f, 0.105f * longSideRatio * shortSideRatio, 1f);
					}
				} else {
					icon.scale = new Vector3(0.105f/shortSideRatio, 0.105f, 1f);
				}
			} else{
				icon.scale = new Vector3(0.105f, 0.105f, 1f);
			}
			icon.SetSprite(SpriteCollection, 0);
		}
	}
	
	private void SetTitle (string title = ""){
		// An empty heading hides the title label entirely.
		if(title == string.Empty){
			SetTitleVisibility(false);
			return;
		}
		// The current day always shows the localized yellow label instead of its heading.
		if(itemData.isCurrentDay){
			label_Title.Text = "<color=yellow>" + Locale.t("LABEL_TC_116") + "</color>";
		} else {
			label_Title.Text = title;
		}
		label_Title.Commit();
	}
	
	public void SetTitleVisibility(bool isShow = true){
		label_Title.gameObject.SetActive(isShow);
	}
	
	private void SetRewardValue (CalendarItemData itemData, bool isShow = false){
		// The label shows only when isShow is passed and the type is not RENTAL_HELPER. extraValue
		// is shown in place of rewardValue when positive. Otherwise the label is hidden.
		if ((itemData.rewardValue > 0 || itemData.extraValue > 0) &&
			(itemData.rewardType != Reward.Type.RENTAL_HELPER) && 
			isShow
		) {
			label_rewardValue.gameObject.SetActive(true);
			label_rewardValue.text = itemData.extraValue > 0 ? itemData.extraValue.ToString() : itemData.rewardValue.ToString();
			label_rewardValue.Commit();
			return;	
		} else if(label_rewardValue.gameObject.activeSelf) {
			label_rewardValue.gameObject.SetActive(false);
		}
	}
	
	public void PlayCheckedAnimation (){
		// The overlay starts at zero scale. The tween starts after 0.5 seconds and runs for 1
		// second. While val is under 0.5, the scale is 5*val, so 0.4 gives 2.0. From 0.5 on, it is
		// val*5*(1-val)+(val-0.5)*2: 0.5 gives 1.25, 0.8 gives 1.4, and 1 ends at 1.
		icon_Overlay.transform.localScale = Vector3.zero;
		iTween.ValueTo(gameObject, iTween.Hash(
			"delay", 0.5f,
			"from", 0f,
			"to", 1f,
			"time", 1f,
			"easetype", iTween.EaseType.easeOutBounce,
			"onupdate", (System.Action<object>)(newVal =>
			{
				var val = (float)newVal;
				if( val < 0.5f){
					val *= 5;
				} else {
					float stage_1_ThresholdValue = 5f * (1f - val);	// Stage_1_ThresholdValue
					float stage_2_ThresholdValue = (val - 0.5f) * 2;		// Stage_2_ThresholdValue
					val = val * stage_1_ThresholdValue + stage_2_ThresholdValue;
				}
				icon_Overlay.transform.localScale = new Vector3(val, val, 1f);
			})
		));
		StartCoroutine(Looping());
	}
	
	/// <summary>
	/// Each pass waits 2 seconds, starts a pulse tween with its own 2 second delay, and then starts
	/// a fresh Looping coroutine. The chain continues while the object runs coroutines.
	/// </summary>
	private IEnumerator Looping(){
		yield return new WaitForSeconds(2f);
		LoopAnimation();
		
		StartCoroutine(Looping());
	}
	
	private void LoopAnimation(){
		iTween.ValueTo(gameObject, iTween.Hash(
			"delay", 2f,
			"from", 0f,
			"to", 1f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBounce,
			"onupdate", (System.Action<object>)(newVal =>
			{
				var val = (float)newVal;
				if( val < 0.5f){
					val *= 5;
				} else {
					float stage_1_ThresholdValue = 5f * (1f - val);	// Stage_1_ThresholdValue
					float stage_2_ThresholdValue = (val - 0.5f) * 2;		// Stage_2_ThresholdValue
					val = val * stage_1_ThresholdValue + stage_2_ThresholdValue;
				}
				// The same curve as the first pop is remapped to 0.8+0.4*val. For example, val 0.4
				// (curve 2.0) gives 1.6, and the final val 1 rests at 1.2.
				icon_Overlay.transform.localScale = new Vector3(0.8f+0.4f*val, 0.8f+0.4f*val, 1f);
			})
		));
	}
	
	private void SetItemState(ITEM_STATE itemState = ITEM_STATE.NONE){
		// NONE hides the overlay. Every other state ensures it is visible before setting the
		// checkbox.
		if(checkbox == null) checkbox = subIconButton.gameObject.GetComponent<Checkbox>();
		switch(itemState){
			case ITEM_STATE.NONE:
				icon_Overlay.gameObject.SetActive(false);
				break;
			case ITEM_STATE.ENABLE:
				if(!icon_Overlay.gameObject.activeSelf) icon_Overlay.gameObject.SetActive(true);
				checkbox.SetStatus(true);
				break;
			case ITEM_STATE.DISABLE:
				if(!icon_Overlay.gameObject.activeSelf) icon_Overlay.gameObject.SetActive(true);
				checkbox.SetStatus(false);
				break;
			case ITEM_STATE.IN_PROGRESS:
				if(!icon_Overlay.gameObject.activeSelf) icon_Overlay.gameObject.SetActive(true);
				checkbox.SetStatus(false);
				break;
		}
	}
	
	/// <summary>
	/// Several reward types share an icon. CARD, LUCKYDRAW and SPECIFIC_MONSTER all use the card
	/// icon, and FRIEND_SLOT and RENTAL_HELPER both use the friend-slot icon. Any other type
	/// returns NONE.
	/// </summary>
	private MenuIcon.IconType GetMenuIconType(Reward.Type rewardType){
		MenuIcon.IconType type;
		switch(rewardType){
			case Reward.Type.CARD:
				type = MenuIcon.IconType.REWARD_CARDS;
				break;
			case Reward.Type.COIN:
				type = MenuIcon.IconType.REWARD_COIN;
				break;
			case Reward.Type.DIAMOND:
				type = MenuIcon.IconType.DIAMOND;
				break;
			case Reward.Type.FRIENDPOINT:
				type = MenuIcon.IconType.REWARD_FRIEND_POINT;
				break;	
			case Reward.Type.RECOVERY:
				type = MenuIcon.IconType.REWARD_STAMINA;
				break;
			case Reward.Type.LUCKYDRAW:
				type = MenuIcon.IconType.REWARD_CARDS;
				break;
			case Reward.Type.SPECIFIC_MONSTER:
				type = MenuIcon.IconType.REWARD_CARDS;
				break;
			case Reward.Type.FRIEND_SLOT:
				type = MenuIcon.IconType.REWARD_EXTEND_FRIEND_SLOT;
				break;
			case Reward.Type.INVENTORY:
				type = MenuIcon.IconType.REWARD_EXTEND_BOX;
				break;
			case Reward.Type.RENTAL_HELPER:
				type = MenuIcon.IconType.REWARD_EXTEND_FRIEND_SLOT;
				break;
			default:
				type = MenuIcon.IconType.NONE;
				break;
		}
		return type;
	}
}
