using System;
using System.Collections.Generic;
using System.Linq;

// A card: one monster the player holds (or a monster shown as a card). Its level follows from its exp,
// and its values from the monster's game data at that level.
public class Card
{
	public int cardId;

	public int monsterId;

	public int created;

	public int skillLevel = 1;

	public int bonus;

	public int expireTimeStampInSec = -1;

	public bool showBookmark = true;

	private int _exp;

	private Monster.RareType? _rare;

	public Card(int monsterId) : this(monsterId, 1)
	{
	}

	public Card(int monsterId, int level)
	{
		this.monsterId = monsterId;
		_exp = LevelExp(Math.Max(1, Math.Min(level, maxLevel)));
	}

	public Card(int monsterId, int level, int skillLevel, int bonus) : this(monsterId, level)
	{
		this.skillLevel = skillLevel;
		this.bonus = bonus;
	}

	public Card(GameJSON.Card card) : this(card.monsterId, card.level, card.skillLevel, 0)
	{
		cardId = card.cardId;
		created = card.created;
		exp = Math.Max(card.exp, _exp);
	}

	// cardId|monsterId|exp|level|skillLevel|created|bonus[|expireTimeStampInSec]
	public Card(string[] data) : this(MParser.ArrayItemParseToInt(ref data, 1, 0), MParser.ArrayItemParseToInt(ref data, 3, 1))
	{
		cardId = MParser.ArrayItemParseToInt(ref data, 0, 0);
		exp = Math.Max(MParser.ArrayItemParseToInt(ref data, 2, 0), _exp);
		skillLevel = MParser.ArrayItemParseToInt(ref data, 4, 1);
		created = MParser.ArrayItemParseToInt(ref data, 5, 0);
		bonus = MParser.ArrayItemParseToInt(ref data, 6, 0);
		expireTimeStampInSec = MParser.ArrayItemParseToInt(ref data, 7, -1);
	}

	private Monster monster
	{
		get { return Monster.Find(monsterId); }
	}

	#region Identity
	public string name
	{
		get { return Locale.t("MONSTER_" + monsterId); }
	}

	public Monster.RacialType type
	{
		get { return (Monster.RacialType)monster.type; }
	}

	public string typeName
	{
		get { return Locale.t(Common.Race2Sprite(type)); }
	}

	public int attribute
	{
		get { return monster.attribute; }
	}

	public Element.ID element
	{
		get { return (Element.ID)monster.attribute; }
	}

	public int seriesId
	{
		get { return monster.seriesId; }
	}

	public int star
	{
		get { return monster.star; }
	}

	public Monster.RareType rare
	{
		get { return _rare ?? (Monster.RareType)monster.rare; }
		set { _rare = value; }
	}

	public int size
	{
		get { return monster.size; }
	}

	public Monster.Flag flags
	{
		get { return (Monster.Flag)monster.flags; }
	}

	public float width
	{
		get { return monster.width; }
	}

	public float height
	{
		get { return monster.height; }
	}

	public int shadowType
	{
		get { return monster.shadowType; }
	}

	public float shadowOffsetX
	{
		get { return monster.shadowOffsetX; }
	}

	public float shadowOffsetY
	{
		get { return monster.shadowOffsetY; }
	}
	#endregion

	#region Level and exp
	public int maxLevel
	{
		get { return Math.Max(1, monster.maxLevel); }
	}

	// The exp counts up to what the max level needs.
	public int exp
	{
		get { return Math.Min(_exp, maxLevelMaxExp); }
		set { _exp = Math.Max(0, value); }
	}

	public int level
	{
		get { return ExpToLevel(exp); }
	}

	public string levelString
	{
		get { return level >= maxLevel ? Locale.t("LABEL_67") : level.ToString(); }
	}

	public int ExpToLevel(int exp)
	{
		int result = 1;
		while (result < maxLevel && LevelExp(result + 1) <= exp) result++;
		return result;
	}

	// Total exp a card of this monster needs to reach the level: the base table scaled by the monster's exp curve.
	private int LevelExp(int level)
	{
		return (int)Math.Min(int.MaxValue, (long)Game.database.expTable[level] * Math.Max(1, monster.expType));
	}

	public int currentLevelExp
	{
		get { return exp - LevelExp(level); }
	}

	public int currentLevelMaxExp
	{
		get { return LevelExp(level + 1) - LevelExp(level); }
	}

	public int accumulativeLevelExp
	{
		get { return exp; }
	}

	public int accumulativeLevelMaxExp
	{
		get { return level >= maxLevel ? maxLevelMaxExp : LevelExp(level + 1); }
	}

	public int maxLevelMaxExp
	{
		get { return LevelExp(maxLevel); }
	}
	#endregion

	#region Values at the current level
	public int HP
	{
		get { return Grow(monster.minCardHP, monster.maxCardHP); }
	}

	public int attack
	{
		get { return Grow(monster.minCardAttack, monster.maxCardAttack); }
	}

	public int recover
	{
		get { return Grow(monster.minCardRecover, monster.maxCardRecover); }
	}

	// From the level-1 value to the max-level value; the monster's levelType picks the curve
	// (2 grows early, 3 grows late, any other value grows evenly).
	private int Grow(int min, int max)
	{
		if (maxLevel <= 1) return min;
		double curve = monster.levelType == 2 ? 0.7 : monster.levelType == 3 ? 1.5 : 1.0;
		return min + (int)Math.Round((max - min) * Math.Pow((level - 1) / (double)(maxLevel - 1), curve));
	}

	public int mergeExp
	{
		get { return monster.baseMergeExp + monster.incMergeExp * (level - 1); }
	}

	public int sellCoin
	{
		get { return monster.baseSellCoin + monster.incSellCoin * (level - 1); }
	}

	// The coins each sacrifice costs when this card is powered up.
	public int mergeCoin
	{
		get { return 100 * level; }
	}

	// The exp this card gives to the current power-up target: half as much again for the same element,
	// twice that for the same monster group.
	public int predictedMergeExp
	{
		get
		{
			Card target = Game.runtimeData.monsterUpgradeTarget;
			int result = mergeExp;
			if (target != null && target.attribute == attribute) result = result * 3 / 2;
			if (isSameGroupBonus) result *= 2;
			return result;
		}
	}

	public bool isSameGroupBonus
	{
		get
		{
			Card target = Game.runtimeData.monsterUpgradeTarget;
			return target != null && target.cardId != cardId && monster.groupId != 0 && monster.groupId == target.monster.groupId;
		}
	}

	public NormalSkill normalSkill
	{
		get { return new NormalSkill(monster.normalSkill) { level = skillLevel }; }
	}

	public LeaderSkill leaderSkill
	{
		get { return new LeaderSkill(monster.leaderSkill); }
	}
	#endregion

	#region Power-up and evolution
	public bool readyForUpgrade
	{
		get { return level < maxLevel || skillLevel < normalSkill.maxLevel; }
	}

	public int evolveMonsterId
	{
		get { return monster.evolveMonsterId; }
	}

	public int evolveCoin
	{
		get { return monster.evolveCoin; }
	}

	public bool isUltimateEvolvable
	{
		get { return monster.isUltimateEvolvable; }
	}

	public bool availableForEvolve
	{
		get { return evolveMonsterId != 0; }
	}

	// The monsters the evolution eats.
	public List<int> evolutionRule
	{
		get
		{
			Monster m = monster;
			return new[] { m.monsterId1, m.monsterId2, m.monsterId3, m.monsterId4, m.monsterId5 }.Where(id => id != 0).ToList();
		}
	}

	// It can evolve now: at max level (an ultimate evolution needs no level) and with every monster the evolution eats in the inventory, out of the teams and not the helper.
	public bool readyForEvolution
	{
		get
		{
			if (!availableForEvolve || (!isUltimateEvolvable && level < maxLevel)) return false;
			List<Card> others = Game.runtimeData.user.inventory.cards.Values.Where(card => card.cardId != cardId && !card.inUse).ToList();
			foreach (int id in evolutionRule)
			{
				Card food = others.FirstOrDefault(card => card.monsterId == id);
				if (food == null) return false;
				others.Remove(food);
			}
			return true;
		}
	}
	#endregion

	#region State in the player's box
	public bool bookmark
	{
		get { return Game.runtimeData.userBookmarkCards.Contains(cardId); }
		set
		{
			Game.runtimeData.userBookmarkCards.Remove(cardId);
			if (value) Game.runtimeData.userBookmarkCards.Add(cardId);
			Game.SetStar();
		}
	}

	public bool isNew
	{
		get { return cardId != 0 && !Game.runtimeData.viewedCardId.Contains(cardId); }
	}

	public bool isHelper
	{
		get { return cardId != 0 && Game.runtimeData.user != null && cardId == Game.runtimeData.user.helperCardId; }
	}

	public bool inDeck
	{
		get { return Game.runtimeData.teamCardIds.Contains(cardId); }
	}

	public bool inUse
	{
		get { return inDeck || isHelper; }
	}

	public bool isUpgradeSacrifice
	{
		get
		{
			Card[] sacrifices = Game.runtimeData.monsterUpgradeChildrens;
			return sacrifices != null && sacrifices.Any(card => card != null && card.cardId == cardId);
		}
	}
	#endregion
}
