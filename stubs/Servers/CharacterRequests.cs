// Stand-in for the game's HTTP server: the owned characters and items (party, level-up, equipment, selling).
using System;
using System.Collections.Generic;
using System.Linq;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class CharacterRequests
	{
		public static void Add(Dictionary<string, Handler> t)
		{
			t["levelupgacha"] = LevelUp;
			t["sellcharacter"] = SellCharacter;
			t["selectchar"] = SelectChar;
			t["equip"] = Equip;
			t["sellitem"] = SellItem;
		}

		/// <summary>levelupgacha?sid&csn: for CommonData.GetRandomLevelUpCash(level) cash, 1 to 3 levels up; exp is set to the new
		/// level's start. Reply: csn, level, exp, cash.</summary>
		static object LevelUp(GameRequest r)
		{
			Player p = r.player;
			OwnedChar c = p.Char(r.Int("csn"));
			if (c == null)
				return Error("no-such-character");
			int price = c.level <= 10 ? 30 : c.level <= 20 ? 50 : 70;
			if (p.cash < price)
				return Error("not-enough-cash");
			p.cash -= price;
			c.level = Math.Min(r.world.MaxLevel, c.level + r.world.random.Next(1, 4));
			c.exp = r.world.levelExp[c.level - 1];
			return J("csn", c.csn, "level", c.level, "exp", c.exp, "cash", p.cash);
		}

		/// <summary>sellcharacter?sid&csn: the price of its grade (TB_M_CHAR_SELL_PRICE.txt, the price the client shows); the
		/// character's equipment goes with it.</summary>
		static object SellCharacter(GameRequest r)
		{
			Player p = r.player;
			OwnedChar c = p.Char(r.Int("csn"));
			if (c == null)
				return Error("no-such-character");
			p.chars.Remove(c);
			p.items.Remove(c.weapon_isn);
			p.items.Remove(c.armor_isn);
			int grade, price;
			r.world.grades.TryGetValue(c.ctype, out grade);
			r.world.sellPrices.TryGetValue(grade, out price);
			p.coin += price;
			return J("coin", p.coin, "csn", c.csn, "del_weapon_isn", c.weapon_isn, "del_armor_isn", c.armor_isn);
		}

		static object SelectChar(GameRequest r)
		{
			Player p = r.player;
			p.csn = r.Int("csn");
			p.slot2csn = r.Int("slot2csn");
			p.slot3csn = r.Int("slot3csn");
			return J("csn", p.csn, "slot2csn", p.slot2csn, "slot3csn", p.slot3csn);
		}

		/// <summary>equip?sid&csn&isn: the item takes its slot (weapon or armor, from equipList.txt cate1); the item it replaces
		/// is used up (del_isn).</summary>
		static object Equip(GameRequest r)
		{
			Player p = r.player;
			OwnedChar c = p.Char(r.Int("csn"));
			long isn = r.Long("isn");
			int itemId;
			if (c == null || !p.items.TryGetValue(isn, out itemId))
				return Error("no-such-item");
			Unequip(p, isn);
			bool weapon;
			if (!r.world.equips.TryGetValue(itemId, out weapon))
				weapon = true;
			long old = weapon ? c.weapon_isn : c.armor_isn;
			if (weapon) c.weapon_isn = isn; else c.armor_isn = isn;
			Dictionary<string, object> reply = J();
			if (old != 0)
			{
				p.items.Remove(old);
				reply["del_isn"] = old;
			}
			reply["weapon_isn"] = c.weapon_isn;
			reply["armor_isn"] = c.armor_isn;
			return reply;
		}

		/// <summary>sellitem?sid&isn: the item's price (equipList.txt), at least 10 coins.</summary>
		static object SellItem(GameRequest r)
		{
			Player p = r.player;
			long isn = r.Long("isn");
			int itemId, price;
			if (!p.items.TryGetValue(isn, out itemId))
				return Error("no-such-item");
			p.items.Remove(isn);
			Unequip(p, isn);
			r.world.equipPrices.TryGetValue(itemId, out price);
			p.coin += Math.Max(10, price);
			return J("sell_isn", isn, "coin", p.coin);
		}

		// Takes the item off every character that wears it.
		static void Unequip(Player p, long isn)
		{
			foreach (OwnedChar c in p.chars)
			{
				if (c.weapon_isn == isn) c.weapon_isn = 0;
				if (c.armor_isn == isn) c.armor_isn = 0;
			}
		}
	}
}
