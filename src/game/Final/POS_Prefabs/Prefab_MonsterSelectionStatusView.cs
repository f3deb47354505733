/*
 * Fills the stat labels for a card and shows its icon. If the monster has never appeared, an
 * unknown placeholder is shown instead. When a comparison card is given, each stat is tinted red
 * when lower and green when higher than that card's stat.
 */
using System;
using UnityEngine;

public class Prefab_MonsterSelectionStatusView: MonoBehaviour 
{
	public TextContent hp_TC;
	public TextContent atk_TC;
	public TextContent regen_TC;
	public TextContent lv_TC;
	public TextContent skillLv_TC;
	public Transform cardIconContainer;
	
	public void Setup(Card card, Card cardSampling = null)
	{
		hp_TC.Text = card.HP.ToString();
		atk_TC.Text = card.attack.ToString();
		regen_TC.Text = card.recover.ToString();
		lv_TC.Text = card.levelString;
		skillLv_TC.Text = card.skillLevel.ToString();
		// A monster that has appeared but was never collected still gets its icon, drawn
		// transparent.
		if (Game.runtimeData.user.appearedMonsterIds.Contains(card.monsterId))
		{
			// A new icon is instantiated on each call here, rather than taken from teamCardsPool.
			GridViewDataCardIcon icon = (Instantiate(Core.globalPrefab.GridViewDataCardIcon) as GameObject).GetComponent<GridViewDataCardIcon>();
			icon.transform.parent = this.cardIconContainer;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			icon.Setup();
			DataCardIcon data = new DataCardIcon(card);
			data.SetInitAction((dataIcon, prefab) => {
				prefab.addOn.upgradeBonus_GO.SetActive(false);
				prefab.addOn.BotText_TC.gameObject.SetActive(true);
				prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
			});
			icon.Init(data);
			// A plain tap runs the same handler as a long tap.
			icon.onTap = icon.LongTap;
			if (!Game.runtimeData.user.collectedMonsterIds.Contains(card.monsterId))
			{
				icon._cardIcon.SetTransparent(true);
			}
		}
		else
		{
			MenuIcon.Create(MenuIcon.IconType.INVENTORY_UNKNOWN, this.cardIconContainer, false);			
		}
		
		// Tints are cleared first. A stat equal to the comparison card, or any stat when there is
		// no comparison card, then shows without the tint left by an earlier call.
		hp_TC.removeSharedMaterial();
		atk_TC.removeSharedMaterial();
		regen_TC.removeSharedMaterial();
		lv_TC.removeSharedMaterial();
		skillLv_TC.removeSharedMaterial();
		
		if (cardSampling != null)
		{
			// Example: HP 1200 against 1000 gets green; 1000 against 1000 matches neither test and
			// stays plain.
			if (card.HP < cardSampling.HP)
				hp_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
			if (card.HP > cardSampling.HP)
				hp_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
			
			if (card.attack < cardSampling.attack)
				atk_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
			if (card.attack > cardSampling.attack)
				atk_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);	
			
			if (card.recover < cardSampling.recover)
				regen_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
			if (card.recover > cardSampling.recover)
				regen_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);

			if (card.level < cardSampling.level)
				lv_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
			if (card.level > cardSampling.level)
				lv_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
			
			if (card.skillLevel < cardSampling.skillLevel)
				skillLv_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
			if (card.skillLevel > cardSampling.skillLevel)
				skillLv_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);		
		}
	}
}
