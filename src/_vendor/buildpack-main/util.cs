/*
 * Models game skills, players and card inventories, filling each from a database row index, a
 * server JSON object or a split text record. Skill objects copy their fields from Game.database
 * tables when the index is in range. TeamSkill.isAvailable checks a team's card array against a
 * comma-separated rule string and leaves the matching card ids and a count in shared fields.
 * BaseUser and its Helper and RankingUser subclasses load profile fields and a card inventory; the
 * subclass constructors build a one-card inventory from the record's card columns, then call
 * SetInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CombineNormalSkill
{
	public enum Type
	{
		NONE,
		SPECIFIC,
		MULTIPLE,
		ALL
	}

	public int skillId;

	public Type type;

	public List<int> typeValue = new List<int>();

	public List<NormalSkill> normalSkills = new List<NormalSkill>();

	public int baseMonsterId;

	public int minLevel;

	/// <summary>
	/// When skill_id is not below the table count, every field keeps its initializer: empty lists,
	/// zero ids and Type.NONE.
	/// </summary>
	public CombineNormalSkill(int skill_id)
	{
		if (Game.database.combineNormalSkills.Count > skill_id)
		{
			skillId = Game.database.combineNormalSkills[skill_id].skillId;
			minLevel = Game.database.combineNormalSkills[skill_id].minLevel;
			baseMonsterId = Game.database.combineNormalSkills[skill_id].baseMonsterId;
			type = Game.database.combineNormalSkills[skill_id].type;
			typeValue = Game.database.combineNormalSkills[skill_id].typeValue;
			normalSkills = Game.database.combineNormalSkills[skill_id].normalSkills;
		}
	}

	/// <summary>
	/// Columns are id, base monster, min level, type name, then two comma lists. The type name is
	/// upper-cased before Enum.Parse, so "multiple" gives MULTIPLE. Each data[5] entry goes through
	/// NormalSkill's index constructor, so those entries are indexes into
	/// Game.database.normalSkills.
	/// </summary>
	public CombineNormalSkill(string[] data)
	{
		skillId = int.Parse(data[0]);
		baseMonsterId = int.Parse(data[1]);
		minLevel = int.Parse(data[2]);
		type = (Type)Enum.Parse(typeof(Type), data[3].ToUpper());
		typeValue = (from x in data[4].Split(',')
			select int.Parse(x)).ToList();
		normalSkills = (from x in data[5].Split(',')
			select new NormalSkill(int.Parse(x))).ToList();
	}

	/// <summary>
	/// Returns the first combined skill, or null when the list is null or empty.
	/// </summary>
	public NormalSkill normalSkill
	{
		get
		{
			if (normalSkills == null || normalSkills.Count == 0)
			{
				return null;
			}
			return normalSkills[0];
		}
	}
}
public class LeaderSkill
{
	public int skillId;

	public LeaderSkill(int skill_id)
	{
		skillId = skill_id;
	}

	/// <summary>
	/// Localized text is looked up by a key built from the id, e.g. skillId 12 gives "LEADER_12".
	/// </summary>
	public string name => Locale.t("LEADER_" + skillId);

	public string description => Locale.t("LEADER_DESC_" + skillId);
}
public class NormalSkill
{
	public int skillId;

	public int maxLevel;

	public int minCoolDown;

	public int maxCoolDown;

	public int level = 1;

	/// <summary>
	/// An out-of-range index zeroes every field except level, which stays 1.
	/// </summary>
	public NormalSkill(int skill_id)
	{
		if (Game.database.normalSkills.Count > skill_id)
		{
			skillId = Game.database.normalSkills[skill_id].skillId;
			minCoolDown = Game.database.normalSkills[skill_id].minCoolDown;
			maxCoolDown = Game.database.normalSkills[skill_id].maxCoolDown;
			maxLevel = Game.database.normalSkills[skill_id].maxLevel;
		}
		else
		{
			skillId = 0;
			maxLevel = 0;
			minCoolDown = 0;
			maxCoolDown = 0;
		}
	}

	public NormalSkill(GameJSON.NormalSkill data)
	{
		skillId = data.normalSkillId;
		minCoolDown = data.minCoolDown;
		maxCoolDown = data.maxCoolDown;
		maxLevel = data.maxLevel;
	}

	public NormalSkill(string[] data)
	{
		skillId = int.Parse(data[0]);
		minCoolDown = int.Parse(data[1]);
		maxCoolDown = int.Parse(data[2]);
		maxLevel = int.Parse(data[3]);
	}

	public string name => Locale.t("NORMAL_" + skillId);

	public string description => Locale.t("NORMAL_DESC_" + skillId);

	/// <summary>
	/// At or above maxLevel the localized "LABEL_67" text is shown instead of the number.
	/// </summary>
	public string levelString => (level >= maxLevel) ? Locale.t("LABEL_67") : level.ToString();

	public string GetGameplayDescription(int overrideNum = -1)
	{
		if (overrideNum != -1)
		{
			return Locale.t("NORMAL_GAMEPLAY_" + skillId, "@num", overrideNum);
		}
		return Locale.t("NORMAL_DESC_" + skillId);
	}

	/// <summary>
	/// Each level above 1 removes one turn, floored at minCoolDown. With maxCoolDown 10 and
	/// minCoolDown 6: level 3 gives max(8, 6) = 8, and level 7 gives max(4, 6) = 6.
	/// </summary>
	public int cooldown => Mathf.Max(maxCoolDown + 1 - level, minCoolDown);
}
public class TeamSkill
{
	public enum SkillType
	{
		NONE,
		REC_BONUS,
		ATK_BONUS,
		HP_BONUS,
		CRITICAL_ATK,
		ATK_1000_PERCENT
	}

	public enum Type
	{
		NONE,
		SERIES,
		SERIES_UNIQUE_ATTRIBUTE,
		TYPE,
		TYPE_UNIQUE_ATTRIBUTE,
		SPECIFIC_MONSTER_ID,
		SPECIFIC_LEADER_MONSTER,
		SPECIFIC_LEADER_AND_TEAM,
		SAME_LEADER,
		DOUBLE_LEADER,
		ALL_LEADER_IN_ARRAY,
		LEADER_SAME_SERIES,
		ODIN_ATTRIBUTE,
		SPECIFIC_LEADER_OR_HELPER_AND_TEAM,
		SPECIFIC_LEADER_AND_SERIES,
		SPECIFIC_LEADER_AND_RACE
	}

	public int skillId;

	public Type type;

	public SkillType skillType;

	public List<int> cardIds = new List<int>();

	/// <summary>
	/// Comma-separated parameters whose meaning depends on type; when never set it splits into a
	/// single empty string.
	/// </summary>
	private string typeValue = string.Empty;

	/// <summary>
	/// validCount and cardIds are reset and rewritten by every isAvailable call, so they describe
	/// only the last team checked.
	/// </summary>
	public int validCount;

	public TeamSkill(int skill_id)
	{
		if (Game.database.teamSkills.Count > skill_id)
		{
			skillId = Game.database.teamSkills[skill_id].skillId;
			type = Game.database.teamSkills[skill_id].type;
			typeValue = Game.database.teamSkills[skill_id].typeValue;
			skillType = Game.database.teamSkills[skill_id].skillType;
		}
		else
		{
			skillId = 0;
			type = Type.NONE;
		}
	}

	/// <summary>
	/// Unlike CombineNormalSkill, type and skillType are parsed as integer enum values; columns 2
	/// and 3 are optional.
	/// </summary>
	public TeamSkill(string[] data)
	{
		skillId = int.Parse(data[0]);
		type = (Type)int.Parse(data[1]);
		if (data.Length > 2)
		{
			typeValue = data[2];
		}
		if (data.Length > 3)
		{
			skillType = (SkillType)int.Parse(data[3]);
		}
	}

	/// <summary>
	/// Uses the same "NORMAL_" keys as NormalSkill, so equal ids resolve to the same text.
	/// </summary>
	public string name => Locale.t("NORMAL_" + skillId);

	public string description => Locale.t("NORMAL_DESC_" + skillId);

	/// <summary>
	/// Index 0 and, when the array has more than five entries, index 5 are treated as the two
	/// leader slots. Several branches read cards[0] without a null check, so those types need it
	/// filled.
	/// </summary>
	public bool isAvailable(Card[] cards)
	{
		validCount = 0;
		cardIds.Clear();
		bool result = false;
		Dictionary<string, int> seriesCounts = new Dictionary<string, int>();
		Dictionary<string, int> raceCounts = new Dictionary<string, int>();
		Dictionary<string, int> attributeCounts = new Dictionary<string, int>();
		Dictionary<string, int> monsterCounts = new Dictionary<string, int>();
		string[] values = typeValue.Split(new char[1]
		{
			','
		});
		switch (type)
		{
		// Counts cards per series; true when at least 3 cards share series values[0]. Series
		// 7,7,7,2 with values "7" gives validCount 3 and true. cardIds stays empty here.
		case Type.SERIES:
		{
			string seriesKey = values[0];
			foreach (Card card in cards)
			{
				if (card != null)
				{
					string key = card.seriesId.ToString();
					if (seriesCounts.ContainsKey(key))
					{
						seriesCounts[key] = seriesCounts[key] + 1;
					}
					else
					{
						seriesCounts.Add(key, 1);
					}
				}
			}
			if (seriesCounts.ContainsKey(seriesKey))
			{
				validCount = seriesCounts[seriesKey];
				result = validCount >= 3;
			}
			break;
		}
		// Counts distinct attributes among cards of series values[0]; needs 3. Four such cards
		// with attributes 1,1,2,3 give 3 and true, and all four ids go into cardIds.
		case Type.SERIES_UNIQUE_ATTRIBUTE:
		{
			string seriesKey = values[0];
			foreach (Card card in cards)
			{
				if (card != null && card.seriesId.ToString() == seriesKey)
				{
					string key = card.attribute.ToString();
					if (attributeCounts.ContainsKey(key))
					{
						attributeCounts[key] = attributeCounts[key] + 1;
					}
					else
					{
						attributeCounts.Add(key, 1);
					}
					cardIds.Add(card.cardId);
				}
			}
			validCount = attributeCounts.Count;
			result = validCount >= 3;
			break;
		}
		// Each listed monster is counted at most once, so duplicates on the team add nothing; true
		// only when every listed id is present. A repeated id in typeValue makes the first Add
		// throw.
		case Type.SPECIFIC_MONSTER_ID:
		{
			foreach (string key in values)
			{
				monsterCounts.Add(key, 0);
			}
			foreach (Card card in cards)
			{
				if (card != null && monsterCounts.ContainsKey(card.monsterId.ToString()) && monsterCounts[card.monsterId.ToString()] == 0)
				{
					string key = card.monsterId.ToString();
					monsterCounts[key] = monsterCounts[key] + 1;
					cardIds.Add(card.cardId);
				}
			}
			foreach (string key in values)
			{
				if (monsterCounts[key] > 0)
				{
					validCount++;
				}
			}
			result = validCount == values.Length;
			break;
		}
		// The leader must be values[0]; each card from slot 1 onward matching values[1..] counts,
		// duplicates included, and 4 are needed. With "100,201,202", members 201,201,202,202 give
		// 4 and true.
		case Type.SPECIFIC_LEADER_MONSTER:
		{
			if (values[0] != cards[0].monsterId.ToString())
			{
				validCount = 0;
				result = false;
				break;
			}
			for (int i = 1; i < values.Length; i++)
			{
				monsterCounts.Add(values[i], 0);
			}
			for (int i = 1; i < cards.Length; i++)
			{
				if (cards[i] != null && monsterCounts.ContainsKey(cards[i].monsterId.ToString()))
				{
					string key = cards[i].monsterId.ToString();
					monsterCounts[key] = monsterCounts[key] + 1;
				}
			}
			validCount = 0;
			foreach (string key in monsterCounts.Keys)
			{
				validCount += monsterCounts[key];
			}
			result = validCount >= 4;
			break;
		}
		// Like the branch above, but each listed id counts once, so typeValue needs at least five
		// entries to ever pass.
		case Type.SPECIFIC_LEADER_AND_TEAM:
		{
			if (values[0] != cards[0].monsterId.ToString())
			{
				validCount = 0;
				result = false;
				break;
			}
			for (int i = 1; i < values.Length; i++)
			{
				monsterCounts.Add(values[i], 0);
			}
			for (int i = 1; i < cards.Length; i++)
			{
				if (cards[i] != null && monsterCounts.ContainsKey(cards[i].monsterId.ToString()) && monsterCounts[cards[i].monsterId.ToString()] == 0)
				{
					string key = cards[i].monsterId.ToString();
					monsterCounts[key] = monsterCounts[key] + 1;
				}
			}
			validCount = 0;
			foreach (string key in monsterCounts.Keys)
			{
				if (monsterCounts[key] == 1)
				{
					validCount++;
				}
			}
			result = validCount >= 4;
			break;
		}
		// Both leader slots must hold the same monster, and that monster must be listed.
		case Type.SAME_LEADER:
			if (cards.Length > 5 && cards[5] != null && cards[0].monsterId == cards[5].monsterId && values.ToList().Contains(cards[0].monsterId.ToString()))
			{
				cardIds.Add(cards[0].cardId);
				cardIds.Add(cards[5].cardId);
				validCount = 2;
				result = true;
			}
			else
			{
				validCount = 0;
				result = false;
			}
			break;
		// The two leaders must differ and both be listed.
		case Type.DOUBLE_LEADER:
			if (cards.Length > 5 && cards[5] != null && cards[0].monsterId != cards[5].monsterId && values.Contains(cards[0].monsterId.ToString()) && values.Contains(cards[5].monsterId.ToString()))
			{
				cardIds.Add(cards[0].cardId);
				cardIds.Add(cards[5].cardId);
				validCount = 2;
				result = true;
				break;
			}
			validCount = 0;
			result = false;
			break;
		// Both leaders must be listed, whether equal or not.
		case Type.ALL_LEADER_IN_ARRAY:
			if (cards.Length > 5 && cards[5] != null && values.Contains(cards[0].monsterId.ToString()) && values.Contains(cards[5].monsterId.ToString()))
			{
				cardIds.Add(cards[0].cardId);
				cardIds.Add(cards[5].cardId);
				validCount = 2;
				result = true;
			}
			else
			{
				validCount = 0;
				result = false;
			}
			break;
		// Compares only the leaders' series; typeValue is not read.
		case Type.LEADER_SAME_SERIES:
			if (cards.Length > 5 && cards[5] != null && cards[0].seriesId == cards[5].seriesId)
			{
				cardIds.Add(cards[0].cardId);
				cardIds.Add(cards[5].cardId);
				validCount = 2;
				result = true;
			}
			else
			{
				validCount = 0;
				result = false;
			}
			break;
		// values[0] is the monster whose cards are collected; the remaining entries are allowed
		// leader ids. Both leaders must be the same allowed monster, then every slot holding
		// values[0] is gathered, and any match passes.
		case Type.ODIN_ATTRIBUTE:
		{
			List<string> ids = values.ToList();
			ids.RemoveAt(0);
			if (cards.Length > 5 && cards[5] != null && cards[0].monsterId == cards[5].monsterId && ids.Contains(cards[0].monsterId.ToString()))
			{
				for (int m = 0; m < cards.Length; m++)
				{
					if (cards[m] != null && cards[m].monsterId.ToString() == values[0])
					{
						cardIds.Add(cards[m].cardId);
					}
				}
				validCount = cardIds.Count;
				result = validCount > 0;
			}
			else
			{
				validCount = 0;
				result = false;
			}
			break;
		}
		// values[0] is the leader id, accepted in slot 0 or 5, and values[1] the member id,
		// searched only in slots 1–4. result is fixed before leader ids are added, so leaders
		// alone never pass, though validCount includes them.
		case Type.SPECIFIC_LEADER_OR_HELPER_AND_TEAM:
			if (values[0] == cards[0].monsterId.ToString() || (cards.Length > 5 && cards[5] != null && values[0] == cards[5].monsterId.ToString()))
			{
				for (int l = 1; l <= 4; l++)
				{
					if (cards[l] != null && values[1] == cards[l].monsterId.ToString())
					{
						cardIds.Add(cards[l].cardId);
					}
				}
				result = cardIds.Count > 0;
				if (values[0] == cards[0].monsterId.ToString())
				{
					cardIds.Add(cards[0].cardId);
				}
				if (cards.Length > 5 && cards[5] != null && values[0] == cards[5].monsterId.ToString())
				{
					cardIds.Add(cards[5].cardId);
				}
				validCount = cardIds.Count;
				break;
			}
			validCount = 0;
			result = false;
			break;
		// The first entry is the leader, the last is the required count, the middle ones are
		// series ids. With "100,3,4,2", leader 100 plus two members of series 3 or 4 pass. An
		// unparsable count becomes 0, so a matching leader alone passes.
		case Type.SPECIFIC_LEADER_AND_SERIES:
		{
			if (values[0] != cards[0].monsterId.ToString())
			{
				validCount = 0;
				result = false;
				break;
			}
			for (int i = 1; i < values.Length - 1; i++)
			{
				seriesCounts.Add(values[i], 0);
			}
			for (int i = 1; i < cards.Length; i++)
			{
				if (cards[i] != null && seriesCounts.ContainsKey(cards[i].seriesId.ToString()))
				{
					string key = cards[i].seriesId.ToString();
					seriesCounts[key] = seriesCounts[key] + 1;
				}
			}
			validCount = 0;
			foreach (string key in seriesCounts.Keys)
			{
				validCount += seriesCounts[key];
			}
			int.TryParse(values[values.Length - 1], out var requiredSeries);
			result = validCount >= requiredSeries;
			break;
		}
		// Same layout as the series branch, but members are matched by their type cast to int.
		case Type.SPECIFIC_LEADER_AND_RACE:
		{
			if (values[0] != cards[0].monsterId.ToString())
			{
				validCount = 0;
				result = false;
				break;
			}
			for (int i = 1; i < values.Length - 1; i++)
			{
				raceCounts.Add(values[i], 0);
			}
			for (int i = 1; i < cards.Length; i++)
			{
				if (cards[i] != null && raceCounts.ContainsKey(((int)cards[i].type).ToString()))
				{
					string key = ((int)cards[i].type).ToString();
					raceCounts[key] = raceCounts[key] + 1;
				}
			}
			validCount = 0;
			foreach (string key in raceCounts.Keys)
			{
				validCount += raceCounts[key];
			}
			int.TryParse(values[values.Length - 1], out var requiredRace);
			result = validCount >= requiredRace;
			break;
		}
		// NONE, TYPE and TYPE_UNIQUE_ATTRIBUTE land here and are never available.
		default:
			validCount = 0;
			result = false;
			break;
		}
		return result;
	}
}
public class BaseUser
{
	public int uid;

	public string name = string.Empty;

	public string locale = "zh_TW";

	private int _level;

	public int attribute;

	public Inventory inventory = new Inventory(0);

	public int helperCardId;

	private Card _helperCard;

	public DateTime lastlogin = DateTime.Now;

	public int totalFriends;

	public int friendsCapacity;

	/// <summary>
	/// Clamped to Core.Config.MAX_USER_LEVEL on both write and read.
	/// </summary>
	public int level
	{
		get
		{
			return Mathf.Min(_level, Core.Config.MAX_USER_LEVEL);
		}
		set
		{
			_level = Mathf.Min(value, Core.Config.MAX_USER_LEVEL);
		}
	}

	/// <summary>
	/// The cached card is reused only while its id still equals helperCardId; otherwise the
	/// inventory is searched and null is returned unless exactly one card matches. A null result is
	/// not cached.
	/// </summary>
	public Card helperCard
	{
		get
		{
			if (_helperCard != null && _helperCard.cardId == helperCardId)
			{
				return _helperCard;
			}
			IEnumerable<Card> source = inventory.cards.Values.Where((Card item) => item.cardId == helperCardId);
			if (source.Count() == 1)
			{
				_helperCard = source.ToList()[0];
				return _helperCard;
			}
			return null;
		}
	}

	public bool isFriendsFull => totalFriends >= friendsCapacity;

	public string displayUid => "[" + uid + "]";

	public bool isNew => false;

	/// <summary>
	/// A null loginType leaves Game.runtimeData untouched; "device" is stored as "android", and any
	/// other value as is.
	/// </summary>
	public void SetInfo(GameJSON.BaseUser user)
	{
		uid = user.uid;
		name = user.name;
		locale = user.locale;
		level = user.level;
		attribute = user.attribute;
		helperCardId = user.helperCardId;
		lastlogin = Common.getDateTime(user.lastLogin);
		totalFriends = user.totalFriends;
		friendsCapacity = user.friendsCapacity;
		if (user.loginType == null)
		{
			return;
		}
		switch (user.loginType)
		{
		case "device":
			Game.runtimeData.registrationType = "android";
			break;
		default:
			Game.runtimeData.registrationType = user.loginType;
			break;
		}
	}

	/// <summary>
	/// Columns: 0 uid, 1 name, 2 last-login timestamp, 3 level, 4 friends, 5 capacity, 7 helper
	/// card id; column 6 is skipped and locale and attribute are not set. An unparsable column 7
	/// gives helperCardId 10000000.
	/// </summary>
	public void SetInfo(string[] user)
	{
		uid = int.Parse(user[0]);
		name = user[1];
		lastlogin = Common.getDateTime(int.Parse(user[2]));
		level = int.Parse(user[3]);
		totalFriends = int.Parse(user[4]);
		friendsCapacity = int.Parse(user[5]);
		if (!int.TryParse(user[7], out var result))
		{
			helperCardId = 10000000;
			return;
		}
		helperCardId = result;
	}

	/// <summary>
	/// Clears first, so the call replaces the inventory. Cards with id 0 are skipped, and a
	/// repeated id makes Dictionary.Add throw.
	/// </summary>
	public void SetCards(GameJSON.Card[] _cards)
	{
		inventory.cards.Clear();
		if (_cards == null)
		{
			return;
		}
		foreach (GameJSON.Card card in _cards)
		{
			if (card.cardId != 0)
			{
				inventory.cards.Add(card.cardId, new Card(card));
			}
		}
	}

	/// <summary>
	/// Each entry is pipe-split with the card id first; the Card is built before the zero-id check.
	/// </summary>
	public void SetCards(string[] _cards)
	{
		inventory.cards.Clear();
		if (_cards == null)
		{
			return;
		}
		foreach (string text in _cards)
		{
			string[] data = text.Split('|');
			int cardId = int.Parse(data[0]);
			Card value = new Card(data);
			if (cardId != 0)
			{
				inventory.cards.Add(cardId, value);
			}
		}
	}

	/// <summary>
	/// Each entry is "id|count"; a repeated id makes Add throw.
	/// </summary>
	public void SetItems(string[] _items)
	{
		inventory.items.Clear();
		if (_items == null)
		{
			return;
		}
		foreach (string text in _items)
		{
			string[] parts = text.Split('|');
			inventory.items.Add(parts[0], int.Parse(parts[1]));
		}
	}

	/// <summary>
	/// Reading helperCard here may search the inventory and fill its cache.
	/// </summary>
	public override string ToString()
	{
		return $"[BaseUser: level={level}, helperCard={helperCard}, isFriendsFull={isFriendsFull}, displayUid={displayUid}, isNew={isNew}]";
	}
}
public class Helper : BaseUser
{
	public int anonymous = 1;

	public int rentalHelperExpireTime;

	public int earnFriendPoint;

	public int used;

	public int newMessageCount;

	/// <summary>
	/// Raw record kept for ToString; only the string[] constructor sets it.
	/// </summary>
	private string[] helperString;

	public Helper()
	{
	}

	public Helper(GameJSON.Helper helper)
	{
		SetCards(new GameJSON.Card[1] { helper.helperCard });
		SetInfo(helper);
	}

	/// <summary>
	/// The helper card's fields are copied into a new JSON card, so this helper's inventory gets
	/// its own Card object. user.helperCard must be non-null.
	/// </summary>
	public Helper(User user)
	{
		SetCards(new GameJSON.Card[1]
		{
			new GameJSON.Card
			{
				cardId = user.helperCard.cardId,
				created = user.helperCard.created,
				monsterId = user.helperCard.monsterId,
				exp = user.helperCard.exp,
				level = user.helperCard.level,
				skillLevel = user.helperCard.skillLevel
			}
		});
		uid = user.uid;
		name = user.name;
		lastlogin = user.lastlogin;
		level = user.level;
		totalFriends = user.totalFriends;
		friendsCapacity = user.friendsCapacity;
		helperCardId = user.helperCardId;
		anonymous = 0;
		earnFriendPoint = 0;
		used = 0;
		rentalHelperExpireTime = 0;
	}

	/// <summary>
	/// Columns 7–11 hold the helper card's id, monster, exp, level and skill level. A negative or
	/// unparsable id logs an error and uses a placeholder card; its id 10000000 equals the fallback
	/// BaseUser.SetInfo assigns for an unparsable column 7.
	/// </summary>
	public Helper(string[] helper)
	{
		helperString = helper;
		GameJSON.Card card;
		if (!int.TryParse(helper[7], out var result) || result < 0)
		{
			Debug.LogError("Helper card has problem, skipped, helper[7]: " + helper[7] + " helperCardId: " + result);
			card = new GameJSON.Card
			{
				cardId = 10000000,
				monsterId = 1,
				level = 1,
				skillLevel = 1
			};
		}
		else
		{
			card = new GameJSON.Card
			{
				cardId = result,
				monsterId = int.Parse(helper[8]),
				exp = int.Parse(helper[9]),
				level = int.Parse(helper[10]),
				skillLevel = int.Parse(helper[11])
			};
		}
		SetCards(new GameJSON.Card[1] { card });
		SetInfo(helper);
	}

	/// <summary>
	/// The setter only clears: assigning false zeroes newMessageCount, and assigning true does
	/// nothing.
	/// </summary>
	public bool newMessage
	{
		get
		{
			return newMessageCount > 0;
		}
		set
		{
			if (!value)
			{
				newMessageCount = 0;
			}
		}
	}

	public void SetInfo(GameJSON.Helper helper)
	{
		// The cast selects the base JSON overload instead of this method.
		base.SetInfo((GameJSON.BaseUser)helper);
		anonymous = helper.anonymous;
		earnFriendPoint = helper.earnFriendPoint;
	}

	/// <summary>
	/// Column 12 is anonymous (empty or unparsable gives 0), 13 friend points, 14 used, 15 message
	/// count, 20 rental expiry. Columns 14 and up are optional, but 13 is read unconditionally, so
	/// a record needs at least 14 fields.
	/// </summary>
	public new void SetInfo(string[] helper)
	{
		base.SetInfo(helper);
		if (string.IsNullOrEmpty(helper[12]))
		{
			anonymous = 0;
		}
		else
		{
			int.TryParse(helper[12], out anonymous);
		}
		if (helper[13] != string.Empty)
		{
			earnFriendPoint = int.Parse(helper[13]);
		}
		if (helper.Length > 14 && helper[14] != string.Empty)
		{
			used = int.Parse(helper[14]);
		}
		if (helper.Length > 15 && helper[15] != string.Empty)
		{
			newMessageCount = int.Parse(helper[15]);
		}
		if (helper.Length > 20 && !string.IsNullOrEmpty(helper[20]))
		{
			int.TryParse(helper[20], out rentalHelperExpireTime);
		}
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the inventory and raw record with this
	/// helper.
	/// </summary>
	public Helper Clone()
	{
		return (Helper)MemberwiseClone();
	}

	public override string ToString()
	{
		return string.Join("|", helperString);
	}

	/// <summary>
	/// Builds a 17-field record with a current timestamp. It takes the normal card path: id
	/// 10000000, monster 1, exp 0, level 1, skill level 0, then anonymous 1, friend points 5, used
	/// 0. Column 15 is empty and column 20 absent, so those stay unchanged. Each call logs an
	/// error.
	/// </summary>
	public static Helper GetDefaultHelper()
	{
		int timeStamp = Watchdog.GetTimeStamp();
		Debug.LogError("Create default helper");
		string text = "0|Adventurer|" + timeStamp + "|1|10|10|0|10000000|1|0|1|0|1|5|0||0";
		return new Helper(text.Split('|'));
	}

	/// <summary>
	/// Each of these three lookups queries the social platform by uid and returns null, an empty
	/// string or false when the user is unknown.
	/// </summary>
	public Texture2D GetIMIconTexture()
	{
		SN.UserInfo userInfoByUid = SocialPlatformManager.GetInstance().GetUserInfoByUid(uid);
		if (userInfoByUid != null)
		{
			return userInfoByUid.IconTexture;
		}
		return null;
	}

	public string GetIMNickname()
	{
		SN.UserInfo userInfoByUid = SocialPlatformManager.GetInstance().GetUserInfoByUid(uid);
		if (userInfoByUid != null)
		{
			return userInfoByUid.nickname;
		}
		return string.Empty;
	}

	public bool IsIMFriend()
	{
		SN.UserInfo userInfoByUid = SocialPlatformManager.GetInstance().GetUserInfoByUid(uid);
		if (userInfoByUid != null)
		{
			return userInfoByUid.isPlatformFriend;
		}
		return false;
	}
}
public class Inventory
{
	public Dictionary<int, Card> cards = new Dictionary<int, Card>();

	public Dictionary<string, int> items = new Dictionary<string, int>();

	public int maxCapacity;

	public int currentCapacity => cards.Count;

	/// <summary>
	/// True only when the count exceeds maxCapacity; a count exactly at capacity is not full.
	/// </summary>
	public bool isFull => currentCapacity > maxCapacity;

	public Inventory(int maxCapacity)
	{
		SetCapacity(maxCapacity);
	}

	public void SetCapacity(int _maxCapacity)
	{
		maxCapacity = _maxCapacity;
	}

	public Card GetCard(int _cardId)
	{
		if (cards.ContainsKey(_cardId))
		{
			return cards[_cardId];
		}
		return null;
	}

	/// <summary>
	/// Never returns null; matches come in dictionary enumeration order.
	/// </summary>
	public List<Card> GetCards(List<int> _cardIds)
	{
		IEnumerable<Card> source = cards.Values.Where((Card item) => _cardIds.Contains(item.cardId));
		if (source.Count() > 0)
		{
			return source.ToList();
		}
		return new List<Card>();
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order, or null.
	/// </summary>
	public Card FindCard(int monsterId)
	{
		IEnumerable<Card> source = cards.Values.Where((Card item) => item.monsterId == monsterId);
		if (source.Count() > 0)
		{
			return source.ToList()[0];
		}
		return null;
	}

	public List<Card> FindCards(int monsterId)
	{
		IEnumerable<Card> source = cards.Values.Where((Card item) => item.monsterId == monsterId);
		if (source.Count() > 0)
		{
			return source.ToList();
		}
		return new List<Card>();
	}

	public int GetEvoAvailableCount(int _monsterId)
	{
		IEnumerable<Card> source = cards.Values.Where((Card item) => item.monsterId == _monsterId);
		return source.Count();
	}

	/// <summary>
	/// Upgrade sacrifices are always excluded. With ignoreBookmark, bookmarked cards stay, and the
	/// second stable orderby makes bookmark the primary key and inDeck the tie-break; otherwise
	/// bookmarked cards are dropped and the rest are ordered by inDeck.
	/// </summary>
	public List<Card> GetCardsByMonsterID(int ID, bool ignoreBookmark = true)
	{
		if (ignoreBookmark)
		{
			IEnumerable<Card> source = from item in cards.Values
				where item.monsterId == ID
				where !item.isUpgradeSacrifice
				orderby item.inDeck
				orderby item.bookmark
				select item;
			return source.ToList();
		}
		IEnumerable<Card> source2 = from item in cards.Values
			where item.monsterId == ID
			where !item.isUpgradeSacrifice
			where !item.bookmark
			orderby item.inDeck
			select item;
		return source2.ToList();
	}

	/// <summary>
	/// Items are keyed by string, so the numeric id is converted; a missing id counts as 0.
	/// </summary>
	public int ItemCount(int itemId)
	{
		if (!items.ContainsKey(itemId.ToString()))
		{
			return 0;
		}
		return items[itemId.ToString()];
	}
}
public class RankingUser : BaseUser
{
	public int maxAttack;

	public int rounds;

	public bool notifyDisabled;

	public string currentFormattedFloor = string.Empty;

	private string[] rankingUserString;

	public RankingUser()
	{
	}

	public RankingUser(GameJSON.RankingUser rankingUser)
	{
		SetCards(new GameJSON.Card[1] { rankingUser.helperCard });
		SetInfo(rankingUser);
	}

	/// <summary>
	/// Columns 7–11 hold the card; unlike Helper, there is no fallback, so bad values throw from
	/// int.Parse.
	/// </summary>
	public RankingUser(string[] rankingUser)
	{
		rankingUserString = rankingUser;
		SetCards(new GameJSON.Card[1]
		{
			new GameJSON.Card
			{
				cardId = int.Parse(rankingUser[7]),
				monsterId = int.Parse(rankingUser[8]),
				exp = int.Parse(rankingUser[9]),
				level = int.Parse(rankingUser[10]),
				skillLevel = int.Parse(rankingUser[11])
			}
		});
		SetInfo(rankingUser);
	}

	public void SetInfo(GameJSON.RankingUser rankingUser)
	{
		base.SetInfo((GameJSON.BaseUser)rankingUser);
		maxAttack = rankingUser.maxAttack;
		rounds = rankingUser.rounds;
		currentFormattedFloor = rankingUser.currentFormattedFloor;
	}

	/// <summary>
	/// Column 12 is max attack and 13 rounds, with an empty value read as 0. currentFormattedFloor
	/// is set only by the JSON path.
	/// </summary>
	public new void SetInfo(string[] rankingUser)
	{
		base.SetInfo(rankingUser);
		maxAttack = ((rankingUser[12] == string.Empty) ? 0 : int.Parse(rankingUser[12]));
		rounds = ((rankingUser[13] == string.Empty) ? 0 : int.Parse(rankingUser[13]));
	}

	public RankingUser Clone()
	{
		return (RankingUser)MemberwiseClone();
	}

	/// <summary>
	/// Falls back to the base description when the object was not built from a text record.
	/// </summary>
	public override string ToString()
	{
		return (rankingUserString == null) ? base.ToString() : string.Join("|", rankingUserString);
	}
}
