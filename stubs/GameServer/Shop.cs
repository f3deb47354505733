// The game server stand-in: the shop (diamond packs, stamina, box and friend slots, lucky draws).
// Payment is not done here: the packs are only listed (the client's store stand-in answers unpaid).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Short of diamonds or friend points: Game.ExtendBox reads it as "insufficient".
		public const int SHORT = 2;
		readonly Random draws = new Random();

		int Cost(string name) { return Convert.ToInt32(Data.diamondConsume[name]); }

		// The diamonds the client counts (User.diamond): while the player has never drawn, the first-draw bonus on top.
		int Diamonds(Player p) { return p.diamond + (p.totalDraw == 0 ? Data.firstDrawBonus : 0); }

		void TakeDiamonds(Player p, int cost)
		{
			if (Diamonds(p) < cost) throw new Refusal(SHORT, "not enough diamonds");
			p.diamond -= cost;
		}

		object DiamondList(Dictionary<string, string> q)
		{
			return Reply(Me(q), new { diamonds = Data.diamondPacks });
		}

		object RestoreStamina(Dictionary<string, string> q)
		{
			var p = Me(q);
			TakeDiamonds(p, Cost("staminaRestore"));
			p.currentStamina = Math.Max(p.currentStamina, p.maxStamina);
			return Reply(p);
		}

		// quantity: slots, in steps of boxExtendSize, each step for boxExtend diamonds, up to the limitation.
		object ExtendBox(Dictionary<string, string> q)
		{
			var p = Me(q);
			int quantity = Int(q, "quantity");
			Check(quantity > 0 && quantity % Data.boxExtendSize == 0, "extend by steps of " + Data.boxExtendSize);
			Check(p.inventoryCapacity + quantity <= Convert.ToInt32(Data.limitations["inventoryCapacity"]), "the box is at its largest");
			TakeDiamonds(p, quantity / Data.boxExtendSize * Cost("boxExtend"));
			p.inventoryCapacity += quantity;
			return Reply(p);
		}

		object ExtendFriend(Dictionary<string, string> q)
		{
			var p = Me(q);
			Check(p.friendsCapacity + Data.friendExtendSize <= Convert.ToInt32(Data.limitations["friendSlots"]), "the friend list is at its largest");
			TakeDiamonds(p, Cost("friendExtend"));
			p.friendsCapacity += Data.friendExtendSize;
			return Reply(p);
		}

		// quantity cards drawn from the data's draw pool, for luckydraw diamonds (and drawCoin coins back, as the draw dialog
		// says) or friendPointDraw friend points each; the first draw's diamonds come from the first-draw bonus first.
		object LuckyDraw(Dictionary<string, string> q, bool diamonds)
		{
			var p = Me(q);
			int quantity = Int(q, "quantity");
			Check(quantity > 0 && quantity <= 10, "draw 1 to 10 cards");
			if (diamonds)
			{
				int bonus = Diamonds(p) - p.diamond;
				TakeDiamonds(p, quantity * Cost("luckydraw"));
				p.diamond += bonus;
				p.coin += quantity * Data.drawCoin;
			}
			else
			{
				if (p.friendPoint < quantity * Data.friendPointDraw) throw new Refusal(SHORT, "not enough friend points");
				p.friendPoint -= quantity * Data.friendPointDraw;
			}
			var cardIds = Enumerable.Range(0, quantity).Select(i => Give(p, Data.drawPool[draws.Next(Data.drawPool.Count)], 1).cardId).ToList();
			p.totalDraw += quantity;
			return Reply(p, new { cardIds, extraCardId = 0 });
		}
	}
}
