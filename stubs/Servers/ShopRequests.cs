// Stand-in for the game's HTTP server: shop and billing requests. Store purchases are never verified
// (the store stand-in does not take payment), so cash only comes from the game itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class ShopRequests
	{
		public static void Add(Dictionary<string, Handler> t)
		{
			t["getshopevent"] = r => J("bonus_list", Sales(r.world, s => s.sale_bonus, "bonus_value"), "discount_list", Sales(r.world, s => s.sale_price, "price"), "buy_event_list", BuyEvents(r.world),
				"first_buy_event", r.player.firstBuy, "luckybox", r.player.luckyDay != r.now / 86400);
			t["buyitem"] = BuyItem;
			t["buyluckybox"] = BuyLuckyBox;
			t["billingstart"] = BillingStart;
			t["billingverify"] = BillingVerify;
			t["billingconsume"] = r => J();
			t["billingcancel"] = r => J();
		}

		/// <summary>The store products on a bonus: the first one once (the lobby's buy offer), the others up to three times
		/// (the special shop).</summary>
		static List<object> BuyEvents(GameWorld w)
		{
			return w.shop.Where(s => s.itemid.Length > 0).Select((s, i) => (object)J("item_id", s.itemid, "max_recv_cnt", i == 0 ? 1 : 3)).ToList();
		}

		/// <summary>The shop's sales (a bonus or a discounted price, 0 = none) as getshopevent lists them: by category (the tab) and goods_index (the id).</summary>
		static List<object> Sales(GameWorld w, Func<ShopEntry, int> value, string name)
		{
			return w.shop.Where(s => value(s) > 0).Select(s => (object)J("category", s.tab, "goods_index", s.id, name, value(s))).ToList();
		}

		/// <summary>Takes the price (pricetype 1 coin, 2 cash, 3 friend points; the discounted price while there is one); null when it is paid, else the error reply.</summary>
		static object Pay(Player p, ShopEntry e)
		{
			int price = e.sale_price > 0 ? e.sale_price : e.price;
			if (e.pricetype == 1 && p.coin < price) return Error("not-enough-coin");
			if (e.pricetype == 2 && p.cash < price) return Error("not-enough-cash");
			if (e.pricetype == 3 && p.friendship < price) return Error("not-enough-friendship-pnt");
			if (e.pricetype == 1) p.coin -= price;
			if (e.pricetype == 2) p.cash -= price;
			if (e.pricetype == 3) p.friendship -= price;
			return null;
		}

		/// <summary>buyitem?sid&category=&lt;tab&gt;&index=&lt;id&gt;: tab 1 (or a character card) gives a character, tab 2 an exp
		/// booster of bonus_value seconds, tab 3 coins and tab 4 keys (the entry's "count", else 1000 coins / 1 key). The reply
		/// carries the booster's end only for a booster (the client logs any end it gets as a booster purchase).</summary>
		static object BuyItem(GameRequest r)
		{
			Player p = r.player;
			ShopEntry e = r.world.shop.FirstOrDefault(s => s.tab == r.Int("category") && s.id == r.Int("index"));
			if (e == null)
				return Error("no-such-item");
			object unpaid = Pay(p, e);
			if (unpaid != null)
				return unpaid;
			List<object> gacha = new List<object>();
			if (e.tab == 1 || e.slot_type == 1)
			{
				// The gacha's grades as the client spins them: the premium one in gems (and its rebuy) 2 to 6, one in coins or friend points 1 to 4.
				int ctype = e.slot_type == 1 && e.character_id != 0 ? e.character_id : e.pricetype != 2 ? r.world.RandomCharacter(1, 4) : r.world.RandomCharacter(2, 6);
				gacha.Add(r.world.GiveCharacter(p, ctype));
			}
			else if (e.tab == 2)
				p.expBoosterEnd = Math.Max(p.expBoosterEnd, r.now) + (e.sale_bonus > 0 ? e.sale_bonus : e.bonus_value > 0 ? e.bonus_value : 3600);
			else if (e.tab == 3)
				r.world.Give(p, GameWorld.Coin, (e.count > 0 ? e.count : 1000) + e.sale_bonus, r.now);
			else if (e.tab == 4)
				r.world.Give(p, GameWorld.Key, (e.count > 0 ? e.count : 1) + e.sale_bonus, r.now);
			return J("gacha_list", gacha, "exp_booster_end_dt", e.tab == 2 ? p.expBoosterEnd : 0, "coin", p.coin, "cash", p.cash,
				"life", p.life.Count(r.now), "friendship_pnt", p.friendship, "now", r.now, "charge_dt", p.life.ChargeDt(r.now));
		}

		/// <summary>buyluckybox?sid: once a day, one random reward of friend points, cash, a key or coins.</summary>
		static object BuyLuckyBox(GameRequest r)
		{
			Player p = r.player;
			if (p.luckyDay == r.now / 86400)
				return Error("buy-limit");
			ShopEntry e = r.world.shop.FirstOrDefault(s => s.id == 101);
			object unpaid = e == null ? null : Pay(p, e);
			if (unpaid != null)
				return unpaid;
			p.luckyDay = r.now / 86400;
			int[] types = { GameWorld.FriendPoint, GameWorld.Cash, GameWorld.Key, GameWorld.Coin };
			int[] amounts = { 50, 5, 1, 500 };
			int pick = r.world.random.Next(4);
			r.world.Give(p, types[pick], amounts[pick], r.now);
			return J("coin", p.coin, "msg_type", types[pick], "add_pnt", pick == 0 ? amounts[0] : 0, "add_cash", pick == 1 ? amounts[1] : 0,
				"add_life", pick == 2 ? amounts[2] : 0, "add_coin", pick == 3 ? amounts[3] : 0);
		}

		/// <summary>billingstart?sid&itemid&storetype[&bonus=1][&fusn]: a transaction id and the store price of the item.</summary>
		static object BillingStart(GameRequest r)
		{
			ShopEntry e = r.world.shop.FirstOrDefault(s => s.itemid == r.Get("itemid"));
			Player friend = r.world.ByUsn(r.Long("fusn"));
			return J("tid", "T" + r.player.usn + "-" + r.now + "-" + r.world.random.Next(1000), "strMac", "", "amount", e == null ? 0 : e.price,
				"block-message?", friend != null && friend.messageBlocked);
		}

		/// <summary>billingverify?sid&storetype&purchases=[{itemId,transactionId,marketTID}]: no receipt can be checked here,
		/// so every purchase fails verification (result 1) and nothing is credited or consumed.</summary>
		static object BillingVerify(GameRequest r)
		{
			List<object> failed = new List<object>();
			string purchases = r.Get("purchases");
			if (purchases.StartsWith("["))
				foreach (JsonElement e in JsonDocument.Parse(purchases).RootElement.EnumerateArray())
					if (e.TryGetProperty("transactionId", out JsonElement tid))
						failed.Add(J("transactionId", tid.ToString(), "result", 1));
			return J("cash", r.player.cash, "succ_ids", new object[0], "failed_ids", failed);
		}
	}
}
