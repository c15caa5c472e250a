// Stand-in for the game's HTTP server: game start and end, the reward chests, records and the rankings.
using System;
using System.Collections.Generic;
using System.Linq;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class PlayRequests
	{
		public const int PickupCooldown = 3600;

		public static void Add(Dictionary<string, Handler> t)
		{
			t["startgame"] = r => Start(r, r.Int("stage") > 0 && r.Int("stage") < 100 ? "survival" : "stage");
			t["pvpstart"] = r => Start(r, "pvp");
			t["pvpnewbiestart"] = r => Start(r, "pvpnewbie");
			t["bossstart"] = r => Start(r, "boss");
			t["gameover"] = r => End(r, true);
			t["gameoverfailed"] = r => End(r, false);
			t["bossend"] = r => End(r, true);
			t["getdropitem"] = DropItem;
			t["getdungeoncleartime"] = r => { int sec; r.player.clearTimes.TryGetValue(r.Int("stage"), out sec); return J("myrecord", J("sec", sec)); };
			t["exchangehonorpnt"] = ExchangeHonor;
			foreach (string mode in new[] { "survival", "pvp", "pvpnewbie", "boss" })
			{
				string m = mode;
				t["get" + m + "rank"] = r => MyRank(r, m);
				t["get" + m + "ranklist"] = r => RankList(r, m, r.Int("page"));
				t["get" + m + "ranklistaroundme"] = r => RankList(r, m, 0);
				t["get" + m + "reward"] = r => Reward(r, m);
			}
		}

		// The modes in GAME_MODE order (the reward table's id / 100000 - 1); fifty rows a ranking page (fewer: the last).
		static readonly string[] Modes = { "survival", "pvp", "boss", "pvpnewbie" };
		const int PageRows = 50;

		static Lives LivesOf(Player p, string mode)
		{
			return mode == "survival" ? p.survival : mode == "pvp" ? p.pvp : mode == "pvpnewbie" ? p.pvpNewbie : mode == "boss" ? p.boss : p.life;
		}

		/// <summary>startgame?sid&stage[&fusn]&itemid..[&randomitemid], pvpstart / pvpnewbiestart?sid&fusn.., bossstart?sid..:
		/// one life of the mode (the event stage: one of its plays), 400 coins a one-shot item; the friend picked (fusn) rests PickupCooldown seconds.</summary>
		static object Start(GameRequest r, string mode)
		{
			Player p = r.player;
			int cost = GameWorld.OneshotItemCoin * r.All("itemid").Count;
			long fusn = mode == "stage" ? r.Long("fusn") : 0;
			long pickup;
			if (fusn != 0 && p.pickupDt.TryGetValue(fusn, out pickup) && pickup > r.now)
				return Error("startgame-pickup-cooltime");
			if (p.coin < cost)
				return Error("startgame-not-enough-money");
			bool eventStage = mode == "stage" && r.Int("stage") >= 90000;
			if (eventStage ? p.eventPlays >= GameWorld.EventPlayLimit : !LivesOf(p, mode).Use(r.now))
				return Error(mode == "boss" || eventStage ? "startgame-play-limit" : "startgame-no-life");
			p.eventPlays += eventStage ? 1 : 0;
			p.coin -= cost;
			if (fusn != 0)
				p.pickupDt[fusn] = r.now + PickupCooldown;
			p.game = new PlayedGame { key = Guid.NewGuid().ToString("N"), stage = r.Int("stage"), mode = mode };
			// Tutorials no client call completes (FriendList and ReadyMain read them): the survival one ends with its first
			// start (ReadyMain's step 1907), the summon one with a start helped by a friend (FriendList's step 2102).
			if (mode == "survival")
				p.tutorial.Add("SURVIVOR");
			if (fusn != 0)
				p.tutorial.Add("SUMMON");
			List<object> missions = r.world.Progress(p, GameWorld.MissionStart);
			long now = r.now;
			if (mode == "pvp")
				return J("gamekey", p.game.key, "cash", p.cash, "coin", p.coin, "pvp_life", p.pvp.Count(now), "now", now,
					"pvp_charge_dt", p.pvp.ChargeDt(now), "mission_list", missions);
			if (mode == "pvpnewbie")
				return J("gamekey", p.game.key, "cash", p.cash, "coin", p.coin, "pvp_newbie_life", p.pvpNewbie.Count(now), "now", now,
					"pvp_newbie_charge_dt", p.pvpNewbie.ChargeDt(now), "mission_list", missions);
			if (mode == "boss")
				return J("gamekey", p.game.key, "now", now, "coin", p.coin, "mission_list", missions, "boss_life", p.boss.Count(now));
			return J("gamekey", p.game.key, "life", p.life.Count(now), "cash", p.cash, "coin", p.coin, "friendship_pnt", p.friendship,
				"now", now, "lifecharge", p.life.ChargeDt(now), "pickup_reset_dt", fusn != 0 ? p.pickupDt[fusn] : 0,
				"survival_life", p.survival.Count(now), "survival_charge_dt", p.survival.ChargeDt(now),
				"event_coin", 0, "event_exp", 0, "mission_list", missions);
		}

		/// <summary>gameover (cleared) / gameoverfailed / bossend ?sid&gamekey&coin&chestopencnt&tagcnt + exp.. (stage), points&round
		/// (survival) or points (boss, added to the honor): the coins picked up are kept, the party gains exp, a cleared stage or
		/// won PvP game leaves three chests (getdropitem).</summary>
		static object End(GameRequest r, bool cleared)
		{
			EndPeriod(r);
			Player p = r.player;
			PlayedGame g = p.game;
			if (g == null || g.key != r.Get("gamekey"))
				return Error("no-such-game");
			p.game = null;
			// The autoplay tutorial ends with a game played with autoplay on.
			if (r.Get("autoplay") == "1")
				p.tutorial.Add("AUTOPLAY");
			int coin = r.Int("coin"), points = r.Int("points");
			p.coin += coin;
			long now = r.now;
			if (g.mode == "survival")
			{
				bool broken = points > p.survivalBest;
				p.survivalBest = Math.Max(p.survivalBest, points);
				p.survivalPlays++;
				p.survivalRound = r.Int("round");
				return J("scoreboard", new object[0], "record-broken?", broken, "points", points, "coin", p.coin, "cash", p.cash,
					"addcoin", coin, "play_cnt", p.survivalPlays, "unread_msg_cnt", 0, "mission_list", new object[0]);
			}
			if (g.mode == "boss")
			{
				p.bossScore = Math.Max(p.bossScore, points);
				p.honor += points;
				p.bossPlays++;
				return J("now", now, "unread_msg_cnt", 0, "play_cnt", p.bossPlays, "points", points, "honor_pnt", p.honor);
			}
			if (g.mode == "pvp")
				Duel(ref p.rating, ref p.winCnt, ref p.winSt, ref p.pvpPlays, cleared);
			if (g.mode == "pvpnewbie")
				Duel(ref p.newbieRating, ref p.newbieWinCnt, ref p.newbieWinSt, ref p.newbiePlays, cleared);
			List<object> updated = new List<object>();
			foreach (int csn in new[] { p.csn, p.slot2csn, p.slot3csn })
			{
				OwnedChar c = p.Char(csn);
				if (c == null)
					continue;
				c.exp += r.Int("exp");
				c.level = Math.Max(c.level, r.world.LevelOf(c.exp));
				updated.Add(J("csn", c.csn, "exp", c.exp));
			}
			Dictionary<string, object> reply = J("life", p.life.Count(now), "coin", p.coin, "cash", p.cash, "addcoin", coin, "now", now,
				"lifecharge", p.life.ChargeDt(now), "unread_msg_cnt", 0, "updatecharacter", updated);
			if (cleared)
			{
				if (g.mode == "stage" && g.stage < 90000)
				{
					p.stage = Math.Max(p.stage, g.stage);
					double time;
					double.TryParse(r.Get("cleartime"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time);
					int sec = (int)Math.Round(time), best;
					if (sec > 0 && (!p.clearTimes.TryGetValue(g.stage, out best) || sec < best))
						p.clearTimes[g.stage] = sec;
				}
				reply["mission_list"] = r.world.Progress(p, GameWorld.MissionClear);
				p.drops = new List<int[]> { new[] { 0, 100 }, new[] { 0, 300 },
					r.world.equips.Count > 0 && r.world.random.Next(2) == 0 ? new[] { 1, r.world.equips.Keys.ElementAt(r.world.random.Next(r.world.equips.Count)) }
					: new[] { 2, r.world.RandomCharacter(1, 6) } };
				string[] kinds = { "coin", "item", "character" };
				reply["dropitemlist"] = p.drops.Select(d => (object)J(kinds[d[0]], d[1])).ToList();
			}
			return reply;
		}

		static void Duel(ref int rating, ref int wins, ref int streak, ref int plays, bool won)
		{
			rating = Math.Max(0, rating + (won ? 20 : -20));
			wins += won ? 1 : 0;
			streak = won ? streak + 1 : 0;
			plays++;
		}

		/// <summary>getdropitem?sid&retry=0/1: opens one of the chests left by the last clear (a retry costs RewardRetryCash cash).</summary>
		static object DropItem(GameRequest r)
		{
			Player p = r.player;
			if (p.drops.Count == 0)
				return J("coin", p.coin, "balance_cash", p.cash);
			if (r.Int("retry") == 1)
			{
				if (p.cash < GameWorld.RewardRetryCash)
					return Error("not-enough-cash");
				p.cash -= GameWorld.RewardRetryCash;
			}
			int[] d = p.drops[r.world.random.Next(p.drops.Count)];
			p.drops.Remove(d);
			Dictionary<string, object> reply = J();
			if (d[0] == 0)
			{
				p.coin += d[1];
				reply["addcoin"] = d[1];
			}
			else if (d[0] == 1)
				reply["item"] = J("item_id", d[1], "isn", r.world.AddItem(p, d[1]));
			else
			{
				bool isNew = !p.history.Contains(d[1]);
				OwnedChar c = r.world.AddChar(p, d[1]);
				reply["character"] = J("ctype", c.ctype, "csn", c.csn, "new_char_hist", isNew);
			}
			reply["coin"] = p.coin;
			reply["balance_cash"] = p.cash;
			return reply;
		}

		/// <summary>exchangehonorpnt?sid&goods_index=1..4: honor (HonorChanging's prices) for a character gacha ticket of 3 to 6 stars,
		/// sent to the message box (read there, it draws the character).</summary>
		static object ExchangeHonor(GameRequest r)
		{
			int[] prices = { 0, 300000, 500000, 800000 };
			int index = r.Int("goods_index");
			if (index < 1 || index > 4)
				return Error("no-such-item");
			if (r.player.honor < prices[index - 1])
				return Error("not-enough-honor-pnt");
			r.player.honor -= prices[index - 1];
			int ticket = GameWorld.CharacterGacha1 - 1 + 3 + (index - 1);
			r.world.Send(r.player, ticket, 1, r.now + GameWorld.MessageDays * 86400);
			return J("msg_type", ticket, "honor_pnt", r.player.honor);
		}

		static int Score(Player p, string mode)
		{
			return mode == "survival" ? p.survivalBest : mode == "pvp" ? p.rating : mode == "pvpnewbie" ? p.newbieRating : p.bossScore;
		}

		static int Plays(Player p, string mode)
		{
			return mode == "survival" ? p.survivalPlays : mode == "pvp" ? p.pvpPlays : mode == "pvpnewbie" ? p.newbiePlays : p.bossPlays;
		}

		/// <summary>The players who played the mode, best first.</summary>
		static List<Player> Ranked(GameRequest r, string mode)
		{
			return r.world.players.Where(p => Plays(p, mode) > 0).OrderByDescending(p => Score(p, mode)).ToList();
		}

		/// <summary>get<m>rank?sid: my rank, score or rating and games in this period; the last period's rank and games, and
		/// whether its rewards are taken (_yn true) or wait.</summary>
		static object MyRank(GameRequest r, string mode)
		{
			EndPeriod(r);
			List<Player> ranked = Ranked(r, mode);
			Player me = r.player;
			RankPeriod last = Last(me, mode);
			bool pvp = mode.StartsWith("pvp");
			Dictionary<string, object> reply = J("myrank", J("rank", ranked.IndexOf(me) + 1, pvp ? "rating" : "score", Score(me, mode),
				"play_cnt", Plays(me, mode) - last.playsBefore, "prev_rank", last.rank, "prev_play_cnt", last.plays, "user_cnt", ranked.Count,
				"reward_playcnt_yn", !last.playDue, "reward_rank_yn", !last.rankDue, "reward_yn", !(last.rankDue || last.playDue)));
			if (pvp)
				reply["pvp_info"] = mode == "pvp" ? J("win_cnt", me.winCnt, "win_st", me.winSt) : J("win_cnt", me.newbieWinCnt, "win_st", me.newbieWinSt);
			return reply;
		}

		/// <summary>PageRows rows a page (1-based, kept within the list); page 0 = the page I am on.</summary>
		static object RankList(GameRequest r, string mode, int page)
		{
			List<Player> ranked = Ranked(r, mode);
			int last = Math.Max(1, (ranked.Count + PageRows - 1) / PageRows);
			if (page == 0)
				page = ranked.IndexOf(r.player) / PageRows + 1;
			page = Math.Min(Math.Max(page, 1), last);
			List<object> rows = new List<object>();
			for (int i = (page - 1) * PageRows; i < Math.Min(ranked.Count, page * PageRows); i++)
			{
				Player p = ranked[i];
				rows.Add(J("rank", i + 1, "nick", p.nick, mode.StartsWith("pvp") ? "rating" : "score", Score(p, mode), "usn", p.usn,
					"ctype", p.Main.ctype, "img_url", p.img_url, "block_info", p.blockInfo, "page", page));
			}
			return J("ranklist", rows);
		}

		static RankPeriod Last(Player p, string mode)
		{
			RankPeriod last;
			if (!p.lastPeriod.TryGetValue(mode, out last))
				p.lastPeriod[mode] = last = new RankPeriod();
			return last;
		}

		/// <summary>Ends the ranking period when its time is up: in each mode every player's games in it and rank (for those
		/// who played in it) become the last period's, with what the reward table gives for them waiting to be taken.</summary>
		static void EndPeriod(GameRequest r)
		{
			GameWorld w = r.world;
			if (r.now < w.periodEnd)
				return;
			w.periodEnd += ((r.now - w.periodEnd) / w.rankPeriod + 1) * w.rankPeriod;
			foreach (string mode in Modes)
			{
				List<Player> ranked = Ranked(r, mode);
				foreach (Player p in w.players)
				{
					RankPeriod last = Last(p, mode);
					last.plays = Plays(p, mode) - last.playsBefore;
					last.playsBefore = Plays(p, mode);
					last.rank = last.plays > 0 ? ranked.IndexOf(p) + 1 : 0;
					last.rankDue = RewardRow(w, mode, last, true) != null;
					last.playDue = RewardRow(w, mode, last, false) != null;
				}
			}
		}

		/// <summary>The reward table's row for a standing: by rank the narrowest rank row holding it, by games the most games
		/// reached; null if none.</summary>
		static GamesRewardEntry RewardRow(GameWorld w, string mode, RankPeriod last, bool byRank)
		{
			GamesRewardEntry found = null;
			foreach (GamesRewardEntry e in w.gamesRewards)
			{
				int n = e.id % 100000;
				if (e.id / 100000 != Array.IndexOf(Modes, mode) + 1 || (n < 20) != byRank)
					continue;
				if (byRank ? last.rank > 0 && last.rank <= n && (found == null || n < found.id % 100000)
					: last.plays >= n && (found == null || n > found.id % 100000))
					found = e;
			}
			return found;
		}

		/// <summary>get<m>reward?sid: the last period's rewards not taken yet, given (rewards1 for the rank, rewards2 for the
		/// games) and marked taken; coin, cash and honor_pnt are the totals after them.</summary>
		static object Reward(GameRequest r, string mode)
		{
			EndPeriod(r);
			Player p = r.player;
			RankPeriod last = Last(p, mode);
			List<object> rewards1 = Give(r, last.rankDue ? RewardRow(r.world, mode, last, true) : null);
			List<object> rewards2 = Give(r, last.playDue ? RewardRow(r.world, mode, last, false) : null);
			last.rankDue = last.playDue = false;
			return J("coin", p.coin, "cash", p.cash, "honor_pnt", p.honor, "rewards1", rewards1, "rewards2", rewards2);
		}

		static List<object> Give(GameRequest r, GamesRewardEntry row)
		{
			List<object> given = new List<object>();
			for (int i = 0; row != null && i < row.type.Length; i++)
			{
				r.world.Give(r.player, row.type[i], row.qty[i], r.now);
				given.Add(J("ticket_type", row.type[i], "count", row.qty[i]));
			}
			return given;
		}
	}
}
