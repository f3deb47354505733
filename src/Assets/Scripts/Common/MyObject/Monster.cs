using System.Globalization;

// A monster of the game data: the server's GameJSON.Monster, read from one '|' separated line
// whose fields come in the order GameJSON.Monster declares them.
public class Monster : GameJSON.Monster
{
	public enum RareType
	{
		NORMAL = 1,
		BRONZE,
		SILVER,
		GOLD,
		PLATINUM
	}

	public enum RacialType
	{
		NONE = 0,
		HUMAN = 1,
		MONSTER = 2,
		FAIRY = 3,
		DRAGON = 4,
		GOD = 5,
		EVOLVE = 6,
		UPGRADE = 7,
		DEVIL = 8,
		BONUS = 9
	}

	public enum Flag
	{
		NONE = 0,
		PERFECT_MERGE,
		SKILL_LEVEL_UP,
		BONUS_INC_1,
		BONUS_INC_2,
		BONUS_INC_3
	}

	static readonly Monster unknown = new Monster(new string[0]);

	public Monster(string[] data)
	{
		int[] v = new int[46];
		for (int i = 0; i < v.Length; i++) v[i] = MParser.ArrayItemParseToInt(ref data, i, 0);
		monsterId = v[0]; seriesId = v[1]; levelType = v[2]; type = v[3]; attribute = v[4]; star = v[5]; rare = v[6]; size = v[7];
		width = ParseFloat(data, 8); height = ParseFloat(data, 9); displaySize = ParseFloat(data, 10);
		maxLevel = v[11]; expType = v[12]; attackDuration = v[13]; leaderSkill = v[14]; normalSkill = v[15];
		baseMergeExp = v[16]; incMergeExp = v[17]; baseSellCoin = v[18]; incSellCoin = v[19]; baseKillCoin = v[20]; incKillCoin = v[21]; evolveCoin = v[22];
		minCardHP = v[23]; maxCardHP = v[24]; minCardAttack = v[25]; maxCardAttack = v[26]; minCardRecover = v[27]; maxCardRecover = v[28];
		minEnemyHP = v[29]; incEnemyHP = v[30]; minEnemyAttack = v[31]; incEnemyAttack = v[32]; minEnemyDefense = v[33]; incEnemyDefense = v[34];
		evolveMonsterId = v[35]; monsterId1 = v[36]; monsterId2 = v[37]; monsterId3 = v[38]; monsterId4 = v[39]; monsterId5 = v[40];
		shadowOffsetX = v[41]; shadowOffsetY = v[42]; shadowType = System.Math.Max(1, v[43]); groupId = v[44]; flags = v[45];
		isUltimateEvolvable = MParser.ArrayItemParseToBool(ref data, 46, false);
	}

	static float ParseFloat(string[] data, int index)
	{
		float value;
		return index < data.Length && float.TryParse(data[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
	}

	// The monster of the game data with this id; one with every value 0 when the data does not have it.
	public static Monster Find(int monsterId)
	{
		Monster monster;
		return Game.database.monsters.TryGetValue(monsterId, out monster) ? monster : unknown;
	}
}
