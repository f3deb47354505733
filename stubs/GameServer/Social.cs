// The game server stand-in: friends (search by id, requests, removal), the own helper card, the friends'
// ranking with its daily stamina gifts and their inbox, and the chat address of two players.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		Player Target(Dictionary<string, string> q, string key)
		{
			var u = state.players.FirstOrDefault(x => x.uid == Int(q, key));
			Check(u != null, "no player has this id");
			return u;
		}

		IEnumerable<Player> Friends(Player p)
		{
			return state.players.Where(u => p.friends.Contains(u.uid));
		}

		IEnumerable<string> RequestList(Player p)
		{
			return p.friendRequests.Select(uid => HelperWire(state.players.First(u => u.uid == uid), false));
		}

		// user/search: the player of an id, in the shape of GameJSON.Helper.
		object Search(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "targetUid");
			var user = new
			{
				u.uid, u.name, u.loginType, u.lastLogin, u.attribute, u.level, totalFriends = u.friends.Count, u.friendsCapacity,
				u.helperCardId, helperCard = u.HelperCard().ToJson(), anonymous = p.friends.Contains(u.uid) ? 0 : 1, earnFriendPoint = 0,
			};
			return Reply(p, new { user });
		}

		// Both players need a free friend slot.
		static void CheckSlots(Player p, Player u)
		{
			Check(p.friends.Count < p.friendsCapacity, "your friend slots are full");
			Check(u.friends.Count < u.friendsCapacity, "the other player's friend slots are full");
		}

		object SendRequest(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "targetUid");
			Check(u != p, "this is your own id");
			Check(!p.friends.Contains(u.uid), "already friends");
			Check(!u.friendRequests.Contains(p.uid), "the request is sent already");
			CheckSlots(p, u);
			u.friendRequests.Add(p.uid);
			return Reply(p, new { friendList = Friends(p).Select(f => HelperWire(f, true)) });
		}

		object RequestListOf(Dictionary<string, string> q)
		{
			var p = Me(q);
			return Reply(p, new { friendRequestList = RequestList(p) });
		}

		void Befriend(Player p, Player u)
		{
			CheckSlots(p, u);
			p.friends.Add(u.uid);
			u.friends.Add(p.uid);
			p.friendRequests.Remove(u.uid);
			u.friendRequests.Remove(p.uid);
		}

		object AcceptRequest(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "targetUid");
			Check(p.friendRequests.Contains(u.uid), "no such request");
			Befriend(p, u);
			return Reply(p, new { });
		}

		object RemoveRequest(Dictionary<string, string> q)
		{
			var p = Me(q);
			p.friendRequests.Remove(Int(q, "targetUid"));
			return Reply(p, new { });
		}

		// Accepts the requests in their order while both sides have a free slot; the others stay.
		object AcceptAllRequests(Dictionary<string, string> q)
		{
			var p = Me(q);
			foreach (var u in p.friendRequests.ToList().Select(uid => state.players.First(x => x.uid == uid)))
				if (p.friends.Count < p.friendsCapacity && u.friends.Count < u.friendsCapacity) Befriend(p, u);
			return Reply(p, new { friendRequestList = RequestList(p) });
		}

		object RemoveAllRequests(Dictionary<string, string> q)
		{
			var p = Me(q);
			p.friendRequests.Clear();
			return Reply(p, new { friendRequestList = new string[0] });
		}

		object RemoveFriend(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "targetUid");
			p.friends.Remove(u.uid);
			u.friends.Remove(p.uid);
			return Reply(p);
		}

		object SetHelper(Dictionary<string, string> q)
		{
			var p = Me(q);
			Check(p.CardOf(Int(q, "cardId")) != null, "no such card");
			p.helperCardId = Int(q, "cardId");
			return Reply(p);
		}

		// The day's gift counts start again each day (dayLength seconds).
		void GiftDay(Player p)
		{
			int today = Now / Data.dayLength;
			if (p.giftDay == today) return;
			p.giftDay = today;
			p.sentTo.Clear();
			p.claimedToday = 0;
		}

		// TCRankingRecord: uid|name|level|monsterID|monsterLevel|floorID|stageID|rounds|maxDamage|floorIndex|floorName|
		// floorDescription|hasSent|iconUrl|platformOpenID|notifyDisabled, for the furthest floor cleared.
		string RankingRecord(Player p, Player u)
		{
			var c = u.HelperCard();
			var order = Data.stages.SelectMany(Data.FloorsOf).ToList();
			var f = order.LastOrDefault(x => u.completedFloorIds.Contains(x.floorId)) ?? new Floor();
			string stageName = Data.stages.Where(s => s.stageId == f.stageId).Select(s => s.name).FirstOrDefault() ?? "";
			return Wire.Join(u.uid, u.name, u.level, c.monsterId, c.level, f.floorId, f.stageId, 0, u.maxAttack, order.IndexOf(f) + 1, f.name,
				stageName, p.sentTo.Contains(u.uid), "", "", false);
		}

		// rankingtc_list: the player and the friends, with the day's stamina gifts left to send.
		object RankingList(Dictionary<string, string> q)
		{
			var p = Me(q);
			GiftDay(p);
			var records = new[] { p }.Concat(Friends(p)).Select(u => RankingRecord(p, u));
			return Reply(p, new { sendBalance = Data.giftSendMaximum - p.sentTo.Count, sendMaximum = Data.giftSendMaximum, recordList = records });
		}

		// rankingtc_send: one stamina gift a day to each friend, up to giftSendMaximum a day.
		object SendStamina(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "toUid");
			GiftDay(p);
			Check(p.friends.Contains(u.uid), "not a friend");
			Check(!p.sentTo.Contains(u.uid), "sent to this friend today already");
			Check(p.sentTo.Count < Data.giftSendMaximum, "no gifts left to send today");
			p.sentTo.Add(u.uid);
			u.gifts.Add(new Gift { id = state.nextGiftId++, fromUid = p.uid, amount = Data.giftStamina, expire = Now + Data.giftDays * Data.dayLength });
			return Reply(p, new { sendMaximum = Data.giftSendMaximum, sendBalance = Data.giftSendMaximum - p.sentTo.Count, toUid = u.uid });
		}

		// rankingtc_request: asks a friend for stamina; it shows in the friend's inbox as a request.
		object RequestStamina(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "toUid");
			Check(p.friends.Contains(u.uid), "not a friend");
			u.gifts.Add(new Gift { id = state.nextGiftId++, fromUid = p.uid, request = true, expire = Now + Data.giftDays * Data.dayLength });
			return Reply(p);
		}

		IEnumerable<Gift> Unclaimed(Player p)
		{
			return p.gifts.Where(g => !g.claimed && g.expire > Now);
		}

		// TCInboxRecord: fromUid|name|level|monsterID|monsterLevel|toUid|itemId|itemAmount|expireDate|iconUrl|itemInboxId|request|sendBack|hasSent.
		string InboxRecord(Player p, Gift g)
		{
			var u = state.players.First(x => x.uid == g.fromUid);
			var c = u.HelperCard();
			return Wire.Join(u.uid, u.name, u.level, c.monsterId, c.level, p.uid, 0, g.amount, g.expire, "", g.id, g.request, false, false);
		}

		object Inbox(Dictionary<string, string> q)
		{
			var p = Me(q);
			GiftDay(p);
			return Reply(p, new
			{
				claimMaximum = Data.giftClaimMaximum, claimBalance = Data.giftClaimMaximum - p.claimedToday, claimExpiry = (Now / Data.dayLength + 1) * Data.dayLength,
				sendMaximum = Data.giftSendMaximum, sendBalance = Data.giftSendMaximum - p.sentTo.Count, inboxList = Unclaimed(p).Select(g => InboxRecord(p, g)),
			});
		}

		// rankingtc_claim: one gift (inboxItemId) or all of them, up to giftClaimMaximum a day; their stamina goes to the player.
		object ClaimStamina(Dictionary<string, string> q)
		{
			var p = Me(q);
			GiftDay(p);
			bool all = Int(q, "isClaimAll") == 1;
			var gifts = Unclaimed(p).Where(g => !g.request && (all || g.id == Int(q, "inboxItemId"))).Take(Data.giftClaimMaximum - p.claimedToday).ToList();
			Check(gifts.Count > 0, "nothing to claim");
			foreach (var g in gifts)
			{
				g.claimed = true;
				p.currentStamina += g.amount;
				p.claimedToday++;
			}
			return Reply(p, new { isClaimAll = all ? 1 : 0, claimMaximum = Data.giftClaimMaximum, claimBalance = Data.giftClaimMaximum - p.claimedToday, claimeditemId = gifts.Select(g => g.id.ToString()) });
		}

		// chat: the address of the conversation of two friends.
		object Chat(Dictionary<string, string> q)
		{
			var p = Me(q);
			var u = Target(q, "targetUid");
			Check(p.friends.Contains(u.uid), "not a friend");
			return Reply(p, new { url = BaseUrl + "chat/" + Math.Min(p.uid, u.uid) + "-" + Math.Max(p.uid, u.uid) });
		}
	}
}
