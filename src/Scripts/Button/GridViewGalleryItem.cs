/*
 * Draws one gallery slot from a Card. The number label always shows the monster id. The card art
 * appears only once that monster has appeared for the user, and it is faded until the monster is
 * collected. An unseen monster gets an empty card icon with an unknown menu icon. Both icons are
 * created under container the first time they are read and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Coroutine=System.Collections.IEnumerator;

public class GridViewGalleryItem : GridOption {
	private CardIcon _cardIcon;
	private MenuIcon _menuIcon;
	public TextContent number_TC;
	private CardIcon cardIcon{
		get{
			if(_cardIcon == null){
				_cardIcon = CardIcon.Create(null,container.transform);
			}
			return _cardIcon;
		}
	}
	
	private MenuIcon menuIcon{
		get{
			if(_menuIcon == null){
				_menuIcon = MenuIcon.Create(MenuIcon.IconType.NONE,container.transform,false);
			}
			return _menuIcon;
		}
	}

	public GameObject container;

	public override void Setup(){
		
	}

	public override void Init(object data){
		// A non-Card argument makes card null, and reading monsterId then throws.
		var card = data as Card;
		number_TC.Text = Locale.t("LABEL_47",new object[]{"@num",card.monsterId.ToString()});
		if(Game.runtimeData.user.appearedMonsterIds.Contains(card.monsterId)){
			this.cardIcon.Init(card);
			this.menuIcon.Init(MenuIcon.IconType.NONE);
			if(Game.runtimeData.user.collectedMonsterIds.Contains(card.monsterId)){
				this.cardIcon.SetTransparent(false);
			}
			else{
				this.cardIcon.SetTransparent(true);
			}
		}
		else{
			this.cardIcon.Init();
			this.menuIcon.Init(MenuIcon.IconType.INVENTORY_UNKNOWN);
		}
	}
		
	public override void Hide(){
		container.SetActive(false);
	}
	public override void Show(){
		container.SetActive(true);
	}
}
