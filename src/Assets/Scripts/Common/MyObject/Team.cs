using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds team informations
/// </summary>
public class Team
{
	/// <summary>
	/// The index of the team
	/// </summary>
	public int index;
	/// <summary>
	/// The cards inside the team
	/// </summary>
	public Dictionary<int, Card> cards = new Dictionary<int, Card>();

	/// <summary>
	/// Total cost of the team
	/// </summary>
	public int totalCost
	{
		get
		{
			int totalCost = 0;

			foreach (Card card in cards.Values)
			{
				// Empty slots are stored as null values and add nothing.
				if (card != null) totalCost += card.size;
			}

			return totalCost;
		}
	}

	/// <summary>
	/// Total HP of the team
	/// </summary>
	public int totalHP
	{
		get
		{
			int totalHP = 0;

			foreach (Card card in cards.Values)
			{
				if (card != null) totalHP += card.HP;
			}

			return totalHP;
		}
	}

	/// <summary>
	/// Total attack of the water attribute 
	/// </summary>
	public int attackWater
	{
		get
		{
			return _GetAttributeAttack(Element.ID.WATER);
		}
	}
	/// <summary>
	/// Total attack of the fire attribute 
	/// </summary>
	public int attackFire
	{
		get
		{
			return _GetAttributeAttack(Element.ID.FIRE);
		}
	}
	/// <summary>
	/// Total attack of the grass attribute 
	/// </summary>
	public int attackGrass
	{
		get
		{
			return _GetAttributeAttack(Element.ID.GRASS);
		}
	}
	/// <summary>
	/// Total attack of the light attribute 
	/// </summary>
	public int attackLight
	{
		get
		{
			return _GetAttributeAttack(Element.ID.LIGHT);
		}
	}
	/// <summary>
	/// Total attack of the dark attribute 
	/// </summary>
	public int attackDark
	{
		get
		{
			return _GetAttributeAttack(Element.ID.DARK);
		}
	}
	/// <summary>
	/// Total recover this team have
	/// </summary>
	public int recover
	{
		get
		{
			return _GetRecover();
		}
	}

	/// <summary>
	/// Leader card of this team
	/// </summary>
	public Card leaderCard
	{
		get
		{
			// Key 0 is the leader slot; reading it throws KeyNotFoundException if key 0 was never
			// added.
			return cards[0];
		}
	}

	/// <summary>
	/// Gets the total attack of the cards with the selected attribute
	/// </summary>
	/// <returns>The attribute attack.</returns>
	/// <param name="_attribute">Attribute.</param>
	private int _GetAttributeAttack(Element.ID _attribute)
	{
		var attack = 0;

		// attribute is stored as an int and compared with the enum's numeric value.
		var attributeCards = cards.Values.Where(item => item != null && item.attribute == (int) _attribute);

		// With no matching cards the result is 0.
		if (attributeCards.Count() > 0)
		{
			var attributeCardsList = attributeCards.ToList();
			foreach (var card in attributeCardsList)
			{
				attack += card.attack;
			}
		}

		return attack;
	}
	
	/// <summary>
	/// Gets the recover
	/// </summary>
	/// <returns>The recover.</returns>
	private int _GetRecover()
	{
		var totalRecover = 0;
		// Null slots add nothing, and an empty team gives 0.
		foreach (var card in cards.Values)
		{
			if (card != null)
				totalRecover += card.recover;
		}
		return totalRecover;
	}

	public bool IsInDeck(int cardId)
	{
		// Assumes keys run 0..Count-1, since a missing key throws; null slots are skipped.
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i] != null && cards[i].cardId == cardId)
				return true;
		}
		return false;
	}
}
