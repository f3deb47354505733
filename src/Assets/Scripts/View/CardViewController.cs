using System;
using UnityEngine;
using ResourcesManager;

// Shows a card: its detail pop-up (level, stats, skills), and the animation of a card just got before it.
public class CardViewController
{
	public static void PopUp(Card card, Button fromIcon, Action onClose)
	{
		string details = "Lv." + card.levelString + "/" + card.maxLevel + "\nHP " + card.HP + "  ATK " + card.attack + "  REC " + card.recover
			+ "\n" + card.normalSkill.name + " Lv." + card.normalSkill.levelString + "\n" + Locale.t("LABEL_15_1", "@name", card.leaderSkill.name);
		DialogBuilder builder = new DialogBuilder(card.name, details);
		builder.AddSubView(CardIcon.Create(card, null).gameObject);
		builder.AddButton(Locale.t("LABEL_OK"), onClose);
		builder.Show();
	}

	public static void CardGet(Card card, Action onClose, bool skipAnimation = false)
	{
		CardGet(card, null, onClose, skipAnimation);
	}

	// A card marked new (Game.runtimeData.isNewCard) gets the new-card animation, others the card-get one
	public static void CardGet(Card card, Button fromIcon, Action onClose, bool skipAnimation = false)
	{
		if (skipAnimation)
		{
			PopUp(card, fromIcon, onClose);
		}
		else if (Game.runtimeData.isNewCard)
		{
			CardView_CardNewAnimation animation = PrefabLoader.Load<CardView_CardNewAnimation>(PrefabLoader.ID.CardNewAnimation_Prefab, MenuLayer.cardViewLayer_T);
			animation.Play(card, () => {
				GameObject.Destroy(animation.gameObject);
				PopUp(card, fromIcon, onClose);
			});
		}
		else
		{
			CardView_CardGetAnimation animation = PrefabLoader.Load<CardView_CardGetAnimation>(PrefabLoader.ID.CardGetAnimation_Prefab, MenuLayer.cardViewLayer_T);
			animation.Play(card, () => {
				GameObject.Destroy(animation.gameObject);
				PopUp(card, fromIcon, onClose);
			});
		}
	}
}
