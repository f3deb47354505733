// The game server stand-in: floors (helpers, enter, clear, fail), cards (merge, evolve, sell), teams, friends,
// and the player's levels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		Card Give(Player p, int monsterId, int level)
		{
			var c = new Card { cardId = state.nextCardId++, monsterId = monsterId, level = level, exp = Data.CardExp(Data.MonsterOf(monsterId), level), created = Now };
			p.cards.Add(c);
			Collected(p, monsterId);
			return c;
		}

		static void Collected(Player p, int monsterId)
		{
			Seen(p.collectedMonsterIds, monsterId);
			Seen(p.appearedMonsterIds, monsterId);
		}

		static void Seen(List<int> ids, int id)
		{
			if (!ids.Contains(id)) ids.Add(id);
		}

		void SetLevelStats(Player p)
		{
			p.maxStamina = Data.newUser.maxStamina + (p.level - 1) * Data.newUser.staminaPerLevel;
			p.teamSize = Data.newUser.teamSize + (p.level - 1) * Data.newUser.teamSizePerLevel;
		}

		// Each level reached (expTable[level] is the total exp it needs) raises max stamina and team cost and refills stamina.
		bool AddExp(Player p, int exp)
		{
			int before = p.level, maxLevel = Convert.ToInt32(Data.limitations["level"]);
			p.exp += exp;
			while (p.level < maxLevel && p.exp >= Data.expTable[p.level + 1]) p.level++;
			if (p.level == before) return false;
			SetLevelStats(p);
			p.currentStamina = Math.Max(p.currentStamina, p.maxStamina);
			return true;
		}

		// Cards that may be used up: owned, each once, not in a team and not the helper card.
		static bool Spare(Player p, List<Card> cards)
		{
			return cards.Count > 0 && cards.All(c => c != null && !p.InTeam(c.cardId) && c.cardId != p.helperCardId) && cards.Distinct().Count() == cards.Count;
		}

		static List<int> Ids(string text)
		{
			return text.Split(',').Where(s => s.Length > 0).Select(int.Parse).ToList();
		}

		// The client's helper string: uid|name|lastLogin|level|totalFriends|friendsCapacity|attribute|cardId|monsterId|exp|
		// level|skillLevel|anonymous|earnFriendPoint|used|newMessageCount|0|fbid|iconUrl.
		string HelperWire(Player h, bool friend)
		{
			var c = h.HelperCard();
			return Wire.Join(h.uid, h.name, h.lastLogin, h.level, h.friends.Count, h.friendsCapacity, h.attribute, c.cardId, c.monsterId, c.exp, c.level,
				c.skillLevel, friend ? 0 : 1, friend ? Data.friendFriendPoint : Data.strangerFriendPoint, 0, 0, 0, "", "");
		}

		// Up to 10 other players, friends first, then the most recently signed in.
		object Helpers(Dictionary<string, string> q)
		{
			var p = Me(q);
			var list = state.players.Where(u => u != p).OrderBy(u => p.friends.Contains(u.uid) ? 0 : 1).ThenByDescending(u => u.lastLogin).Take(10);
			return Reply(p, new { helperList = list.Select(u => HelperWire(u, p.friends.Contains(u.uid))) });
		}

		object FriendList(Dictionary<string, string> q)
		{
			var p = Me(q);
			return Reply(p, new { friendList = state.players.Where(u => p.friends.Contains(u.uid)).Select(u => HelperWire(u, true)) });
		}

		// Takes the floor's stamina and answers its waves (its tutorial waves in the tutorial); a dropping enemy's card is granted on clear.
		object EnterFloor(Dictionary<string, string> q)
		{
			var p = Me(q);
			var f = OpenFloors(p).FirstOrDefault(x => x.floorId == Int(q, "floorId"));
			Check(f != null, "this floor is not open");
			Check(p.currentStamina >= f.stamina, "not enough stamina");
			p.currentStamina -= f.stamina;
			var run = new Run { floorId = f.floorId, team = Int(q, "team"), helperUid = Int(q, "helperUid"), hash = NewKey() };
			var waves = (f.tutorialWaves != null && Get(q, "tutorialVersion") != "" ? f.tutorialWaves : f.waves).Select(w => new { w.alert, enemies = w.enemies.Select(e => Enemy(p, run, e)).ToList() }).ToList();
			Seen(p.playedFloorIds, f.floorId);
			p.run = run;
			return Reply(p, new { waves, floorHash = run.hash, nextRetryCost = Data.diamondConsume["nextRetryCost"] });
		}

		object Enemy(Player p, Run run, EnemyDef e)
		{
			var m = Data.MonsterOf(e.monsterId);
			run.coin += m.baseKillCoin + m.incKillCoin * (e.level - 1);
			if (e.drop) run.drops.Add(e.monsterId);
			Seen(p.appearedMonsterIds, e.monsterId);
			var extras = new { cdLock = false, e.HP, e.attack, defense = -1, attackDuration = -1 };
			var lootItem = e.drop ? new { type = "monster", itemId = 0, amount = 0, card = new Card { monsterId = e.monsterId }.ToJson() } : null;
			var child = e.child == null ? null : Enemy(p, run, e.child);
			return new { e.monsterId, e.level, e.characteristic, extras, child, lootItem };
		}

		// Grants the floor's rewards and loot; the reply lists the stages and floors open now, as the login does.
		object ClearFloor(Dictionary<string, string> q)
		{
			var p = Me(q);
			var run = p.run;
			Check(run != null && run.floorId == Int(q, "floorId") && run.hash == Get(q, "floorHash"), "no such battle");
			p.run = null;
			var f = Data.floors.First(x => x.floorId == run.floorId);
			var stage = Data.stages.First(s => s.stageId == f.stageId);
			int coinGain = f.coin + run.coin, friendpoint = run.helperUid == 0 ? 0 : p.friends.Contains(run.helperUid) ? Data.friendFriendPoint : Data.strangerFriendPoint;
			var loots = run.drops.Select(m => new { type = "monster", itemId = 0, amount = 0, card = Give(p, m, 1).ToJson() }).ToList();
			Seen(p.completedFloorIds, f.floorId);
			bool stageClear = !p.completedStageIds.Contains(stage.stageId) && Data.FloorsOf(stage).All(x => p.completedFloorIds.Contains(x.floorId));
			int diamonds = stageClear ? Data.stageClearDiamonds : 0;
			if (stageClear) p.completedStageIds.Add(stage.stageId);
			p.coin += coinGain;
			p.friendPoint += friendpoint;
			p.diamond += diamonds;
			p.maxAttack = Math.Max(p.maxAttack, Int(q, "maxAttack"));
			bool levelUp = AddExp(p, f.exp);
			return Reply(p, new { expGain = f.exp, coinGain, friendpoint, stageClear, levelUp, diamonds, levelUpCardIds = new int[0], loots, stageList = StageList(p), floorList = FloorList(p) });
		}

		// Brings the team of the current battle back for diamondConsume.nextRetryCost diamonds; refused (7) when the player is short.
		object RetryFloor(Dictionary<string, string> q)
		{
			var p = Me(q);
			var run = p.run;
			Check(run != null && run.floorId == Int(q, "floorId") && run.hash == Get(q, "floorHash"), "no such battle");
			int cost = Convert.ToInt32(Data.diamondConsume["nextRetryCost"]);
			Check(p.diamond >= cost, "not enough diamonds");
			p.diamond -= cost;
			return Reply(p, new { nextRetryCost = cost });
		}

		object FailFloor(Dictionary<string, string> q)
		{
			var p = Me(q);
			p.run = null;
			return Reply(p, new { });
		}

		// Feeds cards to a card: exp per fed card is baseMergeExp + incMergeExp * (level - 1), half as much again for the
		// same attribute, twice that for the same monster group; a fed card of the same normal skill raises the skill
		// level; costs 100 coin * target level per fed card.
		object Merge(Dictionary<string, string> q)
		{
			var p = Me(q);
			var target = p.CardOf(Int(q, "sourceCardId"));
			var food = Ids(Get(q, "targetCardIds")).Select(p.CardOf).ToList();
			Check(target != null && Spare(p, food) && !food.Contains(target), "these cards cannot be merged");
			var m = Data.MonsterOf(target.monsterId);
			var skill = Data.normalSkills.FirstOrDefault(s => s.normalSkillId == m.normalSkill);
			int coin = 100 * target.level * food.Count;
			Check(p.coin >= coin, "not enough coin");
			int gain = 0;
			foreach (var c in food)
			{
				var fm = Data.MonsterOf(c.monsterId);
				int exp = fm.baseMergeExp + fm.incMergeExp * (c.level - 1);
				if (fm.attribute == m.attribute) exp = exp * 3 / 2;
				if (fm.groupId != 0 && fm.groupId == m.groupId) exp *= 2;
				gain += exp;
				if (skill != null && fm.normalSkill == m.normalSkill) target.skillLevel = Math.Min(target.skillLevel + 1, skill.maxLevel);
				p.cards.Remove(c);
			}
			target.exp = Math.Min(target.exp + gain, Data.CardExp(m, m.maxLevel));
			target.level = Data.CardLevel(m, target.exp);
			p.coin -= coin;
			return Reply(p, new { coin, bonus = 0, card = target.ToJson() });
		}

		// A card at its max level with exactly its monster's materials (monsterId1..5) and evolveCoin becomes evolveMonsterId at level 1.
		object Evolve(Dictionary<string, string> q)
		{
			var p = Me(q);
			var target = p.CardOf(Int(q, "sourceCardId"));
			Check(target != null, "no such card");
			var m = Data.MonsterOf(target.monsterId);
			var food = Ids(Get(q, "targetCardIds")).Select(p.CardOf).ToList();
			Check(m.evolveMonsterId != 0 && target.level >= m.maxLevel, "this card cannot evolve yet");
			Check(Spare(p, food) && !food.Contains(target) && food.Select(c => c.monsterId).OrderBy(i => i).SequenceEqual(m.Materials().OrderBy(i => i)), "wrong materials");
			Check(p.coin >= m.evolveCoin, "not enough coin");
			foreach (var c in food) p.cards.Remove(c);
			p.coin -= m.evolveCoin;
			target.monsterId = m.evolveMonsterId;
			target.level = 1;
			target.exp = 0;
			Collected(p, target.monsterId);
			return Reply(p, new { evolveMonsterId = target.monsterId, target.cardId, coin = m.evolveCoin, target.level, ultimateEvolve = false });
		}

		// Sells cards for baseSellCoin + incSellCoin * (level - 1) each.
		object Sell(Dictionary<string, string> q)
		{
			var p = Me(q);
			var cards = Ids(Get(q, "targetCardIds")).Select(p.CardOf).ToList();
			Check(Spare(p, cards), "these cards cannot be sold");
			int totalSellCoin = cards.Sum(c => Data.MonsterOf(c.monsterId).baseSellCoin + Data.MonsterOf(c.monsterId).incSellCoin * (c.level - 1));
			foreach (var c in cards) p.cards.Remove(c);
			p.coin += totalSellCoin;
			return Reply(p, new { totalSellCoin });
		}

		// team0..team{teamRoom-1}: five card ids each ("0" for an empty place).
		object SaveTeams(Dictionary<string, string> q)
		{
			var p = Me(q);
			var teams = Enumerable.Range(0, p.teamRoom).Where(i => q.ContainsKey("team" + i)).ToDictionary(i => i, i => Ids(Get(q, "team" + i)));
			foreach (var t in teams)
			{
				var used = t.Value.Where(id => id != 0).ToList();
				Check(t.Value.Count == 5 && used.All(id => p.CardOf(id) != null) && used.Distinct().Count() == used.Count, "team " + t.Key + " is not valid");
			}
			foreach (var t in teams) p.teams[t.Key] = string.Join(",", t.Value);
			return Reply(p, new { teams = p.teams.Select((t, i) => new { index = i, cardIds = Ids(t) }) });
		}
	}
}
