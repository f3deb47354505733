// The game server stand-in: answers the client's API over HTTP on 127.0.0.1, keeping each player's state in
// memory and in a JSON state file. Requests carry their fields in the query string and/or an url-encoded body;
// answers are JSON in the shapes of the client's GameJSON classes, with `respond` 1 for success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace GameServer
{
	public partial class Server
	{
		// 1 is success; 7 a refusal the callers handle themselves; 8 is GameJSON.BaseJson.RESPOND_KICK (sign in again).
		public const int OK = 1, FAILED = 7, KICK = 8;

		class Refusal : Exception
		{
			public readonly int code;
			public Refusal(int code, string message) : base(message) { this.code = code; }
		}

		static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
		readonly string stateFile;
		readonly object gate = new object();
		readonly Dictionary<string, Func<Dictionary<string, string>, object>> routes;
		HttpListener listener;
		Thread thread;
		State state;

		public GameData Data;
		public string BaseUrl { get; private set; }
		public List<Player> Users { get { return state.players; } }
		public List<LogReport> Reports { get { return state.reports; } }
		public static string DefaultDataFile { get { return Path.Combine(AppContext.BaseDirectory, "gamedata.json"); } }
		static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public Server(string dataFile, string stateFile)
		{
			Data = JsonConvert.DeserializeObject<GameData>(File.ReadAllText(dataFile));
			this.stateFile = stateFile;
			state = stateFile != null && File.Exists(stateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile)) : new State();
			PatchFolder = stateFile == null ? null : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(stateFile)), "patch");
			routes = new Dictionary<string, Func<Dictionary<string, string>, object>>
			{
				{ "user/verify", Verify }, { "user/register", Register }, { "user/login", Login }, { "user/sync", q => Reply(Me(q)) },
				{ "user/game_data", GameStaticData }, { "user/stage_data", StageData }, { "server_message", ServerMessages },
				{ "user/bind", Bind }, { "user/rebind", Rebind }, { "user/check_exist", CheckExist }, { "user/change_name", ChangeName },
				{ "floor/helpers", Helpers }, { "floor/enter", EnterFloor }, { "floor/clear", ClearFloor }, { "floor/fail", FailFloor },
				{ "floor/retry", RetryFloor },
				{ "card/merge", Merge }, { "card/evolve", Evolve }, { "card/sell", Sell }, { "user/team/save", SaveTeams },
				{ "user/friend/list", FriendList }, { "user/diamond/list", DiamondList }, { "user/diamond/restore_stamina", RestoreStamina },
				{ "user/diamond/extend_box", ExtendBox }, { "user/diamond/extend_friend", ExtendFriend },
				{ "user/diamond/luckydraw", q => LuckyDraw(q, true) }, { "user/friendpoint/luckydraw", q => LuckyDraw(q, false) },
				{ "user/search", Search }, { "user/request/send", SendRequest }, { "user/request/list", RequestListOf }, { "user/request/accept", AcceptRequest },
				{ "user/request/remove", RemoveRequest }, { "user/request/accept_all", AcceptAllRequests }, { "user/request/delete_all", RemoveAllRequests },
				{ "user/friend/remove", RemoveFriend }, { "user/set_helper", SetHelper }, { "rankingtc_list", RankingList }, { "rankingtc_send", SendStamina },
				{ "rankingtc_request", RequestStamina }, { "rankingtc_inbox", Inbox }, { "rankingtc_claim", ClaimStamina }, { "chat", Chat },
				{ "user/reward/list", RewardList("reward") }, { "user/reward/reward_list", RewardList("reward") }, { "user/reward/mission_list", RewardList("mission") },
				{ "user/reward/shop_list", RewardList("shop") }, { "user/reward/claim", ClaimReward }, { "user/reward/remove", RemoveReward },
				{ "user/reward/continuouslogin_list", CalendarList }, { "watchdog", Report },
			};
		}

		// Port 0 takes a free loopback port.
		public void Start(int port)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
			thread.Join();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				Serve(context);
			}
		}

		void Serve(HttpListenerContext context)
		{
			var request = context.Request;
			var fields = new Dictionary<string, string>();
			ParseFields(request.Url.Query, fields);
			if (request.HasEntityBody)
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) ParseFields(reader.ReadToEnd(), fields);
			string path = request.Url.AbsolutePath.Trim('/');
			if (path.StartsWith("api/")) path = path.Substring(4);

			int status = 200;
			object answer;
			lock (gate)
			{
				Func<Dictionary<string, string>, object> handler;
				try
				{
					if (path.StartsWith("config/")) answer = Config();
					else if (path.StartsWith("patch/")) answer = Patch(path.Substring(6));
					else if (routes.TryGetValue(path, out handler)) answer = handler(fields);
					else answer = null;
					if (answer == null) { status = 404; answer = new { respond = 0, errorMessage = "no such endpoint: " + path }; }
				}
				catch (Refusal r) { answer = new { respond = r.code, errorMessage = r.Message }; }
				catch (Exception e) { status = 500; answer = new { respond = 0, errorMessage = e.ToString() }; }
				if (stateFile != null) File.WriteAllText(stateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
			}
			byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer, jsonSettings));
			context.Response.StatusCode = status;
			context.Response.ContentType = answer is byte[] ? "application/zip" : "application/json; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		// Url-encoded fields; '?' also separates, since the client writes "server_message?a=1&b=2" as a path.
		static void ParseFields(string text, Dictionary<string, string> into)
		{
			foreach (string pair in text.Split('?', '&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
				into[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
		}

		static string Get(Dictionary<string, string> q, string key)
		{
			string value;
			return q.TryGetValue(key, out value) ? value : "";
		}

		static int Int(Dictionary<string, string> q, string key)
		{
			int value;
			return int.TryParse(Get(q, key), out value) ? value : 0;
		}

		static void Check(bool condition, string message)
		{
			if (!condition) throw new Refusal(FAILED, message);
		}

		// The signed-in player of a request (its uid and session), with stamina recharged up to now.
		Player Me(Dictionary<string, string> q)
		{
			var p = state.players.FirstOrDefault(u => u.uid == Int(q, "uid"));
			if (p == null || p.session != Get(q, "session")) throw new Refusal(KICK, "not signed in");
			Recharge(p);
			return p;
		}

		// One stamina point back per staminaRechargeSpan seconds since the last recharge, up to the maximum.
		void Recharge(Player p)
		{
			if (p.currentStamina >= p.maxStamina) p.lastStaminaRecharge = Now;
			else
			{
				int gained = (Now - p.lastStaminaRecharge) / Data.staminaRechargeSpan;
				p.currentStamina = Math.Min(p.maxStamina, p.currentStamina + gained);
				p.lastStaminaRecharge += gained * Data.staminaRechargeSpan;
			}
		}

		static string NewKey() { return Guid.NewGuid().ToString("N"); }

		object UserJson(Player p)
		{
			int midnight = Data.dayLength - Now % Data.dayLength;	// seconds to the next day (UTC midnight for a day of 86400 s)
			return new
			{
				p.uid, p.name, p.loginType, p.lastLogin, p.attribute, p.level, totalFriends = p.friends.Count, p.friendsCapacity,
				p.helperCardId, helperCard = p.HelperCard().ToJson(), p.exp, p.maxStamina, p.currentStamina, p.lastStaminaRecharge,
				p.coin, p.diamond, p.friendPoint, p.teamSize, p.teamRoom, p.inventoryCapacity, p.session, banned = 0,
				dailyUpdateExpire = midnight, newFriend = 0, newRequest = p.friendRequests.Count, newReward = 0, hasReward = 0, hasPaymentRewardAny = 0,
				p.totalDraw, p.completedStageIds, p.completedFloorIds, p.playedFloorIds, lockedFloorIds = new int[0],
				p.collectedMonsterIds, p.appearedMonsterIds, team0Array = p.teams[0], team1Array = p.teams[1],
				team2Array = p.teams[2], team3Array = p.teams[3], team4Array = p.teams[4], servertime = Now,
				dataArray = new { newFlag = NewFlags(p), reward = new { firstRewardClaimed = Data.rewards.Any(r => r.category == "reward" && Claimed(p, r)) ? 1 : 0 } },
			};
		}

		// A success answer carrying the player (user, cards, items), the message stamps and the endpoint's data.
		object Reply(Player p, object data = null)
		{
			var m = Data.messages;
			var serverMessage = new { emergency = m.emergency == null ? 0 : m.emergency.lastUpdated, rolling = m.rollingUpdated, mail = m.mail };
			return new { respond = OK, user = UserJson(p), cards = p.cards.Select(c => c.ToWire()), items = new string[0], serverMessage, data };
		}
	}
}
