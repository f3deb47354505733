// The game server stand-in: boot config, accounts (verify, register, login, email/social binding), game data
// and server messages.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// config/{namespace}/{version}/{platform}.json: the GameJSON.Config of gamedata.json, "{base}" being this server's address.
		object Config()
		{
			return Data.config.ToDictionary(kv => kv.Key, kv => kv.Value is string s ? s.Replace("{base}", BaseUrl) : kv.Value);
		}

		object Verify(Dictionary<string, string> q)
		{
			string type = Get(q, "type");
			string key = type == "device" ? Get(q, "device") : BindingOf(type, Get(q, "args").Split('|')[0])?.uniqueKey;
			return new { respond = OK, data = new { exist = key != null && Registered(key) } };
		}

		Binding BindingOf(string type, string id)
		{
			return state.bindings.FirstOrDefault(x => x.type == type && x.id == id);
		}

		bool Registered(string uniqueKey)
		{
			return state.players.Any(u => u.uniqueKey == uniqueKey);
		}

		object Register(Dictionary<string, string> q)
		{
			string key = Get(q, "uniqueKey");
			int partner;
			Check(key.Length > 0 && !Registered(key), "this account is registered already");
			Check(Data.newUser.partners.TryGetValue(Int(q, "attribute"), out partner), "no such partner");
			var n = Data.newUser;
			var p = new Player
			{
				uid = state.nextUid++, name = Get(q, "name"), uniqueKey = key, loginType = Get(q, "type"), deviceKey = Get(q, "deviceKey"),
				attribute = Int(q, "attribute"), coin = n.coin, diamond = n.diamond, friendPoint = n.friendPoint, teamRoom = n.teamRoom,
				inventoryCapacity = n.inventoryCapacity, friendsCapacity = n.friendsCapacity, created = Now,
			};
			SetLevelStats(p);
			p.currentStamina = p.maxStamina;
			p.lastStaminaRecharge = Now;
			var starters = new[] { partner }.Concat(n.extraCards).Select(m => Give(p, m, 1).cardId).ToList();
			p.helperCardId = starters[0];
			p.teams[0] = string.Join(",", starters.Take(n.teamCards).Concat(Enumerable.Repeat(0, 5)).Take(5));
			state.players.Add(p);
			return SignIn(p, true);
		}

		// A restoreDump (the saved state of a battle given up at the boot) ends that battle as floor/fail does.
		object Login(Dictionary<string, string> q)
		{
			var p = state.players.FirstOrDefault(u => u.uniqueKey == Get(q, "uniqueKey"));
			Check(p != null, "no account for this key");
			if (Get(q, "type").Length > 0) p.loginType = Get(q, "type");
			if (Get(q, "restoreDump").Length > 0) p.run = null;
			return SignIn(p, false);
		}

		// The day's message and the calendar come with the first sign-in of a day (lastLoginDay: dayLength seconds, from UTC midnight); the lucky draw and stage messages with every one.
		object SignIn(Player p, bool isNewUser)
		{
			bool newDay = p.lastLoginDay < Today;
			CountLoginDay(p);
			p.session = NewKey();
			p.lastLogin = Now;
			Recharge(p);
			return Reply(p, new
			{
				p.uid, p.session, isNewUser, isCLoginRewardDialog = newDay && !isNewUser && Data.calendar != null ? 1 : 0, showMessage = false, timeRangeReward = ChestOf(p),
				dailyMessage = newDay ? Data.messages.daily : null, luckyDrawMessage = Data.messages.luckyDraw, stageMessage = Data.messages.stage,
				stageList = StageList(p), floorList = FloorList(p),
				storyList = Data.stories.Select(st => st.ToWire()), asci = new string[0], notifications = new object[0], floorRemainList = new object[0],
				stageBonus = new { zone = 0, stages = new object[0] },
				limitations = Data.limitations, diamondConsume = Data.diamondConsume,
				loginVersion = Data.version, currentTimestamp = Now, expiryTimestamp = Now + 86400,
			});
		}

		// Stages open in order: each once the one before it is cleared; floors likewise within an open stage.
		IEnumerable<Stage> OpenStages(Player p)
		{
			foreach (var s in Data.stages)
			{
				yield return s;
				if (!p.completedStageIds.Contains(s.stageId)) yield break;
			}
		}

		IEnumerable<Floor> OpenFloors(Player p)
		{
			foreach (var s in OpenStages(p))
				foreach (var f in Data.FloorsOf(s))
				{
					yield return f;
					if (!p.completedFloorIds.Contains(f.floorId)) break;
				}
		}

		// The open stages ("id|start|end") and floors (ids), as the login and a floor clear list them.
		IEnumerable<string> StageList(Player p) { return OpenStages(p).Select(s => Wire.Join(s.stageId, s.startTime, s.endTime)); }
		IEnumerable<string> FloorList(Player p) { return OpenFloors(p).Select(f => f.floorId.ToString()); }

		object GameStaticData(Dictionary<string, string> q)
		{
			return new
			{
				respond = OK,
				data = new
				{
					expiryTimestamp = Now + 86400, currentTimestamp = Now, combineNormalSkills = new string[0],
					monsters = Data.monsters.Select(m => m.ToWire()), normalSkills = Data.normalSkills.Select(s => s.ToWire()),
					teamSkills = Data.teamSkills.Select(s => s.ToWire()),
				}
			};
		}

		object StageData(Dictionary<string, string> q)
		{
			return new
			{
				respond = OK,
				data = new
				{
					expiryTimestamp = Now + 86400, currentTimestamp = Now,
					allStageList = Data.stages.Select(s => s.ToWire()), allFloorList = Data.floors.Select(f => f.ToWire()),
				}
			};
		}

		// server_message?serverMsg=1[&emergency=1][&rolling=1]: the messages whose stamps the client saw change.
		object ServerMessages(Dictionary<string, string> q)
		{
			var m = Data.messages;
			return new { respond = OK, data = new { emergency = q.ContainsKey("emergency") ? m.emergency : null, rolling = q.ContainsKey("rolling") ? m.rolling : null } };
		}

		// user/bind: the account key an email and password (or a social id) leads to; a new one for a new sign-in.
		object Bind(Dictionary<string, string> q)
		{
			string type = Get(q, "type"), id = Get(q, "user_id"), password = Get(q, "user_token");
			Check(id.Length > 0, "no sign-in id");
			var b = BindingOf(type, id);
			if (b == null) state.bindings.Add(b = new Binding { type = type, id = id, password = password, uniqueKey = type + "-" + NewKey() });
			else if (!Registered(b.uniqueKey)) b.password = password;
			else Check(type != "email" || b.password == password, "wrong password");
			return new { respond = OK, data = new { b.uniqueKey } };
		}

		// user/rebind: binds the signed-in player's account to an email and password (or a social id).
		object Rebind(Dictionary<string, string> q)
		{
			var p = Me(q);
			string type = Get(q, "type"), id = Get(q, "user_id");
			Check(id.Length > 0, "no sign-in id");
			var b = BindingOf(type, id);
			Check(b == null || b.uniqueKey == p.uniqueKey || !Registered(b.uniqueKey), "bound to another player");
			if (b == null) state.bindings.Add(b = new Binding { type = type, id = id });
			b.password = Get(q, "user_token");
			b.uniqueKey = p.uniqueKey;
			p.loginType = type;
			return Reply(p);
		}

		// user/change_name: the signed-in player's new name; an empty one is refused, as the client refuses it.
		object ChangeName(Dictionary<string, string> q)
		{
			var p = Me(q);
			string name = Get(q, "name").Trim();
			Check(name.Length > 0, "the name is empty");
			p.name = name;
			return Reply(p);
		}

		object CheckExist(Dictionary<string, string> q)
		{
			return new { respond = OK, data = new { exist = Registered(Get(q, "uniqueKey")) } };
		}

		// watchdog: a development build's Report button sends its log; the report is stored and counted in the answer.
		object Report(Dictionary<string, string> q)
		{
			state.reports.Add(new LogReport { uid = Get(q, "uid"), type = Get(q, "type"), logmessage = Get(q, "logmessage"), logwarning = Get(q, "logwarning"), textures = Get(q, "textures"), file = Get(q, "file") });
			return new { respond = OK, data = new { reports = state.reports.Count } };
		}
	}
}
