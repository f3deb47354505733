using System;
using System.Collections.Generic;
using System.Linq;

// A stage of a zone, read from one line of the stage list:
// stageId|name|type|zoneId|bonusType|stoneType|requiredItemId|startTime|endTime|requiredItemCollectLimit|scene|storyId|isRankingAvailable|displayOrder
// (startTime and endTime, the time it is open, are the player's, from the login's stage list).
// Game.SetFloorsData fills its floors, keyed by floor index.
public class Stage
{
	public enum Type
	{
		NORMAL = 0,
		DAILY,
		WEEKDAY,
		WEEKEND,
		WEEKLY,
		URGENT,
		UNLIMITED,
		ONEOFF,
		TIME_LIMIT,
		UNLOCK_SOON,
		HIDDEN
	}

	public enum BonusType
	{
		NONE = 0,
		EXP,
		LOOT,
		STAMINA,
		RARE_APPEAR,
		FRAGMENT,
		REWARD
	}

	public enum Scene
	{
		DUNGEON = 0,
		WATER,
		FIRE,
		EARTH,
		LIGHT,
		DARK,
		TOWER,
		GREEK,
		BDUCK
	}

	// The runestones a stage leaves out, by the names the stage list shows them with.
	public static class StoneType
	{
		public const Element.Type NoHeart = Element.Type.NO_HEART;
		public const Element.Type NoGrassAndFire = Element.Type.NO_HEART_WATER;
		public const Element.Type NoWaterAndGrass = Element.Type.NO_HEART_FIRE;
		public const Element.Type NoWaterAndFire = Element.Type.NO_HEART_WOOD;
		public const Element.Type NoLight = Element.Type.NO_FIRE;
		public const Element.Type NoDark = Element.Type.NO_WOOD;
		public const Element.Type NoLightAndDark = Element.Type.NO_FIRE_WOOD;
		public const Element.Type NoWater = Element.Type.NO_WATER;
		public const Element.Type NoFire = Element.Type.NO_WATER_WOOD;
		public const Element.Type NoGrass = Element.Type.NO_WATER_FIRE;
	}

	public int stageId;

	public string name;

	public Type type;

	public int zoneId;

	public int storyId;

	public int requiredItemId;

	public int requiredItemCollectLimit;

	public Element.Type stoneType;

	public DateTime displayTime;

	public Scene scene;

	public bool isRankingAvailable;

	public int displayOrder;

	public Dictionary<int, Floor> floors = new Dictionary<int, Floor>();

	private BonusType _bonusType;

	private int startTime;

	public Stage(string[] data)
	{
		stageId = MParser.ArrayItemParseToInt(ref data, 0, 0);
		name = MParser.ArrayItemParseToString(ref data, 1, string.Empty);
		type = (Type)MParser.ArrayItemParseToInt(ref data, 2, 0);
		zoneId = MParser.ArrayItemParseToInt(ref data, 3, 0);
		_bonusType = (BonusType)MParser.ArrayItemParseToInt(ref data, 4, 0);
		stoneType = (Element.Type)MParser.ArrayItemParseToInt(ref data, 5, 0);
		requiredItemId = MParser.ArrayItemParseToInt(ref data, 6, 0);
		startTime = MParser.ArrayItemParseToInt(ref data, 7, 0);
		int endTime = MParser.ArrayItemParseToInt(ref data, 8, 0);
		displayTime = endTime > 0 ? Common.getDateTime(endTime) : DateTime.MinValue;
		requiredItemCollectLimit = MParser.ArrayItemParseToInt(ref data, 9, 0);
		scene = (Scene)MParser.ArrayItemParseToInt(ref data, 10, 0);
		storyId = MParser.ArrayItemParseToInt(ref data, 11, 0);
		isRankingAvailable = MParser.ArrayItemParseToBool(ref data, 12, false);
		displayOrder = MParser.ArrayItemParseToInt(ref data, 13, stageId);
	}

	public Zone zone
	{
		get { return Game.database.zones[zoneId]; }
	}

	// The floors to list: the challenge floors only once the stage's items are collected.
	public IEnumerable<Floor> availableFloors
	{
		get { return floors.Values.Where(floor => !floor.isChallengeFloor || isChallengeAvailable).OrderBy(floor => floor.floorIndex); }
	}

	public List<Floor> challengeFloors
	{
		get { return floors.Values.Where(floor => floor.isChallengeFloor).OrderBy(floor => floor.floorIndex).ToList(); }
	}

	public bool isCleared
	{
		get { return Game.runtimeData.completedStageIds.Contains(stageId); }
	}

	// The items of the stage the player has collected.
	public int itemCollected
	{
		get { return requiredItemId > 0 ? Game.runtimeData.user.inventory.ItemCount(requiredItemId) : 0; }
	}

	public bool isLocked
	{
		get { return type == Type.UNLOCK_SOON || startTime > Common.getTimeStamp() || (floors.Count > 0 && floors.Values.All(floor => floor.isLocked)); }
	}

	public bool isNew
	{
		get { return !isCleared && !floors.Values.Any(floor => floor.isPlayed); }
	}

	public bool isChallengeAvailable
	{
		get { return requiredItemId > 0 && itemCollected >= requiredItemCollectLimit && floors.Values.Any(floor => floor.isChallengeFloor); }
	}

	public bool isChallengeCleared
	{
		get { return challengeFloors.Count > 0 && challengeFloors.All(floor => floor.isCleared); }
	}

	// Whether the player has been told that the challenge floors appeared.
	public bool isChallengeFloorAppeared
	{
		get { return challengeFloors.Any(floor => Game.runtimeData.appearedChallengeFloorIds.Contains(floor.floorId)); }
		set
		{
			if (value && !isChallengeFloorAppeared) challengeFloors.ForEach(floor => Game.AddAppearedChallengeFloor(floor.floorId));
		}
	}

	// The bonus of the server's stage bonus list that runs now for this stage, if any.
	private GameJSON.StageBonus.StageBonusItem bonus
	{
		get
		{
			if (Game.runtimeData.stageBonus == null || Game.runtimeData.stageBonus.stages == null) return null;
			int now = Common.getTimeStamp();
			return Game.runtimeData.stageBonus.stages.FirstOrDefault(item => item.stageId == stageId && item.startTime <= now && now < item.endTime);
		}
	}

	public bool isBonus
	{
		get { return bonusType != BonusType.NONE; }
	}

	// The running bonus's type, else the stage's own.
	public BonusType bonusType
	{
		get
		{
			GameJSON.StageBonus.StageBonusItem running = bonus;
			return running != null ? (BonusType)running.bonusType : _bonusType;
		}
	}

	public string bonusMessage
	{
		get { return bonus != null ? bonus.title : string.Empty; }
	}
}
