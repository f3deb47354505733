// The game server stand-in: its game data (read from gamedata.json), each player's stored state, and the
// pipe-separated strings the client splits with '|' (cards, monsters, skills, stages, floors, helpers).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public static class Wire
	{
		public static string Join(params object[] values)
		{
			return string.Join("|", values.Select(v => v is bool b ? (b ? "1" : "0") : System.Convert.ToString(v, CultureInfo.InvariantCulture)));
		}
	}

	// Fields in the order of the client's GameJSON.Monster; the wire string lists all of them in that order.
	public class Monster
	{
		public int monsterId, seriesId, levelType, type, attribute, star, rare, size;
		public float width = 1, height = 1, displaySize = 1;
		public int maxLevel = 10, expType = 1, attackDuration = 1, leaderSkill, normalSkill, baseMergeExp, incMergeExp, baseSellCoin, incSellCoin, baseKillCoin, incKillCoin, evolveCoin;
		public int minCardHP, maxCardHP, minCardAttack, maxCardAttack, minCardRecover, maxCardRecover, minEnemyHP, incEnemyHP, minEnemyAttack, incEnemyAttack, minEnemyDefense, incEnemyDefense;
		public int evolveMonsterId, monsterId1, monsterId2, monsterId3, monsterId4, monsterId5, shadowOffsetX, shadowOffsetY, shadowType = 1, groupId, flags;
		public bool isUltimateEvolvable;

		public string ToWire() { return Wire.Join(GetType().GetFields().Select(f => f.GetValue(this)).ToArray()); }
		public int[] Materials() { return new[] { monsterId1, monsterId2, monsterId3, monsterId4, monsterId5 }.Where(id => id != 0).ToArray(); }
	}

	public class NormalSkill
	{
		public int normalSkillId, minCoolDown, maxCoolDown, maxLevel;
		public string ToWire() { return Wire.Join(normalSkillId, minCoolDown, maxCoolDown, maxLevel); }
	}

	public class TeamSkill
	{
		public int skillId, type, skillType;
		public string typeValue = "";
		public string ToWire() { return Wire.Join(skillId, type, typeValue, skillType); }
	}

	public class Stage
	{
		public int stageId, type, zoneId, bonusType, stoneType, requiredItemId, startTime, endTime, requiredItemCollectLimit, scene, storyId, isRankingAvailable, displayOrder;
		public string name = "";
		public string ToWire() { return Wire.Join(stageId, name, type, zoneId, bonusType, stoneType, requiredItemId, startTime, endTime, requiredItemCollectLimit, scene, storyId, isRankingAvailable, displayOrder); }
	}

	public class Story
	{
		public int storyId;
		public string name = "";
		public string ToWire() { return Wire.Join(storyId, name); }
	}

	// A reward of the reward lists (category reward, mission or shop), the timed chest's (chest) or a day of the login calendar (login).
	// A mission is locked until the player has cleared `floors` floors.
	public class RewardDef
	{
		public int rewardId, rewardType, rewardValue, floors;
		public string category = "reward", title = "";
	}

	// The timed chest: claimable each day from `start` to `end` seconds into the server's day.
	public class ChestDef { public int rewardId, start, end; }

	// The 7-day login calendar: the rewards of its days in order.
	public class CalendarDef { public string heading = "", banner = ""; public List<int> rewardIds = new List<int>(); }

	// An enemy of a wave; a child is what the enemy evolves into when it is beaten; HP, when given, is its HP in place of its level's.
	public class EnemyDef { public int monsterId, level = 1, characteristic, HP = -1, attack = -1; public bool drop; public EnemyDef child; }
	public class WaveDef { public bool alert; public List<EnemyDef> enemies = new List<EnemyDef>(); }

	public class Floor
	{
		public int floorId, stageId, floorIndex, monsterId, stamina, suggestLevel, maxTeamCost, limitedTurns, diamondRequire, maxPlayCount, exp, coin;
		public string name = "";
		public List<WaveDef> waves = new List<WaveDef>();
		public List<WaveDef> tutorialWaves;	// the waves a player in the tutorial meets (the client sends tutorialVersion), fit to the floor's guided battle
		public string tutorialStep = "";	// a step of the client's TutorialController, its lesson on this floor (PHASE_SPECIAL_BOSS1 ...)
		public string ToWire() { return Wire.Join(floorId, stageId, floorIndex, name, monsterId, stamina, waves.Count, suggestLevel, maxTeamCost, limitedTurns, diamondRequire, maxPlayCount, "", "", "", "", "", "", tutorialStep); }
	}

	public class NewUser
	{
		public int coin, diamond, friendPoint, maxStamina, staminaPerLevel, teamSize, teamSizePerLevel, teamRoom, inventoryCapacity, friendsCapacity;
		public int teamCards = 5;	// how many of the starter cards (the partner, then the extra cards) are team 1
		public Dictionary<int, int> partners = new Dictionary<int, int>();
		public List<int> extraCards = new List<int>();
	}

	public class Emergency { public string message; public int endTime, lastUpdated; }
	public class Rolling { public string message; public int startTime, endTime; }
	public class Messages
	{
		public Emergency emergency;
		public List<Rolling> rolling = new List<Rolling>();
		public int rollingUpdated;
		public string mail = "", daily, luckyDraw, stage;
	}

	public class GameData
	{
		public int version, dayLength = 86400, staminaRechargeSpan = 300, stageClearDiamonds, friendFriendPoint, strangerFriendPoint;
		public int firstDrawBonus, drawCoin, friendPointDraw, boxExtendSize, friendExtendSize;
		public List<int> drawPool;
		public List<object> diamondPacks;
		public int giftStamina = 1, giftDays = 2, giftSendMaximum = 5, giftClaimMaximum = 5;	// the friends' daily stamina gifts
		public Dictionary<string, object> config, limitations, diamondConsume;
		public int[] expTable;
		public NewUser newUser;
		public Messages messages;
		public List<Monster> monsters;
		public List<NormalSkill> normalSkills;
		public List<TeamSkill> teamSkills;
		public List<Stage> stages;
		public List<Floor> floors;
		public List<Story> stories = new List<Story>();
		public List<RewardDef> rewards = new List<RewardDef>();
		public ChestDef chest;
		public CalendarDef calendar;

		public Monster MonsterOf(int id) { return monsters.First(m => m.monsterId == id); }
		public IEnumerable<Floor> FloorsOf(Stage s) { return floors.Where(f => f.stageId == s.stageId).OrderBy(f => f.floorIndex); }
		public int CardExp(Monster m, int level) { return expTable[level] * m.expType; }
		public int CardLevel(Monster m, int exp) { int l = 1; while (l < m.maxLevel && exp >= CardExp(m, l + 1)) l++; return l; }
	}

	public class Card
	{
		public int cardId, monsterId, exp, level = 1, skillLevel = 1, created, bonus;
		public string ToWire() { return Wire.Join(cardId, monsterId, exp, level, skillLevel, created, bonus); }
		public object ToJson() { return new { cardId, created, monsterId, exp, level, skillLevel }; }
	}

	public class Run { public int floorId, team, helperUid, coin; public string hash; public List<int> drops = new List<int>(); }

	public class Player
	{
		public int uid, attribute, level = 1, exp, coin, diamond, friendPoint, currentStamina, maxStamina, lastStaminaRecharge;
		public int teamSize, teamRoom, inventoryCapacity, friendsCapacity, helperCardId, lastLogin, created, totalDraw, maxAttack;
		public string name, uniqueKey, loginType, deviceKey, session;
		public List<Card> cards = new List<Card>();
		public string[] teams = Enumerable.Repeat("0,0,0,0,0", 5).ToArray();
		public List<int> completedStageIds = new List<int>(), completedFloorIds = new List<int>(), playedFloorIds = new List<int>();
		public List<int> collectedMonsterIds = new List<int>(), appearedMonsterIds = new List<int>(), friends = new List<int>();
		public List<int> friendRequests = new List<int>(), sentTo = new List<int>();	// requests from these uids; stamina sent to these today
		public int giftDay, claimedToday;
		public List<Gift> gifts = new List<Gift>();
		public Run run;
		// Rewards claimed or removed: "id" for a reward of the lists, "id@day" for the chest and the calendar.
		public List<string> claimedRewards = new List<string>();
		public List<int> seenRewardIds = new List<int>();
		public int loginDay, lastLoginDay;

		public Card CardOf(int cardId) { return cards.FirstOrDefault(c => c.cardId == cardId); }
		public bool InTeam(int cardId) { return teams.Any(t => t.Split(',').Contains(cardId.ToString())); }
		public Card HelperCard() { return CardOf(helperCardId) ?? cards.FirstOrDefault() ?? new Card(); }
	}

	// A friend's stamina gift (or request for one) in the inbox.
	public class Gift { public int id, fromUid, amount, expire; public bool request, claimed; }

	// An account key that a sign-in (email and password, or a social network id) leads to.
	public class Binding { public string type, id, password, uniqueKey; }

	public class State
	{
		public int nextUid = 10001, nextCardId = 1, nextGiftId = 1;
		public List<Player> players = new List<Player>();
		public List<Binding> bindings = new List<Binding>();
		public List<LogReport> reports = new List<LogReport>();
	}

	// A development build's log report: its log, warnings, object and texture counts and screenshot (base64 PNG).
	public class LogReport { public string uid, type, logmessage, logwarning, textures, file; }
}
