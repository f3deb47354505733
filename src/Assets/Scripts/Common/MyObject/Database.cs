using System;
using System.Collections.Generic;

// The game data the server sends (monsters, skills, stages, floors, stories) and the tables the client holds itself.
public class Database
{
	public Dictionary<int, Monster> monsters = new Dictionary<int, Monster>();

	public Dictionary<int, NormalSkill> normalSkills = new Dictionary<int, NormalSkill>();

	public Dictionary<int, CombineNormalSkill> combineNormalSkills = new Dictionary<int, CombineNormalSkill>();

	public Dictionary<int, TeamSkill> teamSkills = new Dictionary<int, TeamSkill>();

	public Dictionary<int, Zone> zones = new Dictionary<int, Zone>();

	public Dictionary<int, Story> stories = new Dictionary<int, Story>();

	public Dictionary<int, Stage> stages = new Dictionary<int, Stage>();

	public Dictionary<int, Floor> floors = new Dictionary<int, Floor>();

	// Total exp to reach each level: the player's levels, and (scaled by a monster's exp curve) a card's.
	public int[] expTable = new int[1001];

	public ItemSpriteNames storyItem_SpriteName = new ItemSpriteNames();

	public Database()
	{
		foreach (Zone.Type type in Enum.GetValues(typeof(Zone.Type))) zones.Add((int)type, new Zone((int)type));
		for (int level = 2; level < expTable.Length; level++) expTable[level] = (int)Math.Round(10 * Math.Pow(level - 1, 2.5));
	}

	// A story item's sprite is named by its item id.
	public class ItemSpriteNames
	{
		public string this[int itemId]
		{
			get { return itemId.ToString(); }
		}
	}
}
