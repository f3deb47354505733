/*
 * Describes each cell of a card grid with a DataCardIcon and draws it in a GridViewDataCardIcon.
 * Init reads the descriptor's type and shows either a card icon, for a real Card or a bare monster
 * id, or a menu icon for empty, remove, extend and unknown cells. It then runs the descriptor's
 * optional initAction so the caller can add text, dimming or taps. Which decorations appear
 * depends on ViewController.currentViewIndex. Reset puts a recycled cell back to a tappable
 * default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Coroutine=System.Collections.IEnumerator;

/// <summary>
/// The constructor used sets the type. MONSTER_CARD and GALLERY build a Card from index,
/// INVENTORY_CARD wraps an existing Card, and FAKE_MONSTER_CARD keeps only a monster id in
/// setupIndex, leaving card null.
/// </summary>
public class DataCardIcon {
	public enum Type {
		NONE,
		INVENTORY_CARD,
		GROUP,
		ADD,
		REMOVE,
		MONSTER_CARD,
		UNSEEN,
		GALLERY,
		FAKE_MONSTER_CARD,
		HUNTER,
		ROBOT
	}
	public Type type;
	public Card card;
	public Action<DataCardIcon, GridViewDataCardIcon> initAction;
	public int setupIndex;
	/// <summary>
	/// For other types, card stays null and index is only stored. For example, new
	/// DataCardIcon(Type.ADD) leaves setupIndex at 0.
	/// </summary>
	public DataCardIcon(Type type,int index = 0){
		this.type = type;
		setupIndex = index;
		if(this.type == Type.MONSTER_CARD){
			card = new Card(index);
		}
		if(this.type == Type.GALLERY){
			card = new Card(index);
		}
	}
	public DataCardIcon(Card card){
		this.type = Type.INVENTORY_CARD;
		this.card = card;
	}
	public DataCardIcon(int monsterId){
		this.type = Type.FAKE_MONSTER_CARD;
		setupIndex = monsterId;
	}
	
	/// <summary>
	/// The action runs at the end of GridViewDataCardIcon.Init, after the default visuals are set,
	/// so anything it changes wins over them.
	/// </summary>
	public void SetInitAction(Action<DataCardIcon,GridViewDataCardIcon> action){
		this.initAction = action;
	}
}

public class GridViewDataCardIcon : GridOption {
	[Serializable]
	public class AddOn{
		public GameObject myFav;
		public GameObject selected_GO;
		public TextContent topText_TC;
		public TextContent midText_TC;
		public TextContent BotText_TC;
		public tk2dSprite textBackground_Sprite;
		public tk2dSprite race_Sprite;
		public GameObject new_GO;
		public GameObject cardBackground;
		public GameObject overlayShinning;
		public GameObject upgradeBonus_GO;
	}
	public AddOn addOn;
	private DataCardIcon _dci;
	public CardIcon _cardIcon;
	private MenuIcon _menuIcon;

	public GameObject container_GO;
	public GameObject rareEffect_GO;
	private Card _card;

	public bool canSelect = true;

	public enum BotTextType {
		LEVEL,
		HP,
		ATTACK,
		RECOVER,
		SELL_COIN,
		MERGE_EXP,
		RARITY,
		NONE
	}
	public enum MidTextType {
		CD
	}
	/// <summary>
	/// Views in which a cell shows the rarity background and overlay, and in which a new card shows
	/// its badge and is recorded as viewed.
	/// </summary>
	private ViewIndex[] _viewsWhiteList = {ViewIndex.INVENTORY_TAB_LIST,ViewIndex.INVENTORY_SELL,ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW,ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW,ViewIndex.TEAM_SELECTION_MULTI,ViewIndex.TEAM_SELECTION_SINGLE,ViewIndex.INVENTORY_HELPERSELECTION,ViewIndex.PREFERENCES_GALLERY};

	/// <summary>
	/// Clears tap handlers and restores the default text material, selectable state, opacity, no
	/// dimming and visibility. Transparent and Dim act only when a card icon exists.
	/// </summary>
	public void Reset(){
		if(PresetAnimation.heartBeatText_M != null){
			addOn.midText_TC.SetSharedMaterial(PresetAnimation.heartBeatText_M);
		}
		this.onTap = null;
		this.onLongTap = null;
		addOn.midText_TC.SetColorText(Locale.t("LABEL_83"),new Color(1,1,0,1));
		addOn.BotText_TC.removeSharedMaterial();
		this.canSelect = true;
		Transparent(false);
		Dim(false);
		Show();
	}
	
	public override void Setup(){
		addOn.midText_TC.SetSharedMaterial(PresetAnimation.heartBeatText_M);
		addOn.BotText_TC.removeSharedMaterial();
	}

	/// <summary>
	/// Hides the old imIcon sprite and every decoration before drawing, so nothing from the cell's
	/// earlier data shows through. data must be a DataCardIcon or the cast throws. HUNTER and ROBOT
	/// have no case, so they leave the icons as they were.
	/// </summary>
	public override void Init(object data){
		if(this._cardIcon != null){
			this._cardIcon.imIcon_Sprite.gameObject.SetActive(false);
		}
		this._card = null;
		this.data = data;
		Show();
		this._dci = (DataCardIcon)data;

		this.rareEffect_GO.SetActive(true);
		addOn.cardBackground.renderer.enabled = false;
		addOn.overlayShinning.renderer.enabled = false;
		addOn.myFav.renderer.enabled = false;
		addOn.selected_GO.SetActive(false);
		addOn.topText_TC.gameObject.SetActive(false);
		addOn.midText_TC.gameObject.SetActive(false);
		addOn.BotText_TC.gameObject.SetActive(false);
		addOn.upgradeBonus_GO.SetActive(false);
		// Stops any toggling animation on the bottom text that was left from the previous data.
		PresetAnimation.TextToggle.Stop(addOn.BotText_TC);
		this.ShowRace(false);

		switch(_dci.type){
		case DataCardIcon.Type.NONE:
			this._SetupMenuIcon(MenuIcon.IconType.INVENTORY_NONE);
			addOn.textBackground_Sprite.renderer.enabled = false;
			break;
		case DataCardIcon.Type.INVENTORY_CARD:
		case DataCardIcon.Type.MONSTER_CARD:
		case DataCardIcon.Type.GALLERY:
			this._SetupCardIcon(_dci.card);
			addOn.textBackground_Sprite.renderer.enabled = true;
			break;
		case DataCardIcon.Type.REMOVE:
			this._SetupMenuIcon(MenuIcon.IconType.INVENTORY_REMOVE);
			addOn.textBackground_Sprite.renderer.enabled = false;
			break;
		case DataCardIcon.Type.ADD:
			addOn.textBackground_Sprite.renderer.enabled = false;
			this._SetupMenuIcon(MenuIcon.IconType.INVENTORY_EXTEND);
			break;
		case DataCardIcon.Type.UNSEEN:
			addOn.textBackground_Sprite.renderer.enabled = false;
			this._SetupMenuIcon(MenuIcon.IconType.INVENTORY_UNKNOWN);
			break;
		case DataCardIcon.Type.FAKE_MONSTER_CARD:
			// Builds from the monster id only, so _card stays null and ShowRace keeps the race
			// sprite hidden.
			this._SetupCardIcon(_dci.setupIndex);
			addOn.textBackground_Sprite.renderer.enabled = false;
			break;
		}

		if(this._dci.initAction != null){
			this._dci.initAction(this._dci,this);
		}
	}

	/// <summary>
	/// Destroys and recreates the card icon on every call instead of reusing it. It hides the menu
	/// icon so only one icon shows.
	/// </summary>
	private void _SetupCardIcon(int monsterId){
		if(this._cardIcon != null){
			UnityEngine.Object.Destroy(this._cardIcon.gameObject);
		}
		if(this._menuIcon != null){
			this._menuIcon.gameObject.SetActive(false);
		}
		this._cardIcon = CardIcon.Create(monsterId,container_GO.transform);
		this._cardIcon.passThrough = true;
		addOn.myFav.renderer.enabled = false;
		addOn.new_GO.SetActive(false);
	}
	
	/// <summary>
	/// The card icon is created under container_GO only the first time; after that it is
	/// re-initialised with Init.
	/// </summary>
	private void _SetupCardIcon(Card card){
		this._card = card;
		if(this._cardIcon != null){
			this._cardIcon.gameObject.SetActive(true);
		}
		if(this._menuIcon != null){
			this._menuIcon.gameObject.SetActive(false);
		}
		if(_cardIcon == null){
			this._cardIcon = CardIcon.Create(card,container_GO.transform);
			this._cardIcon.passThrough = true;
		}
		else{
			this._cardIcon.Init(card);
		}
		if(card.bookmark && card.showBookmark){
			addOn.myFav.renderer.enabled = true;
		}
		else{
			addOn.myFav.renderer.enabled = false;
		}
		// In a whitelisted view, a new card records its id as viewed and notifies the game, and
		// the badge stays on for this draw. In any other view the badge is hidden and nothing is
		// recorded.
		if(this._card.isNew && this._viewsWhiteList.Contains(ViewController.currentViewIndex)){
			addOn.new_GO.SetActive(true);
			Game.runtimeData.viewedCardId.Add(card.cardId);
			Game.SetViewed();
			Game.UserInfoUpdated();
		}else{
			addOn.new_GO.SetActive(false);
		}
		addOn.race_Sprite.SetSprite(Common.Race2Sprite(card.type));
		// Init turned the backgrounds off, so outside the whitelist the cell shows no rarity
		// background.
		if(this._viewsWhiteList.Contains(ViewController.currentViewIndex)){
			addOn.cardBackground.renderer.enabled = true;
			addOn.cardBackground.renderer.sharedMaterial = PresetAnimation.GetCardIconBackgroundMaterial(card.rare);
			addOn.overlayShinning.renderer.enabled = true;
			addOn.overlayShinning.renderer.sharedMaterial = PresetAnimation.GetCardIconBackgroundMaterialOverlay(card.rare);
		}
		// The upgrade-bonus marker shows only in upgrade views and only for cards flagged
		// isSameGroupBonus. Otherwise Init has already hidden it.
		if((ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW ||
			ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW ||
			ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE
			)
		   ){
			if(card.isSameGroupBonus){
				addOn.upgradeBonus_GO.SetActive(true);
			}
		}

	}
	
	/// <summary>
	/// Mirrors the Card path: the menu icon is created once and re-initialised afterwards, and the
	/// card icon is hidden but not destroyed.
	/// </summary>
	private void _SetupMenuIcon(MenuIcon.IconType menuIconType){
		if(this._menuIcon != null){
			this._menuIcon.gameObject.SetActive(true);
		}
		if(this._cardIcon != null){
			this._cardIcon.gameObject.SetActive(false);
		}
		if(_menuIcon == null){
			_menuIcon = MenuIcon.Create(menuIconType, container_GO.transform,false);
		}
		else{

			_menuIcon.Init(menuIconType);
		}
		addOn.new_GO.SetActive(false);
		ShowRace(false);
	}

	/// <summary>
	/// Show sets enable to true, but Hide leaves enable as it is and only turns off the collider
	/// and container.
	/// </summary>
	public override void Show(){
		this.collider.enabled = true;
		this.enable = true;
		this.container_GO.SetActive(true);
	}
	
	public override void Hide(){
		this.collider.enabled = false;
		this.container_GO.SetActive(false);
	}
	/// <summary>
	/// Turning either Transparent or Dim off shows the rare effect again, whatever the state of the
	/// other.
	/// </summary>
	public void Transparent(bool isTransparent){
		if(this._cardIcon != null){
			this._cardIcon.SetTransparent(isTransparent);
			this.rareEffect_GO.SetActive(!isTransparent);
		}
	}
	public void Dim(bool isDim){
		if(this._cardIcon != null){
			this._cardIcon.SetDarken(isDim);
			this.rareEffect_GO.SetActive(!isDim);
		}
	}
	/// <summary>
	/// The race sprite can show only for cells with a Card. Showing it also hides the new badge.
	/// </summary>
	public void ShowRace(bool show = true){
		if(this._card != null){
			addOn.race_Sprite.renderer.enabled = show;
			if(show){
				addOn.new_GO.SetActive(false);
			}
		}
		else{
			addOn.race_Sprite.renderer.enabled = false;
		}
	}
	public void SetBotText(string text){addOn.BotText_TC.Text = text;}
	/// <summary>
	/// Builds coloured text from _card, so it needs a Card-based cell. For LEVEL, the blue channel
	/// drops to .321 at max level, so level 10 of 10 gives yellowish text while lower levels are
	/// white. NONE leaves the text empty and hides the label.
	/// </summary>
	public void SetBotText(BotTextType type){
		var text = string.Empty;
		switch(type){
		case BotTextType.LEVEL:
			text = Common.ColorText("Lv." + this._card.levelString, new Color(1,1,this._card.level >= this._card.maxLevel ? .321f : 1,1));
			break;
		case BotTextType.HP:{
			text = Common.ColorText(this._card.HP.ToString(),new Color(.275f,1,.275f,1));
			break;
		}
		case BotTextType.ATTACK:{
			text = Common.ColorText(this._card.attack.ToString(),new Color(.275f,1,.275f,1));
			break;
		}
		case BotTextType.RECOVER:{
			text = Common.ColorText(this._card.recover.ToString(),new Color(.275f,1,.275f,1));
			break;
		}
		case BotTextType.SELL_COIN:{
			text = Common.ColorText(this._card.sellCoin.ToString(),new Color(1,1,.321f,1));
			break;
		}
		case BotTextType.MERGE_EXP:{
			text = Common.ColorText(this._card.mergeExp.ToString(),new Color(.275f,1,1,1));
			break;
		}
		case BotTextType.RARITY:{
			// Locale.t fills the @num placeholder with the card's star count.
			text = Common.ColorText(Locale.t("LABEL_TC_24",new object[]{"@num",_card.star.ToString()}),new Color(.275f,1,1,1));
			break;
		}
		}
		addOn.BotText_TC.gameObject.SetActive(!(type == BotTextType.NONE));
		addOn.BotText_TC.Text = text;
	}
	public void SetMidText(MidTextType type){
	}
}
