/*
 * Shows battle rewards as a dialog. ShouldEnterScene rebuilds the dialog on each entry with the
 * total money and one icon per loot entry, and OnEnter shows it. Both OK and back return to the
 * in-battle main menu.
 */
using UnityEngine;
using TOS;

public class Overlay_GamePlay_Reward_View : View {
	DialogBuilder db = new DialogBuilder();
	
	#region implemented abstract members of View
	public override void Setup(ViewData data = null) {
		base.Setup(data);
	}
	
	#endregion
	public override bool ShouldEnterScene() {
		db = new DialogBuilder();
		db.SetTitle(Locale.t("DIALOG_78"));
		db.SetMessage(Locale.t("DIALOG_79_1","@num",Labyrinth.totalGotMoney.ToString()));
		foreach(Loot loot in Game.runtimeData.gamePlayLoot) {			
			MenuIcon gotIcon = null;
			// Monster loot gets an icon by rarity, and any unlisted rarity falls to CARD_NORMAL.
			// Item loot maps its item id to an icon type and is parented to this view, while
			// monster icons get no parent. Loot of any other type adds no icon.
			if(loot.type == Loot.Type.MONSTER) {
				switch(loot.card.rare) {
				default:
					gotIcon = MenuIcon.Create(MenuIcon.IconType.CARD_NORMAL, null);
					break;
				case Monster.RareType.BRONZE:
					gotIcon = MenuIcon.Create(MenuIcon.IconType.CARD_BRONZE, null);
					break;
				case Monster.RareType.SILVER:
					gotIcon = MenuIcon.Create(MenuIcon.IconType.CARD_SILVER, null);
					break;
				case Monster.RareType.GOLD:
					gotIcon = MenuIcon.Create(MenuIcon.IconType.CARD_GOLD, null);
					break;
				case Monster.RareType.PLATINUM:
					gotIcon = MenuIcon.Create(MenuIcon.IconType.CARD_PLATINUM, null);
					break;
				}
			} else if(loot.type == Loot.Type.ITEM) {
				gotIcon = MenuIcon.Create(MenuIcon.ItemId2Type(loot.itemId), transform);
			}
			if(gotIcon != null) {
				db.AddSubView(gotIcon.gameObject);
			}
		}

		db.AddButton(Locale.t("LABEL_OK"), delegate {
			ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		}, false, true);
		return base.ShouldEnterScene();
	}

	public override float OnEnter() {
		db.Show(false);
		return base.OnEnter();
	}
	
	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
	}
	
	#region implemented abstract members of View
	public override void BackPressed() {
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		base.BackPressed();
	}
	#endregion
}
