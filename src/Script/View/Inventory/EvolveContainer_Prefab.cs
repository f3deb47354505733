using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The evolve screen's box of the monsters an evolution eats: one slot each, the player's card in it or a dark icon if missing.
public class EvolveContainer_Prefab : ContainerObject
{
	public Transform[] slots_T;

	public override void Setup()
	{
		base.Setup();
		foreach (Transform slot in slots_T)
		{
			foreach (Transform child in slot)
			{
				Destroy(child.gameObject);
			}
		}
	}

	// Fills the slots and picks the cards to eat (Game.runtimeData.monsterEvolveSacrificesList), none in a team nor the helper:
	// -1 the card cannot evolve, 0 a monster it needs is missing, 1 all are there.
	public int SetChildren()
	{
		Card target = Game.runtimeData.monsterEvolveTarget;
		Game.runtimeData.monsterEvolveSacrificesList.Clear();
		if (!target.availableForEvolve)
		{
			return -1;
		}
		List<Card> others = Game.runtimeData.user.inventory.cards.Values.Where(card => card.cardId != target.cardId && !card.inUse).ToList();
		List<int> rule = target.evolutionRule;
		bool allFound = true;
		for (int i = 0; i < rule.Count && i < slots_T.Length; i++)
		{
			Card food = others.FirstOrDefault(card => card.monsterId == rule[i]);
			if (food != null)
			{
				others.Remove(food);
				Game.runtimeData.monsterEvolveSacrificesList.Add(food.cardId.ToString());
				CardIcon.Create(food, slots_T[i]);
			}
			else
			{
				allFound = false;
				CardIcon.Create(rule[i], slots_T[i]).SetDarken(0.3f);
			}
		}
		return allFound ? 1 : 0;
	}
}
