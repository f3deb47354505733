using System;

// What a beaten enemy drops: coins, a monster card or an item.
public class Loot
{
	public enum Type
	{
		NONE = 0,
		COIN = 1,
		MONSTER = 3,
		ITEM = 4
	}

	public Type type;

	public Card card;

	public int itemId;

	public int amount = 1;

	// The id is the monster's for MONSTER and the item's for ITEM.
	public Loot(Type type, int id)
	{
		this.type = type;
		if (type == Type.MONSTER) card = new Card(id);
		else itemId = id;
	}

	public Loot(GameJSON.LootItem loot)
	{
		Enum.TryParse(loot.type, true, out type);
		card = loot.card == null ? null : new Card(loot.card);
		itemId = loot.itemId;
		amount = loot.amount;
	}
}
