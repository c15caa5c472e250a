// Stand-in for the game's HTTP server: its in-memory state (players, their characters, items, friends,
// missions, scores) and the few game data tables it reads from src/Resources/text/data (ids, shop, missions, levels).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace StandIn
{
	/// <summary>Lives that come back one per ChargeSeconds up to max; charge_dt = when the next one comes (0 = full).</summary>
	public class Lives
	{
		public const int ChargeSeconds = 600;
		public int count, max;
		long since;

		public Lives(int max)
		{
			this.max = count = max;
		}

		public int Count(long now)
		{
			if (count < max)
			{
				long n = (now - since) / ChargeSeconds;
				count = (int)Math.Min(max, count + n);
				since += n * ChargeSeconds;
			}
			return count;
		}

		public long ChargeDt(long now)
		{
			return Count(now) >= max ? 0 : since + ChargeSeconds;
		}

		public bool Use(long now)
		{
			if (Count(now) <= 0)
				return false;
			if (count == max)
				since = now;
			count--;
			return true;
		}
	}

	public class OwnedChar
	{
		public int csn, ctype, level = 1, exp, enchant;
		public long weapon_isn, armor_isn;

		public object Json()
		{
			return GameRequest.J("csn", csn, "ctype", ctype, "level", level, "exp", exp, "enchant", enchant, "weapon_isn", weapon_isn, "armor_isn", armor_isn);
		}
	}

	public class MissionState
	{
		public int id, acc_cnt;
		public bool accomplished, rewarded;

		public object Json()
		{
			return GameRequest.J("mission_id", id, "accomplish_yn", accomplished, "reward_yn", rewarded, "acc_cnt", acc_cnt);
		}
	}

	/// <summary>A message in a player's message box: a reward (msg_type a REWARD_TYPE, qty) until it is read or expires.</summary>
	public class InboxMessage
	{
		public long sn, send_usn, expire_dt;
		public int send_type = 1, msg_type, qty, send_ctype; // send_type 1 = ADMIN (MESSAGE_TYPE)
		public string send_nick = "";

		public object Json()
		{
			return GameRequest.J("sn", sn, "send_type", send_type, "msg_type", msg_type, "send_ctype", send_ctype, "char_id", 0, "msg_value", 0,
				"qty", qty, "send_usn", send_usn, "send_nick", send_nick, "expire_dt", expire_dt);
		}
	}

	/// <summary>A game between its start and its end request.</summary>
	/// <summary>A player's standing in one mode's last finished ranking period, and whether its rewards wait.</summary>
	public class RankPeriod
	{
		public int rank, plays; // the rank and games played in that period (0: none)
		public int playsBefore; // games played in all when the current period began
		public bool rankDue, playDue; // its rank and play-count rewards, not taken yet
	}

	/// <summary>A row of the mode reward table (gamesRewardList.txt): id = (GAME_MODE + 1) * 100000 + n, n below 20 the
	/// reward of ranks down to n, else of n games played; the REWARD_TYPEs and counts given.</summary>
	public class GamesRewardEntry
	{
		public int id;
		public int[] type, qty;
	}

	public class PlayedGame
	{
		public string key;
		public int stage;
		public string mode; // "stage", "survival", "pvp", "pvpnewbie", "boss"
	}

	public class Player
	{
		public long usn;
		public string userid, nick, sid, img_url = "", channelkey = "";
		public int coin = 3000, cash = 50, friendship, honor, recvCnt, inviteCnt, stage, attendanceCnt, eventPlays; // eventPlays: event-stage games started
		public Lives life = new Lives(5), survival = new Lives(5), pvp = new Lives(5), pvpNewbie = new Lives(5), boss = new Lives(3);
		public int csn, slot2csn, slot3csn;
		public List<OwnedChar> chars = new List<OwnedChar>();
		public Dictionary<long, int> items = new Dictionary<long, int>(); // isn -> item id
		public HashSet<int> history = new HashSet<int>();
		public HashSet<string> tutorial = new HashSet<string>();
		public HashSet<string> tutorialFinish = new HashSet<string>();
		public List<MissionState> missions = new List<MissionState>();
		public HashSet<long> friends = new HashSet<long>(), requests = new HashSet<long>(); // requests: usns I asked
		public Dictionary<long, long> sendDt = new Dictionary<long, long>(), pickupDt = new Dictionary<long, long>();
		public Dictionary<string, long> invited = new Dictionary<string, long>(); // Kakao id -> when I invited them
		public long deleteDay; // the day (now / 86400) of deleteCnt
		public int deleteCnt;
		public Dictionary<int, int> clearTimes = new Dictionary<int, int>();
		public int survivalBest, survivalPlays, survivalRound, bossScore, bossPlays; // survivalRound: the round the last survivor game reached
		public int rating = 1000, pvpPlays, winCnt, winSt, newbieRating = 1000, newbiePlays, newbieWinCnt, newbieWinSt;
		public bool messageBlocked, blockInfo, firstBuy = true;
		public long expBoosterEnd, lastLogin, luckyDay = -1;
		public PlayedGame game;
		public List<int[]> drops = new List<int[]>(); // {kind 0 coin / 1 item / 2 character, value}
		public List<InboxMessage> inbox = new List<InboxMessage>();
		public Dictionary<string, RankPeriod> lastPeriod = new Dictionary<string, RankPeriod>(); // by mode

		public OwnedChar Char(int csn)
		{
			return chars.FirstOrDefault(c => c.csn == csn);
		}

		public OwnedChar Main
		{
			get { return Char(csn) ?? chars.FirstOrDefault() ?? new OwnedChar(); }
		}
	}

	public class ShopEntry
	{
		public int tab, id, price, pricetype, bonus_value, slot_type, character_id, count;
		public int sale_price, sale_bonus; // a sale the server runs: the discounted price, the bonus (booster seconds, extra coins or keys); 0 = none
		public string itemid = "";
	}

	public class MissionEntry
	{
		public int id, mission_type, cond1, reward_type, reward_qty;
	}

	public class GameWorld
	{
		public const int OneshotItemCoin = 400, RewardRetryCash = 10, MessageDays = 7;
		// The event stage (stage 90000 and up, the lobby's event button) takes no key: a player starts it this many times.
		public const int EventPlayLimit = 3;
		// REWARD_TYPE numbers the replies use (msg_type) and missionList.txt's reward_type: FRIENDPOINT 1, COIN 2, CASH 4,
		// KEY 5, HONOR 7, CHARACTER_GACHA1..6 = 21..26 (RewardItemUI shows coin, cash and key with REWARD2, REWARD4, REWARD5).
		public const int FriendPoint = 1, Coin = 2, Cash = 4, Key = 5, Honor = 7, CharacterGacha1 = 21;
		// Mission kinds (missionList.txt mission_type): counted by these requests; cond1 = the count to reach.
		public const int MissionStart = 1, MissionClear = 2, MissionSendPoint = 3, MissionAddFriend = 4, MissionInvite = 5;
		public const int AlarmOnly = 1000000; // the first alarm-only mission id (MissionData.category)
		public static readonly HashSet<string> NoSession = new HashSet<string> { "login", "withdrawcancel", "notice" };

		public readonly List<Player> players = new List<Player>();
		public readonly List<Player> seeded = new List<Player>(); // Rival and Hunter, who ask each new user to be friends
		public readonly Random random = new Random();
		long nextUsn = 1, nextIsn = 1, nextSn = 1;
		int nextCsn = 1, nextSid = 1;

		public List<int> characterIds = new List<int>();
		public Dictionary<int, int> grades = new Dictionary<int, int>(); // character id -> grade (0: a monster)
		public Dictionary<int, bool> equips = new Dictionary<int, bool>(); // item id -> is weapon
		public Dictionary<int, int> equipPrices = new Dictionary<int, int>();
		public Dictionary<int, int> sellPrices = new Dictionary<int, int>(); // grade -> a character's sell price (TB_M_CHAR_SELL_PRICE.txt)
		public List<ShopEntry> shop = new List<ShopEntry>();
		public List<MissionEntry> missionTable = new List<MissionEntry>();
		public List<int> levelExp = new List<int>(); // levelExp[i] = total exp at which level i + 1 starts
		public List<GamesRewardEntry> gamesRewards = new List<GamesRewardEntry>();
		// The rankings run in periods of rankPeriod seconds (settings' rank_period, else a week) from the start.
		public long rankPeriod = Settings.GetInt("rank_period") > 0 ? Settings.GetInt("rank_period") : 7 * 86400;
		public long periodEnd;
		public const int RankedSeeds = 60;
		public readonly List<Player> ranked = new List<Player>(); // the seeded ranked players (SeedRanked)

		public GameWorld()
		{
			LoadTables(Path.Combine(Settings.Root, "src", "Resources", "text", "data"));
			periodEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + rankPeriod;
			SeedRanked();
			// The premium gacha's rebuy at a discount (RewardCharacterUI's rebuy button: category 1, index 5), not listed in the shop.
			shop.Add(new ShopEntry { tab = 1, id = 5, price = 25, pricetype = 2 });
			// Two other players, so that searches, ranks and random buddies have someone to show, and who ask each new user to
			// be friends (Login).
			string[] nicks = { "Rival", "Hunter" };
			for (int i = 0; i < nicks.Length; i++)
			{
				Player p = NewPlayer("bot" + (i + 1), nicks[i]);
				seeded.Add(p);
				p.survivalBest = 1000 * (i + 1);
				p.bossScore = 500 * (i + 1);
				p.rating = p.newbieRating = 1000 + 50 * (i + 1);
				p.survivalPlays = p.bossPlays = p.pvpPlays = p.newbiePlays = 1;
			}
		}

		/// <summary>Ranked players enough for a second ranking page in both versus modes (PlayRequests' pages of 50), whose
		/// parties are their PvP lineups (PvpServer.Seed): the n-th is rated 700 + 10 n, has played n games and has its party
		/// at level 1 + n / 20.</summary>
		void SeedRanked()
		{
			for (int n = 1; n <= RankedSeeds; n++)
			{
				Player p = NewPlayer("ranker" + n, "Ranker" + n);
				p.rating = p.newbieRating = 700 + 10 * n;
				p.pvpPlays = p.newbiePlays = n;
				foreach (OwnedChar c in p.chars)
					c.level = 1 + n / 20;
				ranked.Add(p);
			}
		}

		void LoadTables(string dir)
		{
			foreach (JsonElement e in Rows(dir, "characterList.txt"))
			{
				characterIds.Add(e.GetProperty("id").GetInt32());
				grades[e.GetProperty("id").GetInt32()] = Int(e, "grade");
			}
			if (characterIds.Count == 0)
				characterIds.AddRange(new[] { 1, 2, 3 });
			foreach (JsonElement e in Rows(dir, "equipList.txt"))
				if (e.TryGetProperty("cate1", out JsonElement cate1))
				{
					equips[e.GetProperty("id").GetInt32()] = cate1.GetInt32() == 1;
					equipPrices[e.GetProperty("id").GetInt32()] = Int(e, "price");
				}
			foreach (JsonElement tab in Rows(dir, "shopItemList.txt"))
				foreach (JsonElement e in tab.GetProperty("detail").EnumerateArray())
					shop.Add(new ShopEntry { tab = Int(tab, "tab"), id = Int(e, "id"), price = Int(e, "price"), pricetype = Int(e, "pricetype"),
						bonus_value = Int(e, "bonus_value"), slot_type = Int(e, "slot_type"), character_id = Int(e, "character_id"), count = Int(e, "count"),
						itemid = e.TryGetProperty("itemid", out JsonElement itemid) ? itemid.ToString() : "" });
			foreach (JsonElement e in Rows(dir, "missionList.txt"))
				missionTable.Add(new MissionEntry { id = Int(e, "id"), mission_type = Int(e, "mission_type"), cond1 = Int(e, "cond1"),
					reward_type = Int(e, "reward_type"), reward_qty = Int(e, "reward_qty") });
			foreach (JsonElement e in Rows(dir, "TB_M_CHAR_SELL_PRICE.txt"))
				sellPrices[Int(e, "grade")] = Int(e, "price");
			foreach (JsonElement e in Rows(dir, "gamesRewardList.txt"))
				gamesRewards.Add(new GamesRewardEntry { id = Int(e, "id"), type = e.GetProperty("type").EnumerateArray().Select(v => v.GetInt32()).ToArray(),
					qty = e.GetProperty("qty").EnumerateArray().Select(v => v.GetInt32()).ToArray() });
			foreach (JsonElement e in Rows(dir, "levelUpGoldList.txt"))
				levelExp.Add(Int(e, "exp"));
			if (levelExp.Count == 0)
				for (int level = 1; level <= 30; level++)
					levelExp.Add((level - 1) * 100);
		}

		static IEnumerable<JsonElement> Rows(string dir, string file)
		{
			string path = Path.Combine(dir, file);
			if (!File.Exists(path))
				return new JsonElement[0];
			return JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateArray().ToList();
		}

		static int Int(JsonElement e, string name)
		{
			JsonElement v;
			if (!e.TryGetProperty(name, out v))
				return 0;
			int n;
			return v.ValueKind == JsonValueKind.Number ? v.GetInt32() : int.TryParse(v.ToString(), out n) ? n : 0;
		}

		public Player BySid(string sid)
		{
			return sid.Length == 0 ? null : players.FirstOrDefault(p => p.sid == sid);
		}

		public Player ByUsn(long usn)
		{
			return players.FirstOrDefault(p => p.usn == usn);
		}

		public Player ByNick(string nick)
		{
			return players.FirstOrDefault(p => string.Equals(p.nick, nick, StringComparison.OrdinalIgnoreCase));
		}

		public Player ByUserid(string userid)
		{
			return players.FirstOrDefault(p => p.userid == userid);
		}

		public const int TutorialHero = 1006;

		/// <summary>A new player with a party of three characters and the missions of the mission table.</summary>
		public Player NewPlayer(string userid, string nick)
		{
			Player p = new Player { usn = nextUsn++, userid = userid, nick = nick };
			for (int i = 0; i < 3; i++)
				AddChar(p, characterIds[i % characterIds.Count]);
			p.csn = p.chars[0].csn;
			p.slot2csn = p.chars[1].csn;
			p.slot3csn = p.chars[2].csn;
			// Outside the party: the hero the stage tutorial's chest presents (LevelResultUIPanel's TutorialSetData(1006)),
			// which Manage's first steps (401-403) put in the third slot.
			if (characterIds.Contains(TutorialHero))
				AddChar(p, TutorialHero);
			// The equip tutorial (ManageMain's steps 610-612) puts on the first item of a new player's list.
			if (equips.Count > 0)
				AddItem(p, equips.Keys.First());
			foreach (MissionEntry m in missionTable)
				p.missions.Add(new MissionState { id = m.id });
			// A welcome gift waits in the message box for a week.
			Send(p, Coin, 1000, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + MessageDays * 86400);
			players.Add(p);
			return p;
		}

		/// <summary>Puts a reward from the game (ADMIN) into the player's message box.</summary>
		public void Send(Player p, int type, int qty, long expire)
		{
			p.inbox.Add(new InboxMessage { sn = nextSn++, msg_type = type, qty = qty, send_nick = "Admin", expire_dt = expire });
		}

		public string NewSid()
		{
			return "s" + (nextSid++) + "x" + random.Next(100000, 999999);
		}

		public OwnedChar AddChar(Player p, int ctype)
		{
			OwnedChar c = new OwnedChar { csn = nextCsn++, ctype = ctype };
			p.chars.Add(c);
			p.history.Add(ctype);
			return c;
		}

		/// <summary>A new character of that type for the player, as a gacha_list entry (new_char_hist: the first of its type).</summary>
		public object GiveCharacter(Player p, int ctype)
		{
			bool isNew = !p.history.Contains(ctype);
			OwnedChar c = AddChar(p, ctype);
			return GameRequest.J("character", GameRequest.J("csn", c.csn, "ctype", c.ctype, "new_char_hist", isNew));
		}

		public long AddItem(Player p, int itemId)
		{
			long isn = nextIsn++;
			p.items[isn] = itemId;
			return isn;
		}

		public int RandomCharacter()
		{
			return characterIds[random.Next(characterIds.Count)];
		}

		/// <summary>A random playable character of a grade from min to max (the table's ids when there is none).</summary>
		public int RandomCharacter(int min, int max)
		{
			List<int> pool = characterIds.Where(id => grades.ContainsKey(id) && grades[id] >= min && grades[id] <= max).ToList();
			return pool.Count == 0 ? RandomCharacter() : pool[random.Next(pool.Count)];
		}

		public int MaxLevel
		{
			get { return levelExp.Count; }
		}

		public int LevelOf(int exp)
		{
			int level = 1;
			while (level < levelExp.Count && exp >= levelExp[level])
				level++;
			return level;
		}

		/// <summary>Counts one action for the missions of that kind and returns the entries that changed, but for the alarm-only
		/// ones (id AlarmOnly and up, the Pong event's): the game learns those from the mission list after a stage, for its
		/// Pong popup (MissionManager.UpdatePongMissionList).</summary>
		public List<object> Progress(Player p, int kind)
		{
			List<object> changed = new List<object>();
			foreach (MissionEntry m in missionTable.Where(m => m.mission_type == kind))
			{
				MissionState s = p.missions.First(x => x.id == m.id);
				if (s.accomplished)
					continue;
				s.acc_cnt++;
				s.accomplished = s.acc_cnt >= Math.Max(1, m.cond1);
				if (m.id < AlarmOnly)
					changed.Add(s.Json());
			}
			return changed;
		}

		/// <summary>Adds a reward of a REWARD_TYPE kind (coin, cash, key, friend points, honor).</summary>
		public void Give(Player p, int type, int qty, long now)
		{
			if (type == Coin) p.coin += qty;
			else if (type == Cash) p.cash += qty;
			else if (type == Key) p.life.count = p.life.Count(now) + qty;
			else if (type == FriendPoint) p.friendship += qty;
			else if (type == Honor) p.honor += qty;
		}
	}
}
