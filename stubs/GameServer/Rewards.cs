// The game server stand-in: the reward lists (rewards, missions, shop rewards), the timed chest, the 7-day login
// calendar, and claiming a reward (granted once).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		int Today { get { return Now / Data.dayLength; } }

		// "id" for a reward of the lists, "id@day" for the chest's and the calendar's, which come again on other days.
		string ClaimKey(RewardDef r)
		{
			return r.category == "chest" || r.category == "login" ? r.rewardId + "@" + Today : r.rewardId.ToString();
		}

		bool Claimed(Player p, RewardDef r) { return p.claimedRewards.Contains(ClaimKey(r)); }
		bool Locked(Player p, RewardDef r) { return p.completedFloorIds.Count < r.floors; }

		object RewardJson(Player p, RewardDef r)
		{
			return new
			{
				r.rewardId, r.category, r.rewardType, rewardValue = r.rewardValue.ToString(), r.title, claimed = Claimed(p, r) ? 1 : 0,
				extraValue = "1", isLocked = Locked(p, r), lockedCurrent = Math.Min(p.completedFloorIds.Count, r.floors), lockedTarget = r.floors,
			};
		}

		IEnumerable<RewardDef> Listed(Player p, string category)
		{
			return Data.rewards.Where(r => r.category == category && !Claimed(p, r));
		}

		// user.dataArray.newFlag: 1 for a list with a claimable reward the player has not listed yet.
		object NewFlags(Player p)
		{
			Func<string, int> flag = c => Listed(p, c).Any(r => !Locked(p, r) && !p.seenRewardIds.Contains(r.rewardId)) ? 1 : 0;
			return new { reward = flag("reward"), mission = flag("mission"), shop = flag("shop") };
		}

		Func<Dictionary<string, string>, object> RewardList(string category)
		{
			return q =>
			{
				var p = Me(q);
				var rewards = Listed(p, category).ToList();
				foreach (var r in rewards.Where(r => !Locked(p, r))) Seen(p.seenRewardIds, r.rewardId);
				return Reply(p, new { rewards = rewards.Select(r => RewardJson(p, r)) });
			};
		}

		// The chest's window of today, or of tomorrow once today's is over or claimed.
		object ChestOf(Player p)
		{
			var c = Data.chest;
			var r = c == null ? null : Data.rewards.FirstOrDefault(x => x.rewardId == c.rewardId);
			if (r == null) return null;
			int day = Now - Now % Data.dayLength;
			if (Claimed(p, r) || Now > day + c.end) day += Data.dayLength;
			return new { rewardId = r.rewardId.ToString(), rewardType = r.rewardType.ToString(), rewardValue = r.rewardValue.ToString(), r.category, startTime = day + c.start, endTime = day + c.end };
		}

		// The calendar's day moves on with each day the player signs in on, back to day 1 after a day missed or after the last day.
		void CountLoginDay(Player p)
		{
			if (p.lastLoginDay == Today) return;
			p.loginDay = p.lastLoginDay == Today - 1 && Data.calendar != null && p.loginDay < Data.calendar.rewardIds.Count ? p.loginDay + 1 : 1;
			p.lastLoginDay = Today;
		}

		RewardDef CalendarReward(Player p)
		{
			return Data.rewards.First(r => r.rewardId == Data.calendar.rewardIds[p.loginDay - 1]);
		}

		object CalendarList(Dictionary<string, string> q)
		{
			var p = Me(q);
			var c = Data.calendar;
			var rewards = c.rewardIds.Select((id, i) =>
			{
				var r = Data.rewards.First(x => x.rewardId == id);
				bool done = i + 1 < p.loginDay || i + 1 == p.loginDay && Claimed(p, r);
				return new { r.rewardId, r.rewardType, r.rewardValue, r.title, rewardHeading = r.title, isChecked = done, nthDay = i + 1, isLastDay = i + 1 == c.rewardIds.Count, claimed = done ? "true" : "false", extraValue = 1 };
			});
			return Reply(p, new { rewards, c.heading, c.banner, currentDay = p.loginDay, totalDays = c.rewardIds.Count });
		}

		// Grants a reward once: an unlocked one of the lists, the chest within its window, the calendar's of the player's day.
		object ClaimReward(Dictionary<string, string> q)
		{
			var p = Me(q);
			var r = Data.rewards.FirstOrDefault(x => x.rewardId == Int(q, "rewardId"));
			Check(r != null && !Claimed(p, r), "no such reward to claim");
			Check(!Locked(p, r), "this reward is locked");
			if (r.category == "chest") Check(Now % Data.dayLength >= Data.chest.start && Now % Data.dayLength <= Data.chest.end, "the chest is not open now");
			if (r.category == "login") Check(CalendarReward(p) == r, "not today's login reward");
			p.claimedRewards.Add(ClaimKey(r));
			Card card = null;
			switch (r.rewardType)
			{
				case 1: card = Give(p, r.rewardValue, 1); break;
				case 2: p.coin += r.rewardValue; break;
				case 3: p.diamond += r.rewardValue; break;
				case 4: p.friendPoint += r.rewardValue; break;
				case 5: p.currentStamina = Math.Max(p.currentStamina, p.maxStamina); break;
				case 6: p.friendsCapacity += r.rewardValue == 0 ? 1 : r.rewardValue; break;
				case 7: p.inventoryCapacity += r.rewardValue == 0 ? 1 : r.rewardValue; break;
			}
			return Reply(p, new { rewards = Listed(p, r.category).Select(x => RewardJson(p, x)), card = card == null ? null : card.ToJson(), diamondCompensated = 0, pendingDiamond = false });
		}

		// Takes a reward off the player's list without granting it.
		object RemoveReward(Dictionary<string, string> q)
		{
			var p = Me(q);
			var r = Data.rewards.FirstOrDefault(x => x.rewardId == Int(q, "rewardId"));
			Check(r != null && !Claimed(p, r) && (r.category == "reward" || r.category == "mission" || r.category == "shop"), "no such reward to remove");
			p.claimedRewards.Add(ClaimKey(r));
			return Reply(p, new { rewards = Listed(p, r.category).Select(x => RewardJson(p, x)) });
		}
	}
}
